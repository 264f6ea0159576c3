/*
 * Draws lines, rectangles, text, glyph runs, triangles and rounded shapes onto an IDrawingContext.
 * Most methods pass straight through to the context. The triangle and rounded-rectangle helpers
 * build a stream geometry from GraphicsInterface.Current, trace it through an opened context,
 * close it and hand it to DrawGeometry. The rounded variants also pass per-axis edge coordinates,
 * offset by half the pen width, as snapping values. SetDropshadowEffect works on a visual rather
 * than a context.
 */
using SimpleFramework.Media;

namespace SimpleFramework;

internal class DrawingFunctions
{
    internal static void DrawLine(IDrawingContext drawingContext, SPen pen, SPoint point1, SPoint point2)
    {
        drawingContext.DrawLine(pen, point1, point2);
    }

    internal static void DrawRectangle(IDrawingContext drawingContext, SBrush fill, SPen stroke, SRect rect)
    {
        drawingContext.DrawRectangle(fill, stroke, rect);
    }

    internal static void DrawGlyphRun(IDrawingContext drawingContext, SBrush brush, SGlyphTypeface glyphTypeface, int bidiLevel, bool isSideways, double renderingEmSize, ushort[] glyphIndices, SPoint baselineOrigin, double[] advanceWidths)
    {
        drawingContext.DrawGlyphRun(brush, glyphTypeface, bidiLevel, isSideways, renderingEmSize, glyphIndices, baselineOrigin, advanceWidths);
    }

    internal static void DrawText(IDrawingContext drawingContext, SimpleFormattedText formattedText, SBrush foreground, SPoint origin)
    {
        drawingContext.DrawText(formattedText, foreground, origin);
    }

    internal static void DrawRoundedRectangle(IDrawingContext drawingContext, SBrush brush, SPen pen, SRect rect, double radiusX, double radiusY)
    {
        drawingContext.DrawRoundedRectangle(brush, pen, rect, radiusX, radiusY);
    }

    internal static void DrawTrianglePointLeft(IDrawingContext dc, SBrush brush, SPen pen, SPoint bottomLeft, double width, double height)
    {
        // The apex sits on the left edge at mid-height, and the base is the vertical line at X +
        // width running from Y - height to Y. For bottomLeft (0,10), width 4 and height 10, the
        // vertices are (0,5), (4,0) and (4,10).
        SPoint point = new SPoint(bottomLeft.X, bottomLeft.Y - height / 2.0);
        SPoint point2 = new SPoint(bottomLeft.X + width, bottomLeft.Y - height);
        SPoint point3 = new SPoint(bottomLeft.X + width, bottomLeft.Y);
        DrawTriangle(dc, brush, pen, point, point2, point3);
    }

    internal static void DrawTrianglePointRight(IDrawingContext dc, SBrush brush, SPen pen, SPoint bottomLeft, double width, double height)
    {
        // The base is the left edge from Y to Y - height, and the apex sits at X + width, halfway
        // between.
        SPoint point = new SPoint(bottomLeft.X, bottomLeft.Y);
        SPoint point2 = new SPoint(bottomLeft.X, bottomLeft.Y - height);
        SPoint point3 = new SPoint(bottomLeft.X + width, bottomLeft.Y - height / 2.0);
        DrawTriangle(dc, brush, pen, point, point2, point3);
    }

    internal static void DrawTrianglePointDown(IDrawingContext dc, SBrush brush, SPen pen, SPoint topLeft, double width, double height)
    {
        SPoint point = topLeft;
        // Here the given point is the top-left corner: the base runs along Y and the apex lies
        // height below it at the horizontal middle.
        SPoint point2 = new SPoint(topLeft.X + width / 2.0, topLeft.Y + height);
        SPoint point3 = new SPoint(topLeft.X + width, topLeft.Y);
        DrawTriangle(dc, brush, pen, point, point2, point3);
    }

