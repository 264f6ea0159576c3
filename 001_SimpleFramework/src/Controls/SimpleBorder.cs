/*
 * Draws a filled rectangle with four edge strips and lays out an optional single child inside it.
 * On each draw it places itself from Margin, alignment, Width and Height within the container, and
 * records the result as ActualWidth, ActualHeight and BoundingBox. It then renders one drawing
 * visual and redraws the child in the area left after the edges and Padding. Setting Child swaps
 * the element in the children collection.
 */
using SimpleFramework.Input;
using SimpleFramework.Media;
using SimpleFramework.Media.Effects;
using System;
using System.ComponentModel;
using System.Linq;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// A simple control that renders a border with shadow of the specified size and thickness
    /// </summary>
    public class SimpleBorder : SimpleFrameworkElement
    {
        #region Fields
        private SimpleFrameworkElement child;
        /// <summary>
        /// Optional effect applied to the drawn visual; when it is set, the draw step leaves Clip
        /// unassigned.
        /// </summary>
        internal SEffect BorderEffect;
        private SRect boundingBox;
        #endregion Fields

        #region Properties
        public SimpleFrameworkElement Child
        {
            get
            {
                return child;
            }
            set
            {
                // Assigning the same element does nothing. Otherwise the old child is removed
                // before the new one is added, and assigning null just clears it.
                if (this.child != value)
                {
                    if (child != null)
                    {
                        RemoveChild(Child);
                    }
                    child = value;
                    if (child != null)
                    {
                        AddChild(child);
                    }
                }
            }
        }
        public BorderStyle BorderStyle { get; set; }
        public SimpleThickness Padding { get; set; } = new SimpleThickness(0);
        public SimpleThickness Margin { get; set; } = new SimpleThickness(0);
        public double Thickness { get; set; } = 1;

        public SimpleHorizontalAlignment HorizontalAlignment { get; set; } = SimpleHorizontalAlignment.Stretch;

        public SimpleVerticalAlignment VerticalAlignment { get; set; } = SimpleVerticalAlignment.Stretch;
        public double Height { get; set; } = 100;
        public double Width { get; set; } = 100;

        internal SBrush Background = Theme.Current.BackgroundBrush;
        public SBrush BorderBrush { get; set; } = SBrushes.Black;

        public override SRect BoundingBox
        {
            get
            {
                return boundingBox;
            }
        }

        public double ActualWidth { get; protected set; }
        public double ActualHeight { get; protected set; }

        public SimpleBorder()
        {

        }
        #endregion Properties

        #region UI

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            // Previous visuals are cleared first, so each draw replaces the whole border rather
            // than stacking on top of the last one.
            ClearDrawingVisuals();
            SBrush topBrush;
            SBrush leftBrush;
            SBrush rightBrush;
            SBrush bottomBrush;
            // UpDown colours the top and left edges dark gray and the right and bottom edges light
            // gray; every other style uses BorderBrush on all four edges.
            if (BorderStyle == BorderStyle.UpDown)
            {
                topBrush = SBrushes.DarkGray;
                leftBrush = SBrushes.DarkGray;
                rightBrush = SBrushes.LightGray;
                bottomBrush = SBrushes.LightGray;

            }
            else
            {
                topBrush = leftBrush = rightBrush = bottomBrush = BorderBrush;
            }

            SSize size;
            SVector topLeft;
            (topLeft, size) = LayoutFunctions.CalculateOffsetAndSize(Margin, HorizontalAlignment, Width, Container.Width, VerticalAlignment, Height, Container.Height);
            var x = topLeft.X;
            var y = topLeft.Y;
            var width = size.Width;
            var height = size.Height;

            ActualWidth = size.Width;
            ActualHeight = size.Height;

            // Offsets here are relative to the container. The bounding box also becomes the clip
            // rectangle when no effect is set.
            boundingBox = new SRect(x, y, size.Width, size.Height);
            if (BorderEffect == null)
            {
                Clip = boundingBox;
            }

            var tileDv = new SDrawingVisualWrapper();
            var dc = tileDv.RenderOpen();
            // The background fills the whole box first and the edge strips are painted over it,
            // each Thickness wide. With Width 100 and Thickness 1, the right strip starts at x +
            // 99.
            DrawingFunctions.DrawRectangle(dc, Background, null, new SRect(x, y, width, height));
            DrawingFunctions.DrawRectangle(dc, topBrush, null, new SRect(x, y, Thickness, height));
            DrawingFunctions.DrawRectangle(dc, leftBrush, null, new SRect(x, y, width, Thickness));
            DrawingFunctions.DrawRectangle(dc, rightBrush, null, new SRect(x + width - Thickness, y, Thickness, height));
            DrawingFunctions.DrawRectangle(dc, bottomBrush, null, new SRect(x, y + height - Thickness, width, Thickness));
            if (BorderEffect != null)
            {
                tileDv.Effect = BorderEffect;
            }

            dc.Close();
            AddDrawingVisual(tileDv, 0);

            // The child area is the box minus both edges and both paddings on each axis, clamped
            // at zero. For example, 100 x 50 with Thickness 1 and Padding 5 on every side gives 88
            // x 38.
            if (Child != null)
            {
                // calculate padding
                var childSize = new SSize(Math.Max(0, size.Width - (2 * Thickness) - (Padding.Left + Padding.Right)), Math.Max(0, size.Height - (2 * Thickness) - (Padding.Top + Padding.Bottom)));

                // The child's origin is the container's location plus the relative offset, one
                // edge thickness and the left or top padding, so the child starts inside the
                // edges.
                var childOffset = new SPoint(Container.Location.X + x + Thickness + Padding.Left, Container.Location.Y + y + Thickness + Padding.Top);

                Child.Redraw(childOffset, childSize);
            }
        }
        #endregion UI
    }
}
