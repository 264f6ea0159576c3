/*
 * Pairs one solid colour brush with one geometry, so GeometryImage can keep a list of fill steps.
 */
using SimpleFramework.Media;

namespace SimpleFramework
{
    class GeoDrawing
    {
        internal SSolidColorBrush Brush;
        internal SGeometry Geometry;

        internal GeoDrawing(SSolidColorBrush brush, SGeometry geometry)
        {
            Brush = brush;
            Geometry = geometry;
        }
    }
}
