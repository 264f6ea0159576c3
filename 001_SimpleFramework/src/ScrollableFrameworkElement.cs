/*
 * Base for elements that show a movable viewport over larger content. Subclasses supply the
 * viewport and content sizes. ScrollTowardsPoint works out how far to scroll on each axis to bring
 * a point closer to view, or fully into view. It reports each amount as a Scroll event, first
 * vertical and then horizontal, and leaves moving the viewport to handlers or to an OnScroll
 * override. It then reads the viewport again to return how far it actually moved.
 */
using System;
using SimpleFramework.Controls;
using SimpleFramework.Input;
using SimpleFramework.Media;

namespace SimpleFramework
{
    public abstract class ScrollableFrameworkElement : SimpleFrameworkElement
    {
        public abstract double ViewportLeft { get; set; }
        public abstract double ViewportHeight { get; }
        public abstract double ViewportWidth { get; }
        public abstract SSize ViewportSize { get; set; }
        public virtual SPoint ViewportPosition { get; } = new SPoint(0, 0);
        public abstract double ViewportTop { get; set; }
        public abstract double ContentHeight { get; }
        public abstract double ContentWidth { get; }

        public ScrollableFrameworkElement(int zIndexCount) : base(zIndexCount)
        {

        }

        public ScrollableFrameworkElement()
        {
        }

        internal event EventHandler<ScrollableElementEventArgs> Scroll;

        /// <summary>
        /// With makePointVisible set, the delta is the full distance to the nearest viewport edge.
        /// Otherwise a stepped amount from GetScrollDelta is used. For example, with pt.Y 50 and
        /// ViewportTop 100, the distance is 50, giving a delta of -50, or -12 when stepping. A
        /// point inside the viewport gives 0.
        /// </summary>
        protected Delta2D ScrollTowardsPoint(SPoint pt, bool makePointVisible)
        {
            //scroll vertically
            double yDelta = 0;
            double currentViewportTop = ViewportTop;
            if (pt.Y < currentViewportTop)
            {
                double diff = pt.Y - currentViewportTop;
                if (makePointVisible) yDelta = diff;
                else yDelta = -GetScrollDeltaY(Math.Abs(diff));
            }
            else
            {
                // The bottom edge is ViewportTop plus the viewport height.
                double viewportHeight = ViewportHeight;
                if (pt.Y > currentViewportTop + viewportHeight)
                {
                    double diff = (pt.Y) - (currentViewportTop + viewportHeight);
                    if (makePointVisible) yDelta = diff;
                    else yDelta = GetScrollDeltaY(diff);
                }
            }
            // The vertical event is raised even when yDelta is 0, so OnScroll overrides see both
            // axes on every call.
            RaiseScrollEvent(this, new ScrollableElementEventArgs(ScrollableElementEventType.Vertical, yDelta));

            //scroll horizontally
            double xDelta = 0;
            double currentViewportLeft = ViewportLeft;
            if (pt.X < currentViewportLeft)
            {
                double diff = pt.X - currentViewportLeft;
                if (makePointVisible) xDelta = diff;
                else xDelta = -GetScrollDeltaX(Math.Abs(diff));
            }
            else
            {
                double viewportWidth = this.ViewportWidth;
                if (pt.X > currentViewportLeft + viewportWidth)
                {
                    double diff = pt.X - (currentViewportLeft + viewportWidth);
                    if (makePointVisible) xDelta = diff;
                    else xDelta = GetScrollDeltaX(diff);
                }
            }
            RaiseScrollEvent(this, new ScrollableElementEventArgs(ScrollableElementEventType.Horizontal, xDelta));

            double newViewportLeft = ViewportLeft;
            // The result is old minus new, so its sign is the opposite of the deltas raised. For
            // example, a viewport moved 12 to the right gives an X of -12.
            return new Delta2D(currentViewportLeft - newViewportLeft, currentViewportTop - ViewportTop);
        }

        /// <summary>
        /// Vertical stepping grows with distance, and from 140 on it jumps the whole distance. For
        /// example, a distance of 5 gives 1, 20 gives 2, 100 gives 12 and 150 gives 150.
        /// </summary>
        private static double GetScrollDeltaY(double dist)
        {
            if (dist == 0)
                return 0;
            else if (dist < 10)
                return 1;
            else if (dist < 28)
                return 2;
            else if (dist < 140)
                return 12;
            return dist;
        }

        /// <summary>
        /// Horizontal stepping is capped at 12 for any distance of 100 or more. For example, a
        /// distance of 10 gives 1, 30 gives 2, 60 gives 4 and 500 gives 12.
        /// </summary>
        private static double GetScrollDeltaX(double dist)
        {
            if (dist == 0)
                return 0;
            else if (dist < 20)
                return 1;
            else if (dist < 50)
                return 2;
            else if (dist < 100)
                return 4;
            return 12;
        }

        internal void RaiseScrollEvent(object sender, ScrollableElementEventArgs e)
        {
            // Event handlers run first and get this element as sender. Only OnScroll receives the
            // sender argument, and it is skipped once a handler sets Handled.
            Scroll?.Invoke(this, e);
            if (e.Handled) return;
            OnScroll(sender, e);
        }

        protected virtual void OnScroll(object sender, ScrollableElementEventArgs e)
        {

        }
    }
}