    internal static void DrawTrianglePointUp(IDrawingContext dc, SBrush brush, SPen pen, SPoint bottomLeft, double width, double height)
    {
        // Unlike the left and right variants, the apex lies at the given point's Y and the base at
        // Y + height, so the given point marks the apex row, not the bottom.
        SPoint point = new SPoint(bottomLeft.X + width / 2.0, bottomLeft.Y);
        SPoint point2 = new SPoint(bottomLeft.X + width, bottomLeft.Y + height);
        SPoint point3 = new SPoint(bottomLeft.X, bottomLeft.Y + height);
        DrawTriangle(dc, brush, pen, point, point2, point3);
    }

    internal static void DrawTriangle(IDrawingContext dc, SBrush brush, SPen pen, SPoint point1, SPoint point2, SPoint point3)
    {
        SStreamGeometry sStreamGeometry = GraphicsInterface.Current.CreateStreamGeometry();
        SStreamGeometryContext sStreamGeometryContext = sStreamGeometry.Open();
        // The figure is filled and closed, so after the polyline to the second and third points
        // the outline returns to the first point.
        sStreamGeometryContext.BeginFigure(point1, isFilled: true, isClosed: true);
        sStreamGeometryContext.PolyLineTo(new SPoint[2] { point2, point3 }, isStroked: true, smoothJoin: true);
        sStreamGeometryContext.Close();
        sStreamGeometry.Close();
        dc.DrawGeometry(brush, pen, sStreamGeometry);
    }

    internal static void DrawRoundedRectangle(IDrawingContext drawingContext, SBrush brush, SPen pen, SRect rect, SCornerRadius cornerRadius)
    {
        // Stroking is requested only when a pen is given, and filling only when a brush is given.
        // The snapping values are each edge shifted by half the pen thickness, or by 1 with no
        // pen: a pen of thickness 2 on a rectangle from X 10 to 50 gives 11 and 51.
        SStreamGeometry geometry = CreateRoundedRectangleGeometry(rect, cornerRadius, pen != null, brush != null);
        double snappedValue = ((pen != null) ? (pen.Thickness / 2.0) : 1.0);
        double[] snappedX = new double[2] { rect.Left + snappedValue, rect.Right + snappedValue };
        double[] snappedY = new double[2] { rect.Top + snappedValue, rect.Bottom + snappedValue };
        drawingContext.DrawGeometry(brush, pen, geometry, snappedX, snappedY);
    }

    internal static SStreamGeometry CreateRoundedRectangleGeometry(SRect rect, SCornerRadius cornerRadius, bool isStroked, bool isFilled)
    {
        SStreamGeometry sStreamGeometry = GraphicsInterface.Current.CreateStreamGeometry();
        SStreamGeometryContext sStreamGeometryContext = sStreamGeometry.Open();
        // Traces clockwise from the left edge just below the top-left corner: an arc onto the top
        // edge, a line along the top to where the top-right arc starts, an arc down onto the right
        // edge, and so on round the bottom. The closed figure supplies the final left-edge segment
        // back to the start. For rect (0,0)-(100,50) with a top-left radius of 5, the start is
        // (0,5) and the first arc ends at (5,0).
        sStreamGeometryContext.BeginFigure(rect.TopLeft + new SVector(0.0, cornerRadius.TopLeft), isFilled, isClosed: true);
        sStreamGeometryContext.ArcTo(new SPoint(rect.Left + cornerRadius.TopLeft, rect.Top), new SSize(cornerRadius.TopLeft, cornerRadius.TopLeft), 90.0, isLargeArc: false, SSweepDirection.Clockwise, isStroked, smoothJoin: true);
        sStreamGeometryContext.LineTo(rect.TopRight - new SVector(cornerRadius.TopRight, 0.0), isStroked, smoothJoin: true);
        sStreamGeometryContext.ArcTo(new SPoint(rect.Right, rect.Top + cornerRadius.TopRight), new SSize(cornerRadius.TopRight, cornerRadius.TopRight), 90.0, isLargeArc: false, SSweepDirection.Clockwise, isStroked, smoothJoin: true);
        sStreamGeometryContext.LineTo(rect.BottomRight - new SVector(0.0, cornerRadius.BottomRight), isStroked, smoothJoin: true);
        sStreamGeometryContext.ArcTo(new SPoint(rect.Right - cornerRadius.BottomRight, rect.Bottom), new SSize(cornerRadius.BottomRight, cornerRadius.BottomRight), 90.0, isLargeArc: false, SSweepDirection.Clockwise, isStroked, smoothJoin: true);
        sStreamGeometryContext.LineTo(rect.BottomLeft + new SVector(cornerRadius.BottomLeft, 0.0), isStroked, smoothJoin: true);
        sStreamGeometryContext.ArcTo(new SPoint(rect.Left, rect.Bottom - cornerRadius.BottomLeft), new SSize(cornerRadius.BottomLeft, cornerRadius.BottomLeft), 90.0, isLargeArc: false, SSweepDirection.Clockwise, isStroked, smoothJoin: true);
        sStreamGeometryContext.Close();
        sStreamGeometry.Close();
        return sStreamGeometry;
    }

