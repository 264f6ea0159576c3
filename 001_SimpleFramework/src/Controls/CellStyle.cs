/*
 * Holds per-cell drawing options: enabled flag, foreground pen, background colour and opacity,
 * text alignment, underline, left and right padding, and a fill flag. Defaults are enabled, white,
 * fully opaque, no underline, paddings -1.
 */
using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    internal class CellStyle
    {
        internal bool IsEnabled { get; set; } = true;
        internal SPen ForegroundPen;
        internal SColor BackgroundColor = SColors.White;
        internal double BackgroundOpacity = 1;
        internal ColumnHorizontalAlignment TextHorizontalAlignment;
        internal bool TextUnderline = false;
        internal int RightPadding = -1;
        internal int LeftPadding = -1;
        internal bool FillHorizontal = false;

        internal CellStyle()
        {
        }
    }
}
