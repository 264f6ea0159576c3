/*
 * Text element that formats its Text with the theme culture and its own typeface and size, places
 * it in the container by margin and alignment, and records where it landed. Each draw replaces its
 * visual and recomputes the bounding box. When TrimTextToFitContainer is on, it also sets a clip
 * to the container's inner area.
 */
using System;
using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    public class SimpleTextBlock : SimpleFrameworkElement
    {
        public string? Text { get; set; }
        public double FontSize { get; set; } = 11.0;
        public SBrush? Foreground { get; set; }
        public SGlyphTypeface? Typeface { get; set; }
        public SimpleThickness Margin { get; set; } = new SimpleThickness(1);
        public SimpleTextTrimming Trimming { get; set; }

        internal SimpleHorizontalAlignment HorizontalAlignment { get; set; }
        internal SimpleVerticalAlignment VerticalAlignment { get; set; }
        /// <summary>
        /// The default allows unlimited lines, which also turns on multi-line formatting in OnDraw.
        /// </summary>
        public int MaxLineCount { get; set; } = Int32.MaxValue;
        public bool TrimTextToFitContainer { get; set; } = true;

        /// <summary>
        /// Foreground and typeface are read from the current theme here, once, rather than on each
        /// draw.
        /// </summary>
        internal SimpleTextBlock()
        {
            Foreground = Theme.Current.ForegroundBrush;
            Typeface = Theme.Current.DefaultGlyphTypeface;
        }

        SRect boundingBox;
        public override SRect BoundingBox => boundingBox;


        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize,
            SPoint newOrigin, SSize newContainerSize)
        {
            ClearDrawingVisuals();

            SDrawingVisualWrapper visualWrapper = new SDrawingVisualWrapper();
            var drawingContext = visualWrapper.RenderOpen();

            // Example: a container 100 wide with a margin of 1 on each side gives a maximum length
            // of 98. When TrimTextToFitContainer is off, 0 is passed instead.
            var formattedText = new SimpleFormattedText(
                    textToFormat: Text!,
                    currentCulture: Theme.Current.Culture,
                    typeface: Typeface!,
                    textSize: FontSize,
                    maxTextLength: TrimTextToFitContainer ? Math.Max(0, Container.Width - Margin.Left - Margin.Right) : 0,     // Max text length is the inner size of the container without margins
                    trimming: Trimming,
                    maxLineCount: MaxLineCount,
                    allowMultipleLines: MaxLineCount > 1
                    );

            double textWidth = formattedText.Width;
            double textHeight = formattedText.Height;

            // Item1 is the offset of the text inside the container; the size part of the result is
            // not used here.
            var offsetAndSize = LayoutFunctions.CalculateOffsetAndSize(Margin,
                HorizontalAlignment, textWidth, Container.Width,
                VerticalAlignment, textHeight, Container.Height);
            SVector locationOffset = offsetAndSize.Item1;

            double xPos = locationOffset.X;
            double yPos = locationOffset.Y;

            DrawingFunctions.DrawText(drawingContext, formattedText!, Foreground!, new SPoint(xPos, yPos));

            drawingContext.Close();
            AddDrawingVisual(visualWrapper, 0);

            // used location offset to calculate draw location, so the bounding box will be in absolute coordinates at this point.
            boundingBox = new SRect(xPos, yPos, textWidth, textHeight);

            // clip to fit container
            if (TrimTextToFitContainer)
            {
                // The clip is the container's inner area, whatever the alignment, so text that
                // overflows it is cut at the container's edges.
                Clip = new SRect(new SPoint(Margin.Left, Margin.Top),
                    new SSize(Math.Max(0, Container.Width - Margin.Left - Margin.Right),
                    Math.Max(0, Container.Height - Margin.Top - Margin.Bottom)));
            }
        }
    }
}
