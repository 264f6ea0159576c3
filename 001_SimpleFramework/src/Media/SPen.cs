using System.Collections.Generic;

namespace SimpleFramework.Media
{
    /// <summary>
    /// Outline settings: the brush, the line thickness and the dash pattern. A pen without a brush
    /// draws nothing.
    /// </summary>
    public class SPen
    {
        public SPen()
        {
        }

        public SPen(SBrush brush, double thickness)
        {
            Brush = brush;
            Thickness = thickness;
        }

        public SBrush Brush { get; set; }

        public double Thickness { get; set; } = 1;

        /// <summary>
        /// Dash pattern; solid by default.
        /// </summary>
        public SDashStyle DashStyle { get; set; } = SDashStyles.Solid;
    }

    /// <summary>
    /// Dash pattern: alternating dash and gap lengths in multiples of the pen thickness, and the
    /// distance into the pattern at which a line starts. No dashes means a solid line.
    /// </summary>
    public class SDashStyle
    {
        public SDashStyle(IEnumerable<double> dashes, double offset)
        {
            // Copied, so later changes to the caller's list do not alter the pattern.
            Dashes = dashes == null ? new double[0] : new List<double>(dashes).ToArray();
            Offset = offset;
        }

        public IReadOnlyList<double> Dashes { get; }

        public double Offset { get; }
    }

    /// <summary>
    /// Ready-made dash patterns. The instances are shared; they cannot be changed.
    /// </summary>
    public static class SDashStyles
    {
        public static SDashStyle Solid { get; } = new SDashStyle(new double[0], 0);

        /// <summary>
        /// Zero-length dashes two thicknesses apart; a renderer draws them with square or round
        /// line caps, so each dash shows as a dot one thickness wide.
        /// </summary>
        public static SDashStyle Dot { get; } = new SDashStyle(new double[] { 0, 2 }, 0);
    }
}
