using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    internal class SimpleImage : SimpleFrameworkElement
    {
        internal double Height { get; set; }
        internal double Width { get; set; }
        internal GeometryImage Image { get; set; } = null;
        internal bool Enabled { get; set; } = true;
        internal SimpleThickness Margin { get; set; } = new SimpleThickness(0);
        public override SRect BoundingBox => boundingBox;
        private SRect boundingBox;
        internal SimpleHorizontalAlignment HorizontalAlignment { get; set; }
        internal SimpleVerticalAlignment VerticalAlignment { get; set; }

        public double ActualWidth { get; protected set; } // Not for measurement. Primarily for rendering logic purposes and for some outside logic to see what rendering was actually made.

        public double ActualHeight { get; protected set; } // These values can change with each new call to render. In cases where they are used for testing purposes it is however useful to have them equal the last rendering pass

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            // Clears previous rendering
            ClearDrawingVisuals();

            // With no image nothing is drawn, and BoundingBox and the actual sizes keep their
            // values from the last draw.
            if (Image == null) return;

            // Content placed on DrawingVisualWrapper. Drawing visual will have Transform set by layout logic.
            SDrawingVisualWrapper drawingVisual = new SDrawingVisualWrapper();
            IDrawingContext drawingContext = drawingVisual.RenderOpen();

            // We can already get image width and height here

            double contentHeight = Height != 0 ? Height : Image.Size.Height;
            double contentWidth = Width != 0 ? Width : Image.Size.Width;

            (SVector offsetVector, SSize actualSize) = LayoutFunctions.CalculateOffsetAndSize(Margin, HorizontalAlignment, contentWidth, Container.Width, VerticalAlignment, contentHeight, Container.Height);

            double contentOffsetX = offsetVector.X;
            double contentOffsetY = offsetVector.Y;
            ActualWidth = actualSize.Width;
            ActualHeight = actualSize.Height;


            // Draw image at the calculated position and size
            boundingBox = new SRect(contentOffsetX, contentOffsetY, actualSize.Width, actualSize.Height);
            SPoint imageTopLeft = new SPoint(contentOffsetX, contentOffsetY);
            // The image is scaled to the laid out size, not its own size.
            Image.DrawImage(drawingContext, imageTopLeft, Enabled, actualSize.Width, actualSize.Height); // Faded colours when not enabled


            drawingContext.Close();
            AddDrawingVisual(drawingVisual, 0);
        }
    }
}
