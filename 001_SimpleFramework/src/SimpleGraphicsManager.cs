/*
 * Gathers render requests into a single pending flag on a lazily created shared instance.
 * ScheduleForRendering only sets the flag, and Render invalidates the graphics surface once and
 * clears the flag, so many requests between two Render calls lead to one invalidation.
 */
using SimpleFramework.Media;

namespace SimpleFramework
{
    public class SimpleGraphicsManager
    {
        static SimpleGraphicsManager current;
        bool renderRequired = false;

        public static SimpleGraphicsManager Current
        {
            get
            {
                if (current == null)
                    current = new SimpleGraphicsManager();
                return current;
            }
        }

        SimpleGraphicsManager()
        {

        }

        /// <summary>
        /// The element argument is not used, and any request marks the whole surface.
        /// </summary>
        internal void ScheduleForRendering(SimpleFrameworkElement element)
        {
            // currently graphics calls reduced to minimise unexpected repaints
            renderRequired = true;
        }

        public void Render()
        {
            if (renderRequired)
            {
                GraphicsInterface.Current.Invalidate(null);
                renderRequired = false;
            }
        }
    }
}
