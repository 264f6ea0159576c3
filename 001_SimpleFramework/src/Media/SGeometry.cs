using System.Collections.Generic;

namespace SimpleFramework.Media
{
    /// <summary>
    /// A platform geometry.
    /// </summary>
    public abstract class SGeometry
    {
    }

    /// <summary>
    /// A geometry described by figures written through the context that Open returns.
    /// </summary>
    public abstract class SStreamGeometry : SGeometry
    {
        public abstract SStreamGeometryContext Open();

        public abstract void Close();
    }

    /// <summary>
    /// Writes the figures of a stream geometry.
    /// </summary>
    public abstract class SStreamGeometryContext
    {
        public abstract void BeginFigure(SPoint startPoint, bool isFilled, bool isClosed);

        public abstract void LineTo(SPoint point, bool isStroked, bool smoothJoin);

        public abstract void PolyLineTo(IList<SPoint> points, bool isStroked, bool smoothJoin);

        public abstract void ArcTo(SPoint point, SSize size, double rotationAngle, bool isLargeArc, SSweepDirection sweepDirection, bool isStroked, bool smoothJoin);

        public abstract void Close();
    }
}
