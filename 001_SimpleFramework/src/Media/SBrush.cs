using System.Collections.Generic;

namespace SimpleFramework.Media
{
    /// <summary>
    /// Base of the brushes that fill shapes and text. Brushes are plain data that the back end
    /// reads when it draws, so changes made after a brush is used show on the next redraw.
    /// </summary>
    public abstract class SBrush
    {
        /// <summary>
        /// Opacity from 0 (invisible) to 1 (opaque), multiplied with the colours' own alpha.
        /// </summary>
        public double Opacity { get; set; } = 1;
    }

    /// <summary>
    /// Fills with a single colour.
    /// </summary>
    public class SSolidColorBrush : SBrush
    {
        public SSolidColorBrush(SColor color)
        {
            Color = color;
        }

        public SSolidColorBrush(SKnownColor knownColor)
        {
            Color = SColor.FromUInt32((uint)knownColor);
        }

        public SColor Color { get; }
    }

    /// <summary>
    /// Fills with colours that blend along the line from StartPoint to EndPoint. The gradient
    /// stops may be added in any order; a renderer sorts them by offset.
    /// </summary>
    public class SLinearGradientBrush : SBrush
    {
        public SLinearGradientBrush()
        {
        }

        public SPoint StartPoint { get; set; } = new SPoint(0, 0);

        public SPoint EndPoint { get; set; } = new SPoint(1, 1);

        /// <summary>
        /// Whether StartPoint and EndPoint are in absolute units or fractions of the filled
        /// shape's bounding box (the default).
        /// </summary>
        public SBrushMappingMode MappingMode { get; set; } = SBrushMappingMode.RelativeToBoundingBox;

        /// <summary>
        /// How the area before the start and after the end is filled; Pad by default.
        /// </summary>
        public SGradientSpreadMethod SpreadMethod { get; set; } = SGradientSpreadMethod.Pad;

        public List<SGradientStop> GradientStops { get; } = new List<SGradientStop>();
    }

    /// <summary>
    /// A colour at a position along a gradient, 0 at the start point and 1 at the end point.
    /// </summary>
    public class SGradientStop
    {
        public SGradientStop(SColor color, double offset)
        {
            Color = color;
            Offset = offset;
        }

        public SColor Color { get; }

        public double Offset { get; }
    }
}
