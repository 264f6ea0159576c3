using System;
using System.Linq;
using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    public class SimpleGroupBox : SimpleFrameworkElement
    {
        /// <summary>
        /// Never assigned here, so it stays 0 and adds nothing to the inner layout.
        /// </summary>
        double Thickness;  // constant thickness of the frame

        public SimpleThickness Padding { get; set; } = new SimpleThickness(8); // Inner distance from content inner frame to border

        public string Header { get; set; } = "";

        public override SRect BoundingBox => boundingBox;
        /// <summary>
        /// Replaced on every draw, so it reflects only the last layout.
        /// </summary>
        protected SRect boundingBox; // Set during Draw, must not be null after Draw()

        public double ActualWidth { get; protected set; } // Not for measurement. Primarily for rendering logic purposes and for some outside logic to see what rendering was actually made.
        public double ActualHeight { get; protected set; } // These values can change with each new call to render. In cases where they are used for testing purposes it is however useful to have them equal the last rendering pass
        public double Height { get; set; } = 100;
        public double Width { get; set; } = 100;
        public SimpleThickness Margin { get; set; } = new SimpleThickness(0);
        public SimpleHorizontalAlignment HorizontalAlignment { get; set; } = SimpleHorizontalAlignment.Stretch;
        public SimpleVerticalAlignment VerticalAlignment { get; set; } = SimpleVerticalAlignment.Stretch;

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            // Clears previous rendering
            ClearDrawingVisuals();

            (SVector offsetVector, SSize actualSize) = LayoutFunctions.CalculateOffsetAndSize(Margin, HorizontalAlignment, Width, Container.Width, VerticalAlignment, Height, Container.Height);

            double borderOffsetX = offsetVector.X;
            double borderOffsetY = offsetVector.Y;

            // Save for hit testing later
            ActualWidth = actualSize.Width;
            ActualHeight = actualSize.Height;
            this.boundingBox = new SRect(borderOffsetX, borderOffsetY, actualSize.Width, actualSize.Height);

            // The header sits centred on the top border, so half of it rises above the box; the
            // clip reaches 12 units up to keep it.
            double textHeightOffset = 12; // Adjust clip to accomodate for the header

            double estimatedTextHeight = textHeightOffset;
            // With a 100x100 box at (0, 0) the clip is (-0.5, -12, 101, 113).
            Clip = new SRect(borderOffsetX - 0.5, borderOffsetY - estimatedTextHeight, ActualWidth + 1, ActualHeight + estimatedTextHeight + 1);  // Adjust Clip to border size with 1 pixel margin out in all dimensions since it operates on pixel granularity during hit testing

            DefaultTheme theme = Theme.Current;


            // Content placed on DrawingVisualWrapper. Drawing visual will have Transform set by layout logic.
            SDrawingVisualWrapper drawingVisual = new SDrawingVisualWrapper();
            IDrawingContext drawingContext = drawingVisual.RenderOpen();

            // Draw the border
            DrawingFunctions.DrawRoundedRectangle(drawingContext, null, theme.ThinDarkPen, new SRect(borderOffsetX, borderOffsetY, ActualWidth, ActualHeight), 3, 3);

            // Draw header if we have one
            if (!string.IsNullOrEmpty(Header))
            {
                SimpleFormattedText headerText = new SimpleFormattedText(Header, Theme.Current.Culture, Theme.Current.DefaultGlyphTypeface, textHeightOffset);
                double textWidth = headerText.Width;
                double textHeight = headerText.Height;

                double textIndentation = 12;

                // Header can only be visible if it fits.
                if (textIndentation + textWidth + 2 + 2 <= ActualWidth)
                {
                    double textOriginX = borderOffsetX + textIndentation;

                    double textOriginY = borderOffsetY;

                    // Moves the text up by half its height plus 2, so the border line runs through
                    // its middle.
                    double textBaseLineOffset = textHeight / -2 - 2;

                    // Draw background for text, to stop border from cutting through it
                    DrawingFunctions.DrawRectangle(drawingContext, theme.BackgroundBrush, null, new SRect(textOriginX - 2, textOriginY + textBaseLineOffset, textWidth + 4, textHeight));

                    // Draw header text
                    DrawingFunctions.DrawText(drawingContext, headerText, theme.ForegroundBrush, new SPoint(textOriginX, textOriginY + textBaseLineOffset));
                }
            }
            drawingContext.Close();


            // Since child elements doesnt generally need to know if they are children of a group box, we translate their position within the box ourselves
            SSize subContainerSize = new SSize(Math.Max(0, actualSize.Width - 2 * Thickness - (Padding.Left + Padding.Right)), Math.Max(0, actualSize.Height - 2 * Thickness - (Padding.Top + Padding.Bottom)));
            // Children get absolute positions, the container's location plus border offset,
            // thickness and padding.
            SPoint subContainerPosition = new SPoint(Container.Location.X + borderOffsetX + Thickness + Padding.Left, Container.Location.Y + borderOffsetY + Thickness + Padding.Top);

            for (int i = 0; i < children.Count; i++)
            {
                children[i].Redraw(subContainerPosition, subContainerSize);
            }

            // Added after the children are redrawn, at index 0.
            AddDrawingVisual(drawingVisual, 0);
        }


    }
}
