namespace SimpleFramework.Media
{
    /// <summary>
    /// Drawing calls recorded into a drawing visual until Close; SCanvas is the base a back end's
    /// context derives from.
    /// </summary>
    public interface IDrawingContext
    {
        void DrawLine(SPen pen, SPoint point1, SPoint point2);

        void DrawRectangle(SBrush brush, SPen pen, SRect sRect);

        void DrawRoundedRectangle(SBrush brush, SPen pen, SRect sRect, double radiusX, double radiusY);

        void DrawText(SimpleFormattedText formattedText, SBrush foreground, SPoint sPoint);

        void DrawGlyphRun(SBrush brush, SGlyphTypeface glyphTypeface, int bidiLevel, bool isSideways, double renderingEmSize, ushort[] glyphIndices, SPoint baselineOrigin, double[] advanceWidths);

        void DrawGeometry(SBrush brush, SPen pen, SGeometry geometry);

        void DrawGeometry(SBrush brush, SPen pen, SGeometry geometry, double[] xGuidelines, double[] yGuidelines);

        void PushTransform(STransform transform);

        void Pop();

        void Close();
    }
}
