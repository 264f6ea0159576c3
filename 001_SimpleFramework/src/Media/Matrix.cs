namespace SimpleFramework.Media
{
    /// <summary>
    /// Affine 2D matrix for row vectors: a point (x, y) maps to
    /// (x * M11 + y * M21 + OffsetX, x * M12 + y * M22 + OffsetY).
    /// </summary>
    public struct Matrix
    {
        private readonly double m11;
        private readonly double m12;
        private readonly double m21;
        private readonly double m22;
        private readonly double offsetX;
        private readonly double offsetY;

        /// <summary>
        /// Constructor taking the six matrix values.
        /// </summary>
        public Matrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
        }

        /// <summary>
        /// The matrix that leaves every point where it is. Note that default(Matrix) is all
        /// zeros, not the identity.
        /// </summary>
        public static Matrix Identity => new Matrix(1, 0, 0, 1, 0, 0);

        public double M11 => m11;

        public double M12 => m12;

        public double M21 => m21;

        public double M22 => m22;

        public double OffsetX => offsetX;

        public double OffsetY => offsetY;

        /// <summary>
        /// Product of two matrices: (first * second) applies first, then second. For example a
        /// scale by 2 times a translate by (5, 0) maps (1, 1) to (7, 2).
        /// </summary>
        public static Matrix operator *(Matrix first, Matrix second)
        {
            return new Matrix(
                first.m11 * second.m11 + first.m12 * second.m21,
                first.m11 * second.m12 + first.m12 * second.m22,
                first.m21 * second.m11 + first.m22 * second.m21,
                first.m21 * second.m12 + first.m22 * second.m22,
                first.offsetX * second.m11 + first.offsetY * second.m21 + second.offsetX,
                first.offsetX * second.m12 + first.offsetY * second.m22 + second.offsetY);
        }

        /// <summary>
        /// Maps a point through the matrix.
        /// </summary>
        public SPoint Transform(SPoint point)
        {
            return new SPoint(
                point.X * m11 + point.Y * m21 + offsetX,
                point.X * m12 + point.Y * m22 + offsetY);
        }
    }
}
