using System;

namespace SimpleFramework
{
    /// <summary>
    /// SSize structure.
    /// </summary>
    public struct SSize
    {
        private double width;
        private double height;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <exception cref="ArgumentException"></exception>
        public SSize(double width, double height)
        {
            // Zero is allowed; only negative sizes are rejected, the same rule the Width and
            // Height setters keep.
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Width and height cannot be negative");
            }

            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The width.
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public double Width
        {
            get { return width; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("Width cannot be negative");
                }

                width = value;
            }
        }

        /// <summary>
        /// The height.
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public double Height
        {
            get { return height; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("Height cannot be negative");
                }

                height = value;
            }
        }

        /// <summary>
        /// Returns a string representing the <see cref="SSize"/> object.
        /// </summary>
        /// <returns>A string representing the <see cref="SSize"/> object.</returns>
        public override string ToString()
        {
            // Uses the current culture's number format, so the text can change with the user's
            // locale.
            return width.ToString() + ", " + height.ToString();
        }
    }
}
