namespace SimpleFramework.Media
{
    /// <summary>
    /// A platform font face; metrics are in em units (multiply by the font size).
    /// </summary>
    public abstract class SGlyphTypeface
    {
        public abstract double CapsHeight { get; }

        public abstract double Height { get; }

        public abstract (ushort GlyphIndex, double Width) GetAdvanceWidth(char character);
    }
}
