using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// Cell content that draws itself into a table cell, or only measures itself when measureOnly
    /// is set.
    /// </summary>
    internal interface IDynamicTableImage
    {
        DrawingResult DrawContent(IDrawingContext drawingContext, double x, double y, double cellWidth, ColumnHorizontalAlignment horizontalAlignment, double cellHeight, double leftPadding, double rightPadding, bool measureOnly, double topPadding, double bottomPadding, CellStyle cellStyle);
    }
}
