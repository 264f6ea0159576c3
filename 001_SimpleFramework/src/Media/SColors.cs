namespace SimpleFramework.Media
{
    /// <summary>
    /// A few commonly used colours, taken from the known-colour table so they equal the colours of
    /// the matching SBrushes entries.
    /// </summary>
    public static class SColors
    {
        public static SColor White => SColor.FromUInt32((uint)SKnownColor.White);

        public static SColor Black => SColor.FromUInt32((uint)SKnownColor.Black);

        /// <summary>
        /// Fully transparent (alpha 0).
        /// </summary>
        public static SColor Transparent => SColor.FromUInt32((uint)SKnownColor.Transparent);
    }
}
