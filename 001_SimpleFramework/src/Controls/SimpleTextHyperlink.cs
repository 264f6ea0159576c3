/*
 * Draws one piece of formatted text inside its container and remembers the rectangle it was drawn
 * into. Each OnDraw clears the earlier visuals and places the text by margin and the two
 * alignments, using the text's measured size against the container size. It then renders the text
 * with the foreground brush into a new drawing visual and stores the resulting rectangle as the
 * bounding box. Mouse enter and leave toggle IsMouseOver and switch the cursor between hand and
 * default.
 */
using SimpleFramework.Media;
using SimpleFramework.Input;
using System;
using System.Xml.Serialization;

namespace SimpleFramework.Controls
{
    public class SimpleTextHyperlink : SimpleFrameworkElement
    {
        /// <summary>
        /// The display text of the hyperlink.
        /// </summary>
        internal SimpleFormattedText labelText;

        internal string Uri;
        /// <summary>
        /// Written only by OnDraw, so it holds the default rectangle until the first draw.
        /// </summary>
        private SRect boundingBox;
        internal SBrush Foreground;

        internal SimpleHorizontalAlignment HorizontalAlignment { get; set; }

        internal SimpleVerticalAlignment VerticalAlignment { get; set; }
        public SimpleThickness Margin { get; set; } = new SimpleThickness(0);
        public SimpleTextHyperlink(SimpleFormattedText labelText, string uri, SBrush foreground)
            : base()
        {
            this.labelText = labelText;
            this.Uri = uri;
            this.Foreground = foreground;
        }
        public bool IsMouseOver { get; protected set; }
        protected override void OnMouseLeave(object sender, SimpleMouseEventArgs e)
        {
            IsMouseOver = false;
            this.Cursor = SCursorType.Default;
        }
        protected override void OnMouseEnter(object sender, SimpleMouseEventArgs e)
        {
            IsMouseOver = true;
            this.Cursor = SCursorType.Hand;
        }
        /// <summary>
        /// Reports the rectangle from the most recent OnDraw; after a container resize it is stale
        /// until the next draw.
        /// </summary>
        public override SRect BoundingBox
        {
            get
            {
                return boundingBox;
            }
        }
        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize,
            SPoint newOrigin, SSize newContainerSize)
        {
            // Clearing first stops repeated draws from stacking copies of the text.
            ClearDrawingVisuals();
            var textWidth = labelText.Width;
            var textHeight = labelText.Height;
            // Only the offset is kept; the rectangle below uses the text's own measured width and
            // height instead of the layout size.
            var (pt, _) = LayoutFunctions.CalculateOffsetAndSize(Margin, HorizontalAlignment, textWidth,
                Container.Width, VerticalAlignment, textHeight, Container.Height);
            var left = pt.X;
            var top = pt.Y;

            SDrawingVisualWrapper drawingVisual = new SDrawingVisualWrapper();
            var drawingContext = drawingVisual.RenderOpen();
            DrawingFunctions.DrawText(drawingContext, labelText, Foreground, new SPoint(left, top));
            drawingContext.Close();
            AddDrawingVisual(drawingVisual, 0);
            boundingBox = new SRect(left, top, textWidth, textHeight);
        }
    }
}
