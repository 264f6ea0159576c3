/*
 * A mutable value type holding four edge lengths, used as margins by LayoutFunctions. A default
 * instance has all edges at 0.
 */
namespace SimpleFramework
{
    /// <summary>
    /// Being a struct, each assignment copies it, so changing a copy's edge leaves the original
    /// unchanged.
    /// </summary>
    public struct SimpleThickness
    {
        private double left, top, right, bottom;

        public double Left
        {
            get { return left; }
            set { left = value; }
        }

        public double Top
        {
            get { return top; }
            set { top = value; }
        }

        public double Right
        {
            get { return right; }
            set { right = value; }
        }

        public double Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        /// <summary>
        /// The arguments go clockwise from the left: left, top, right, bottom. This is not the
        /// SCornerRadius corner order.
        /// </summary>
        public SimpleThickness(double left, double top, double right, double bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public SimpleThickness(double uniformLength)
        {
            left = top = right = bottom = uniformLength;
        }
    }
}
