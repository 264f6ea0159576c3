using System;

namespace SimpleFramework.Media
{
    /// <summary>
    /// Device-pixel helpers. The DPI scale (device pixels per unit) is read from the platform's
    /// GraphicsInterface.Current on every call.
    /// </summary>
    public static class SimpleGraphicsInterface
    {
        public static double DpiScaleX => GraphicsInterface.Current.DpiScaleX;

        public static double DpiScaleY => GraphicsInterface.Current.DpiScaleY;

        /// <summary>
        /// Width of one device pixel in units, e.g. 0.8 at a DPI scale of 1.25.
        /// </summary>
        public static double PixelWidth => 1 / DpiScaleX;

        /// <summary>
        /// Height of one device pixel in units.
        /// </summary>
        public static double PixelHeight => 1 / DpiScaleY;

        /// <summary>
        /// Rounds a horizontal length in units to a whole number of device pixels, e.g. 10.3 at a
        /// DPI scale of 1.25 gives 13 pixels, which is 10.4 units. Halves round away from zero.
        /// </summary>
        public static double RoundToExactPixelsX(double value)
        {
            double scale = DpiScaleX;
            return Math.Round(value * scale, MidpointRounding.AwayFromZero) / scale;
        }

        /// <inheritdoc cref="RoundToExactPixelsX(double)"/>
        public static double RoundToExactPixelsY(double value)
        {
            double scale = DpiScaleY;
            return Math.Round(value * scale, MidpointRounding.AwayFromZero) / scale;
        }

        /// <summary>
        /// Like RoundToExactPixelsX, but rounds down to the whole pixel.
        /// </summary>
        public static double FloorToExactPixelsX(double value)
        {
            double scale = DpiScaleX;
            return Math.Floor(value * scale) / scale;
        }

        /// <summary>
        /// Like RoundToExactPixelsX, but rounds up to the whole pixel.
        /// </summary>
        public static double CeilToExactPixelsX(double value)
        {
            double scale = DpiScaleX;
            return Math.Ceiling(value * scale) / scale;
        }

        /// <summary>
        /// Like RoundToExactPixelsY, but rounds up to the whole pixel.
        /// </summary>
        public static double CeilToExactPixelsY(double value)
        {
            double scale = DpiScaleY;
            return Math.Ceiling(value * scale) / scale;
        }
    }
}
