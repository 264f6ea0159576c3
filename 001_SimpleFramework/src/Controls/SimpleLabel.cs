/*
 * Single-line label built on the text block, with zero margin, font size 12, character-ellipsis
 * trimming, and no trimming or clipping to the container width.
 */
using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    public class SimpleLabel : SimpleTextBlock
    {
        public SimpleLabel() : base()
        {
            // Modify Default Parameter Values
            Margin = new SimpleThickness(0);
            MaxLineCount = 1;
            TrimTextToFitContainer = false;
            FontSize = 12;
            Trimming = SimpleTextTrimming.CharacterEllipsis;
        }
    }
}
