using System;

namespace SimpleFramework.Media
{
    /// <summary>
    /// Colour-string helpers for SColor.ParseColor: classifies a string as a colour name or a
    /// "#..." hex colour, and maps names to <see cref="SKnownColor"/>.
    /// </summary>
    internal static class SKnownColors
    {
        /// <summary>
        /// Trims the string and classifies it. isKnownColor is true when it is the name of a known
        /// colour (any letter case); isNumericColor is true when it is '#' followed by 3, 4, 6 or 8
        /// characters, the lengths the hex parser reads (the digits themselves are checked there).
        /// Both are false for anything else.
        /// </summary>
        internal static string MatchColor(string color, out bool isKnownColor, out bool isNumericColor)
        {
            string trimmed = color == null ? string.Empty : color.Trim();

            int length = trimmed.Length;
            isNumericColor = length > 0 && trimmed[0] == '#'
                && (length == 4 || length == 5 || length == 7 || length == 9);
            isKnownColor = !isNumericColor && ColorStringToKnownColor(trimmed) != SKnownColor.UnknownColor;

            return trimmed;
        }

        /// <summary>
        /// Maps a colour name such as "red" or "AliceBlue" to its known colour, ignoring case.
        /// Returns UnknownColor for anything that is not exactly one member name.
        /// </summary>
        internal static SKnownColor ColorStringToKnownColor(string colorString)
        {
            if (string.IsNullOrEmpty(colorString))
            {
                return SKnownColor.UnknownColor;
            }

            // Letters only: Enum.TryParse would otherwise also accept numbers ("123") and
            // comma-separated lists ("Red, Blue").
            foreach (char c in colorString)
            {
                if (!char.IsLetter(c))
                {
                    return SKnownColor.UnknownColor;
                }
            }

            if (Enum.TryParse(colorString, true, out SKnownColor knownColor))
            {
                return knownColor;
            }

            return SKnownColor.UnknownColor;
        }
    }
}
