namespace SimpleFramework
{
    /// <summary>
    /// SVector structure.
    /// </summary>
    public struct SVector
    {
        internal double x;
        internal double y;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public SVector(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The X coordinate of the vector.
        /// </summary>
        public double X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// The Y coordinate of the vector.
        /// </summary>
        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Returns an <see cref="SVector"/> structure representing the addition of <see cref="SVector"/> and <see cref="SVector"/>.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static SVector operator +(SVector vector1, SVector vector2)
        {
            // Adds each component, e.g. (1,2) plus (3,-1) gives (4,1).
            return new SVector(vector1.x + vector2.x, vector1.y + vector2.y);
        }

        /// <inheritdoc cref="operator +(SVector, SVector)"/>
        public static SVector Add(SVector vector1, SVector vector2)
        {
            return new SVector(vector1.x + vector2.x, vector1.y + vector2.y);
        }

        /// <summary>
        /// Returns an <see cref="SVector"/> structure representing the subtraction of <see cref="SVector"/> and <see cref="SVector"/>.
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        public static SVector operator -(SVector vector1, SVector vector2)
        {
            // Subtracts each component, e.g. (4,1) minus (3,-1) gives (1,2).
            return new SVector(vector1.x - vector2.x, vector1.y - vector2.y);
        }

        /// <inheritdoc cref="operator -(SVector, SVector)"/>
        public static SVector Subtract(SVector vector1, SVector vector2)
        {
            return new SVector(vector1.x - vector2.x, vector1.y - vector2.y);
        }

        /// <summary>
        /// Returns an <see cref="SPoint"/> structure representing the displaced <see cref="SPoint"/> by the <see cref="SVector"/>.
        /// </summary>
        /// <param name="vector">The vector to displace by.</param>
        /// <param name="point">The point to displace.</param>
        /// <returns>The displaced <see cref="SPoint"/>.</returns>
        public static SPoint operator +(SVector vector, SPoint point)
        {
            // Same result as point plus vector, so the order of operands does not matter.
            return new SPoint(point.x + vector.x, point.y + vector.y);
        }

        /// <inheritdoc cref="operator +(SVector, SPoint)"/>
        public static SPoint Add(SVector vector, SPoint point)
        {
            return new SPoint(point.x + vector.x, point.y + vector.y);
        }

        /// <summary>
        /// Returns a string representing the <see cref="SVector"/> object.
        /// </summary>
        /// <returns>A string representing the <see cref="SVector"/> object.</returns>
        public override string ToString()
        {
            // Uses the current culture's number format, as SPoint does.
            return x.ToString() + ", " + y.ToString();
        }
    }
}
