/*
 * Draws a rounded button holding an optional text label and an optional image, centred together,
 * and raises Click on mouse release or Return. Mouse enter and leave toggle a hover flag and
 * refresh, so the next draw picks the hover brushes and pen. IsEnabled overrides this with the
 * disabled foreground and no border. Each draw lays the button out from Margin, alignment, Width
 * and Height within the container and records the result as ActualWidth, ActualHeight and
 * BoundingBox. Colours start from Theme.Current when an instance is constructed.
 */
using SimpleFramework.Input;
using SimpleFramework.Media;
using System;
using System.Drawing;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// Implementation of simple button class.
    /// </summary>
    internal class SimpleButton : SimpleFrameworkElement
    {
        #region Properties
        /// <summary>
        /// Requested size; the drawn size comes from layout against the container and is stored in
        /// ActualWidth and ActualHeight.
        /// </summary>
        internal double Height = 22;
        internal double Width = 40;
        internal double FontSize = 12;

        internal string Label;

        private bool isMouseOver;

        internal GeometryImage Image { get; set; }
        internal SimpleThickness Margin
        { get; set; } = new SimpleThickness(0);

        /// <summary>
        /// Zero when no image is set; ImageHeight follows the same rule.
        /// </summary>
        internal double ImageWidth
        {
            get
            {
                if (Image != null)
                {
                    return Image.Size.Width;
                }
                else
                {
                    return 0;
                }
            }
        }
        internal double ImageHeight
        {
            get
            {
                if (Image != null)
                {
                    return Image.Size.Height;
                }
                else
                {
                    return 0;
                }
            }
        }

        internal bool IsVisible = true;
        internal bool IsEnabled = true;

        /// <summary>
        /// Normal and hover borders both start as the theme's hyperlink pen, so hovering changes
        /// the border only if one of them is reassigned.
        /// </summary>
        protected SPen borderPen = Theme.Current.HyperlinkPen;
        protected SPen hoverBorderPen = Theme.Current.HyperlinkPen;

        protected SBrush backgroundBrush = Theme.Current.ToolbarBackground;

        /// <summary>
        /// These virtual accessors let subclasses substitute colours; OnDraw reads the colours
        /// through the properties rather than the fields.
        /// </summary>
        internal virtual SBrush BackgroundBrush
        {
            get
            {
                return backgroundBrush;
            }
            set
            {
                backgroundBrush = value;
            }
        }

        internal virtual SPen BorderPen
        {
            get
            {
                return borderPen;
            }
            set
            {
                borderPen = value;
            }
        }

        internal virtual SPen HoverBorderPen
        {
            get
            {
                return hoverBorderPen;
            }
            set
            {
                hoverBorderPen = value;
            }
        }

        protected SBrush foregroundBrush = Theme.Current.ForegroundBrush;
        internal virtual SBrush ForegroundBrush
        {
            get
            {
                return foregroundBrush;
            }
            set
            {
                foregroundBrush = value;
            }
        }

        protected SBrush hoverBackgroundBrush = Theme.Current.TabHoverBrush;
        internal virtual SBrush HoverBackgroundBrush
        {
            get
            {
                return hoverBackgroundBrush;
            }
            set
            {
                hoverBackgroundBrush = value;
            }
        }

        protected SBrush hoverForegroundBrush = Theme.Current.TabHoverForegroundBrush;
        internal virtual SBrush HoverForegroundBrush
        {
            get
            {
                return hoverForegroundBrush;
            }
            set
            {
                hoverForegroundBrush = value;
            }
        }

        protected SBrush disabledForegroundBrush = Theme.Current.DisabledControlForegroundBrush;
        internal virtual SBrush DisabledForegroundBrush
        {
            get
            {
                return disabledForegroundBrush;
            }
            set
            {
                disabledForegroundBrush = value;
            }
        }

        private SRect boundingBox;
        public override SRect BoundingBox
        {
            get
            {
                return boundingBox;
            }
        }

        internal SimpleHorizontalAlignment HorizontalAlignment { get; set; }
        internal SimpleVerticalAlignment VerticalAlignment { get; set; }

        public double ActualWidth { get; protected set; }
        public double ActualHeight { get; protected set; }
        #endregion Properties

        #region Input
        /// <summary>
        /// Hover state is only tracked here; the Refresh call triggers the redraw that applies it.
        /// </summary>
        protected override void OnMouseLeave(object sender, SimpleMouseEventArgs e)
        {
            isMouseOver = false;
            Refresh();
        }

        protected override void OnMouseEnter(object sender, SimpleMouseEventArgs e)
        {
            isMouseOver = true;
            Refresh();
        }

        /// <summary>
        /// Any mouse button release raises Click, unless the button is disabled.
        /// </summary>
        protected override void OnMouseUp(object sender, SimpleMouseButtonEventArgs e)
        {
            if (IsEnabled)
                OnClick(new SimpleRoutedEventArgs());
        }
        protected override void OnKeyUp(object sender, SimpleKeyEventArgs e)
        {
            // Only Return raises Click; other keys are ignored.
            if (e.Key == SKey.Return)
            {
                OnClick(new SimpleRoutedEventArgs());
                return;
            }
        }

        /// <summary>
        /// Raised with this button as the sender.
        /// </summary>
        internal event EventHandler<SimpleRoutedEventArgs>? Click;
        public void OnClick(SimpleRoutedEventArgs args)
        {
            Click?.Invoke(this, args);
        }
        #endregion Input

        #region UI
        /// <summary>
        /// A hidden button clears its previous drawing and draws nothing.
        /// </summary>
        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            ClearDrawingVisuals();

            if (!IsVisible)
            {
                return;
            }

            var tileDv = new SDrawingVisualWrapper();
            var dc = tileDv.RenderOpen();

            SBrush foreground;
            SBrush background;
            SPen border;
            // Disabled takes priority over hover. A disabled button keeps the normal background,
            // uses the disabled foreground and draws no border, even under the mouse.
            if (!IsEnabled)
            {
                background = BackgroundBrush;
                foreground = DisabledForegroundBrush;
                border = null;
            }
            else if (isMouseOver)
            {
                background = HoverBackgroundBrush;
                foreground = HoverForegroundBrush;
                border = HoverBorderPen;
            }
            else
            {
                background = BackgroundBrush;
                foreground = ForegroundBrush;
                border = BorderPen;
            }

            // Gap placed after the label; it is counted in the content width only when an image
            // follows.
            double iconPadding = 4;

            SSize size;
            SVector topLeft;
            (topLeft, size) = LayoutFunctions.CalculateOffsetAndSize(Margin, HorizontalAlignment, Width, Container.Width, VerticalAlignment, Height, Container.Height);
            var x = topLeft.X;
            var y = topLeft.Y;
            var cardWidth = size.Width;
            ActualWidth = size.Width;
            ActualHeight = size.Height;

            // The bounding box uses the laid-out size, not Width and Height directly.
            boundingBox = new SRect(x, y, size.Width, size.Height);

            // fullWidth is the combined content width used for horizontal centring: the label
            // width, plus 4 and the image width when both are present. For example, a label 20
            // wide and an image 16 wide give 40.
            double fullWidth = 0;
            SimpleFormattedText text = null;
            double labelWidth = 0;
            double labelHeight = 0;

            if (Label != null)
            {
                text = new SimpleFormattedText(Label, Theme.Current.Culture, Theme.Current.DefaultGlyphTypeface, FontSize);
                labelWidth = text.Width;
                labelHeight = text.Height;
                fullWidth += labelWidth;
            }
            if (Image != null)
            {
                if (Label != null)
                {
                    fullWidth += iconPadding;
                }
                fullWidth += ImageWidth;
            }

            // The rounded background and border cover the whole bounding box with a corner radius
            // of 3.
            DrawingFunctions.DrawRoundedRectangle(dc, background, border, boundingBox, 3, 3);
            // offset on this translation is the left padding
            x += (cardWidth - fullWidth) / 2;

            // Content starts half the spare width in; a 40-wide button with a 24-wide label starts
            // it 8 in. The text is centred vertically: a 22-high box and a 16-high label give an
            // offset of 3.
            if (Label != null)
            {
                double textHeightOffset = (boundingBox.Height - labelHeight) / 2;
                SPoint textTopLeft = new SPoint(x, y + textHeightOffset);
                DrawingFunctions.DrawText(dc, text, foreground, textTopLeft);

                // The cursor moves past the label and the gap so that the image follows the label.
                x += labelWidth + iconPadding;
            }

            if (Image != null)
            {
                // The image is centred vertically the same way, and IsEnabled is passed to
                // DrawImage.
                var imageHeightOffset = (boundingBox.Height - ImageHeight) / 2;
                var imageTopLeft = new SPoint(x, y + imageHeightOffset);

                Image.DrawImage(dc, imageTopLeft, IsEnabled);
            }

            // The drawing context is closed before the visual is added.
            dc.Close();
            AddDrawingVisual(tileDv, 0);
        }
        #endregion UI
    }
}
