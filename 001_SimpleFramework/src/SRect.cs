using System;

namespace SimpleFramework
{
    /// <summary>
    /// Axis-aligned rectangle given by its top-left corner and a size that is never negative.
    /// The default value is the empty rectangle at (0, 0).
    /// </summary>
    public struct SRect
    {
        private readonly double x;
        private readonly double y;
        private readonly double width;
        private readonly double height;

        /// <summary>
        /// Constructor. A negative width or height is stored as 0, so a rectangle computed from
        /// edges that crossed over is empty instead of pointing backwards.
        /// </summary>
        public SRect(double x, double y, double width, double height)
        {
            this.x = x;
            this.y = y;
            this.width = Math.Max(0, width);
            this.height = Math.Max(0, height);
        }

        /// <summary>
        /// Constructor from the top-left corner and the size.
        /// </summary>
        public SRect(SPoint location, SSize size)
            : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        /// <summary>
        /// Constructor from two opposite corners given in any order, e.g. (10, 5) and (2, 8) give
        /// the rectangle at (2, 5) with size 8 x 3.
        /// </summary>
        public SRect(SPoint point1, SPoint point2)
            : this(Math.Min(point1.X, point2.X), Math.Min(point1.Y, point2.Y),
                  Math.Abs(point1.X - point2.X), Math.Abs(point1.Y - point2.Y))
        {
        }

        /// <summary>
        /// Constructor for a rectangle of the given size at (0, 0).
        /// </summary>
        public SRect(SSize size)
            : this(0, 0, size.Width, size.Height)
        {
        }

        public double X => x;

        public double Y => y;

        public double Width => width;

        public double Height => height;

        public double Left => x;

        public double Top => y;

        public double Right => x + width;

        public double Bottom => y + height;

        public SPoint Location => new SPoint(x, y);

        public SPoint TopLeft => new SPoint(x, y);

        public SPoint TopRight => new SPoint(x + width, y);

        public SPoint BottomLeft => new SPoint(x, y + height);

        public SPoint BottomRight => new SPoint(x + width, y + height);

        public SSize Size => new SSize(width, height);

        /// <summary>
        /// True when the point lies inside the rectangle or on one of its edges.
        /// </summary>
        public bool Contains(SPoint point)
        {
            return point.X >= x && point.X <= x + width && point.Y >= y && point.Y <= y + height;
        }

        /// <summary>
        /// True when the two rectangles overlap or touch; rectangles that only share an edge
        /// count as intersecting.
        /// </summary>
        public bool IntersectsWith(SRect rect)
        {
            return rect.x <= x + width && rect.x + rect.width >= x
                && rect.y <= y + height && rect.y + rect.height >= y;
        }

        /// <summary>
        /// Returns a string representing the <see cref="SRect"/> object: "x, y, width, height" in
        /// the current culture.
        /// </summary>
        public override string ToString()
        {
            return x.ToString() + ", " + y.ToString() + ", " + width.ToString() + ", " + height.ToString();
        }
    }
}
