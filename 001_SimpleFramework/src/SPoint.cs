namespace SimpleFramework
{
    /// <summary>
    /// SPoint structure.
    /// </summary>
    public struct SPoint
    {
        internal double x;
        internal double y;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public SPoint(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The X coordinate.
        /// </summary>
        public double X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// The Y coordinate.
        /// </summary>
        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <inheritdoc cref="SVector.operator +(SVector, SPoint)"/>
        public static SPoint operator +(SPoint point, SVector vector)
        {
            // Moves the point forward by the vector, e.g. (1,2) plus (3,4) gives (4,6).
            return new SPoint(point.x + vector.X, point.y + vector.Y);
        }

        /// <summary>
        /// Returns an <see cref="SPoint"/> structure representing the <see cref="SPoint"/> displaced backwards by the <see cref="SVector"/>.
        /// </summary>
        /// <param name="point">The point to displace.</param>
        /// <param name="vector">The vector to displace by.</param>
        /// <returns>The displaced <see cref="SPoint"/>.</returns>
        public static SPoint operator -(SPoint point, SVector vector)
        {
            // Moves the point back by the vector, e.g. (4,6) minus (3,4) gives (1,2).
            return new SPoint(point.x - vector.X, point.y - vector.Y);
        }

        /// <summary>
        /// Returns a string representing the <see cref="SPoint"/> object.
        /// </summary>
        /// <returns>A string representing the <see cref="SPoint"/> object.</returns>
        public override string ToString()
        {
            // Formats with the current culture, e.g. "1.5, 2" or "1,5, 2", so the text is for
            // display, not for parsing back.
            return x.ToString() + ", " + y.ToString();
        }
    }
}
