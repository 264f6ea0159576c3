/*
 * Carries which axis a scroll is on and its signed distance, which is fixed at construction.
 */
using SimpleFramework.Input;

namespace SimpleFramework
{
    public class ScrollableElementEventArgs : SimpleRoutedEventArgs
    {
        /// <summary>
        /// This is the axis that the delta applies to.
        /// </summary>
        private ScrollableElementEventType scrollEventType;
        /// <summary>
        /// The delta is negative toward the top or left and positive toward the bottom or right, as
        /// ScrollTowardsPoint computes it.
        /// </summary>
        private double delta;

        public ScrollableElementEventArgs(ScrollableElementEventType scrollEventType, double delta)
        {
            this.scrollEventType = scrollEventType;
            this.delta = delta;
        }

        public ScrollableElementEventType ScrollEventType
        {
            get
            {
                return scrollEventType;
            }
        }

        public double Delta
        {
            get { return delta; }
        }
    }
}
