/*
 * Bundles a drawing call's outcome: whether anything was drawn, a point, and separate text and
 * content widths and heights, all set by the constructor.
 */
namespace SimpleFramework;

internal class DrawingResult
{
    internal SPoint pt;

    internal double textWidth;

    internal double contentWidth;

    internal double textHeight;

    internal double contentHeight;

    internal bool Drawn;

    internal DrawingResult(bool drawn, SPoint pt, double textWidth, double contentWidth, double textHeight, double contentHeight)
    {
        Drawn = drawn;
        this.pt = pt;
        this.textWidth = textWidth;
        this.contentWidth = contentWidth;
        this.textHeight = textHeight;
        this.contentHeight = contentHeight;
    }
}
