/*
 * Draws a small rounded check box with an optional label to its right and toggles its checked
 * state from mouse and keyboard input. Mouse release focuses the box and flips the state; Space
 * flips it, the plus keys set it and the minus keys clear it. Every real change to IsChecked
 * raises CheckChanged, and the input handlers call Refresh to redraw. The tick is one geometry
 * image shared by all instances.
 */
using SimpleFramework.Input;
using SimpleFramework.Media;
using System;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// Implementation of simple check box class.
    /// </summary>
    internal class SimpleCheckBox : SimpleFrameworkElement
    {
        #region Properties
        /// <summary>
        /// Size of the box itself; the label's space is added to the bounding box during drawing.
        /// </summary>
        internal double Height = 14;
        internal double Width = 14;
        internal double FontSize = 12;

        internal string Label;

        internal SimpleThickness Margin
        { get; set; } = new SimpleThickness(0);

        private bool IsVisible = true;
        private bool IsEnabled = true;
        private bool IsMouseOver;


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
        #endregion Properties

        #region Input
        protected override void OnMouseLeave(object sender, SimpleMouseEventArgs e)
        {
            IsMouseOver = false;
            Refresh();
        }

        protected override void OnMouseEnter(object sender, SimpleMouseEventArgs e)
        {
            IsMouseOver = true;
            Refresh();
        }

        protected override void OnMouseUp(object sender, SimpleMouseButtonEventArgs e)
        {
            // Focus is taken before the enabled check, so even a disabled box becomes the keyboard
            // target.
            SetKeyboardFocus();
            if (!IsEnabled)
            {
                return;
            }
            IsChecked = !IsChecked;
            Refresh();
        }
        protected override void OnKeyUp(object sender, SimpleKeyEventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }
            switch (e.Key)
            {
                case SKey.Space:
                    IsChecked = !IsChecked;
                    Refresh();
                    break;
                // Plus and minus act only when the state would change, which avoids a redundant
                // Refresh; the setter would skip the event anyway.
                case SKey.Add:
                case SKey.OemPlus:
                    if (!IsChecked)
                    {
                        IsChecked = true;
                        Refresh();
                    }

                    break;
                case SKey.Subtract:
                case SKey.OemMinus:
                    if (IsChecked)
                    {
                        IsChecked = false;
                        Refresh();
                    }
                    break;
            }
        }

        internal event EventHandler<SimpleRoutedEventArgs>? CheckChanged;

        private bool isChecked = false;
        internal bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // CheckChanged fires only on an actual change, so setting the current value raises
                // nothing.
                if (value != isChecked)
                {
                    isChecked = value;
                    OnCheckChanged(new SimpleRoutedEventArgs());
                }
            }
        }
        public void OnCheckChanged(SimpleRoutedEventArgs args)
        {
            CheckChanged?.Invoke(this, args);
        }
        #endregion Input

        #region UI
        private static GeometryImage CheckImage;
        /// <summary>
        /// Runs once for the type and builds the 16 by 16 tick image that every check box draws at
        /// the size OnDraw passes.
        /// </summary>
        static SimpleCheckBox()
        {
            CheckImage = new GeometryImage(new SSize(16, 16));
            CheckImage.AddDrawing("#00FFFFFF", "F1M16,16L0,16 0,0 16,0z");
            CheckImage.AddDrawing("#FF0000FF", "F1M7,11.0068L4.546,8.5538 5.253,7.8468 7,9.5928 11.547,5.0468 12.254,5.7538z");
        }

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            if (!IsVisible)
            {
                return;
            }

            ClearDrawingVisuals();

            var tileDv = new SDrawingVisualWrapper();
            var dc = tileDv.RenderOpen();

            var theme = Theme.Current;

            SBrush foreground;
            SBrush background;
            SPen border;

            // A disabled box uses the toolbar background, the internal border pen and the disabled
            // foreground. When enabled, hover switches to the highlight border and the toolbar
            // background.
            if (!IsEnabled)
            {
                background = theme.ToolbarBackground;
                border = theme.TblInternalBorderPen;
                foreground = theme.DisabledControlForegroundBrush;
            }
            else
            {
                border = IsMouseOver ? theme.HighlightBorderPen : theme.TblInternalBorderPen;
                background = IsMouseOver ? theme.ToolbarBackground : theme.BackgroundBrush;
                foreground = theme.ForegroundBrush;
            }


            // Layout supplies only the top-left corner here; the box is drawn at Width by Height
            // whatever size layout returns.
            SVector topLeft;
            (topLeft, var size) = LayoutFunctions.CalculateOffsetAndSize(Margin, HorizontalAlignment, Width, Container.Width, VerticalAlignment, Height, Container.Height);
            var x = topLeft.X;
            var y = topLeft.Y;
            DrawingFunctions.DrawRoundedRectangle(dc, background, border, new SRect(topLeft.X, topLeft.Y, Width, Height), 2, 2);

            if (IsChecked)
            {
                // The tick extends 2 units past the box on each side; for the default 14 by 14 box
                // it covers 18 by 18 from (x - 2, y - 2).
                SPoint checkTopLeft = new SPoint(x - 2, y - 2);
                CheckImage.DrawImage(dc, checkTopLeft, IsEnabled, Width + 4, Height + 4);
            }

            // then we offset by distance to last character so
            // that it can be laid out in relation to the checkbox
            double labelPaddingX = 6;
            double labelWidth = 0;
            if (Label != null)
            {
                var text = new SimpleFormattedText(Label, Theme.Current.Culture, Theme.Current.DefaultGlyphTypeface, FontSize);
                labelWidth = text.Width;
                var labelHeight = text.Height;
                var labelOffsetY = (Height - labelHeight) / 2;
                // The label starts Width + 6 to the right of the box's left edge (20 for the
                // default box) and is centred on the box height, so a 16-high label sits 1 above
                // the box top.
                x += Width + labelPaddingX;

                // and vertically offset by distance to vertical center
                SPoint labelTopLeft = new SPoint(x, y + labelOffsetY);
                DrawingFunctions.DrawText(dc, text, foreground, labelTopLeft);
            }

            // The bounding box covers the box, the 6-unit gap and the label. With no label it is
            // still Width + 6 wide, for example 20 by 14.
            boundingBox = new SRect(topLeft.X, topLeft.Y, Width + labelPaddingX + labelWidth, Height);

            dc.Close();
            AddDrawingVisual(tileDv, 0);
        }
        #endregion UI
    }
}