    internal static void DrawTopRoundedRectangle(IDrawingContext drawingContext, SBrush brush, SPen pen, SRect rect, SCornerRadius cornerRadius, bool showBottomLine)
    {
        SStreamGeometry sStreamGeometry = GraphicsInterface.Current.CreateStreamGeometry();
        SStreamGeometryContext sStreamGeometryContext = sStreamGeometry.Open();
        bool isStroked = pen != null;
        // Only the top corners are rounded. The right side runs straight to the bottom-right
        // corner, and the bottom edge is stroked only when showBottomLine is set and a pen is
        // given.
        sStreamGeometryContext.BeginFigure(rect.TopLeft + new SVector(0.0, cornerRadius.TopLeft), brush != null, isClosed: true);
        sStreamGeometryContext.ArcTo(new SPoint(rect.Left + cornerRadius.TopLeft, rect.Top), new SSize(cornerRadius.TopLeft, cornerRadius.TopLeft), 90.0, isLargeArc: false, SSweepDirection.Clockwise, isStroked, smoothJoin: true);
        sStreamGeometryContext.LineTo(rect.TopRight - new SVector(cornerRadius.TopRight, 0.0), isStroked, smoothJoin: true);
        sStreamGeometryContext.ArcTo(new SPoint(rect.Right, rect.Top + cornerRadius.TopRight), new SSize(cornerRadius.TopRight, cornerRadius.TopRight), 90.0, isLargeArc: false, SSweepDirection.Clockwise, isStroked, smoothJoin: true);
        sStreamGeometryContext.LineTo(rect.BottomRight, isStroked, smoothJoin: true);
        sStreamGeometryContext.LineTo(rect.BottomLeft, showBottomLine && isStroked, smoothJoin: true);
        sStreamGeometryContext.Close();
        sStreamGeometry.Close();
        // Uses the same snapping offsets as the rounded-rectangle overload above.
        double snappedValue = ((pen != null) ? (pen.Thickness / 2.0) : 1.0);
        double[] snappedX = new double[2] { rect.Left + snappedValue, rect.Right + snappedValue };
        double[] snappedY = new double[2] { rect.Top + snappedValue, rect.Bottom + snappedValue };
        drawingContext.DrawGeometry(brush, pen, sStreamGeometry, snappedX, snappedY);
    }

    internal static void SetDropshadowEffect(SDrawingVisualWrapper visual, SColor color, int shadowDepth, double opacity)
    {
        // Replaces any effect already set on the visual.
        visual.Effect = GraphicsInterface.Current.CreateDropShadowEffect(color, shadowDepth, opacity, 5.0);
    }

    public DrawingFunctions()
    {
    }
}
