/*
 * Holds a color as four bytes (alpha, red, green, blue) with value equality, and builds one from a
 * packed 32-bit ARGB number, from separate bytes or from text. ParseColor has SKnownColors trim
 * and classify the text, then either decodes hex digits through ParseHexColor and ParseHexChar or
 * looks up a name and unpacks the enum value with FromUInt32. Empty or unrecognised input ends in
 * FormatException.
 */
using System;

namespace SimpleFramework.Media
{
    public struct SColor
    {
        /// <summary>
        /// Channels are public mutable fields, and a default SColor has all four bytes at 0.
        /// </summary>
        public byte a;
        public byte r;
        public byte g;
        public byte b;

        // Const
        private const int s_zeroChar = 48; // '0'

        private const int s_aLower = 97; // 'a'

        private const int s_aUpper = 65; // 'A'

        /// <summary>
        /// Masks and shifts each byte out of the packed value: 0x80FF0000 gives a=0x80, r=0xFF,
        /// g=0, b=0. ParseColor casts known-color enum values to uint and unpacks them here.
        /// </summary>
        internal static SColor FromUInt32(uint argb)
        {
            var color = new SColor
            {
                a = (byte)((argb & 0xff000000) >> 24),
                r = (byte)((argb & 0xff0000) >> 16),
                g = (byte)((argb & 0xff00) >> 8),
                b = (byte)(argb & 0xff)
            };

            return color;
        }

        public static SColor FromArgb(byte a, byte r, byte g, byte b)
        {
            var color = new SColor
            {
                a = a,
                r = r,
                g = g,
                b = b
            };

            return color;
        }

        public static SColor FromRgb(byte r, byte g, byte b)
        {
            // Alpha is fixed at 255, the largest byte value, so the color is fully opaque.
            return FromArgb(255, r, g, b);
        }

        public override bool Equals(object? o)
        {
            if (o is SColor sc)
            {
                return this == sc;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Packs the four bytes into an int with BitConverter, whose byte order follows the
            // machine's endianness; colors that are equal under == always produce the same hash.
            return BitConverter.ToInt32([a, r, g, b], 0);
        }

        public static bool operator ==(SColor color1, SColor color2)
        {
            return (color1.a == color2.a) && (color1.r == color2.r) && (color1.g == color2.g) && (color1.b == color2.b);
        }

        public static bool operator !=(SColor color1, SColor color2)
        {
            return !(color1 == color2);
        }

        /// <summary>
        /// Hex forms are tried before names; a name that MatchColor flags as known but that the
        /// lookup resolves to UnknownColor falls through to the final throw.
        /// </summary>
        internal static SColor ParseColor(string color)
        {
            // MatchColor trims the input and reports whether it looks like a hex form (isNumericColor)
            // or a name (isKnownColor).
            string trimmedColor = SKnownColors.MatchColor(color, out bool isKnownColor, out bool isNumericColor);

            // Empty colors are not allowed
            if (trimmedColor.Length == 0)
            {
                throw new FormatException("Empty string not allowed.");
            }

            if (isNumericColor)
            {
                return ParseHexColor(trimmedColor);
            }
            else
            {
                if (isKnownColor)
                {
                    SKnownColor knownColor = SKnownColors.ColorStringToKnownColor(trimmedColor);
                    if (knownColor != SKnownColor.UnknownColor)
                    {
                        // Return immediately on a known color
                        return FromUInt32((uint)knownColor);
                    }
                }
            }

            throw new FormatException("Token is not valid.");
        }

        // String must be a valid Hex color.
        private static SColor ParseHexColor(string trimmedColor)
        {
            // Alpha channel defaults to 0xff
            int a = 0xff;

            // Length thresholds count the leading '#': "#80FF0000" has 9 characters and takes the
            // first branch, "#FF0000" has 7 and takes the second, a 5-character string takes the
            // #ARGB branch and anything up to 4 the #RGB branch.
            int r, g, b;

            // Length determines format
            if (trimmedColor.Length > 7)
            {
                // #AARRGGBB format
                a = ParseHexChar(trimmedColor[1]) * 16 + ParseHexChar(trimmedColor[2]);
                r = ParseHexChar(trimmedColor[3]) * 16 + ParseHexChar(trimmedColor[4]);
                g = ParseHexChar(trimmedColor[5]) * 16 + ParseHexChar(trimmedColor[6]);
                b = ParseHexChar(trimmedColor[7]) * 16 + ParseHexChar(trimmedColor[8]);
            }
            else if (trimmedColor.Length > 5)
            {
                // #RRGGBB format 
                r = ParseHexChar(trimmedColor[1]) * 16 + ParseHexChar(trimmedColor[2]);
                g = ParseHexChar(trimmedColor[3]) * 16 + ParseHexChar(trimmedColor[4]);
                b = ParseHexChar(trimmedColor[5]) * 16 + ParseHexChar(trimmedColor[6]);
            }
            else if (trimmedColor.Length > 4)
            {
                // #ARGB format
                a = ParseHexChar(trimmedColor[1]);
                // Each short-form digit fills both nibbles: x + x*16 = x*17, so 'A' (10) becomes
                // 170, which is 0xAA.
                a += a * 16;
                r = ParseHexChar(trimmedColor[2]);
                r += r * 16;
                g = ParseHexChar(trimmedColor[3]);
                g += g * 16;
                b = ParseHexChar(trimmedColor[4]);
                b += b * 16;
            }
            else
            {
                // #RGB format
                r = ParseHexChar(trimmedColor[1]);
                r += r * 16;
                g = ParseHexChar(trimmedColor[2]);
                g += g * 16;
                b = ParseHexChar(trimmedColor[3]);
                b += b * 16;
            }
            // Each channel is at most 15*16+15 = 255 here, so the byte casts do not truncate.
            return SColor.FromArgb((byte)a, (byte)r, (byte)g, (byte)b);
        }

        /// <summary>
        /// Maps one hex digit to 0-15 by subtracting the first code of its range: 'c' is 99 - 97 +
        /// 10 = 12. Any other character throws FormatException, which aborts the whole parse.
        /// </summary>
        private static int ParseHexChar(char c)
        {
            int intChar = c;

            if (intChar >= s_zeroChar && intChar <= '9')
            {
                return intChar - s_zeroChar;
            }

            if (intChar >= s_aLower && intChar <= 'f')
            {
                return intChar - s_aLower + 10;
            }

            if (intChar >= s_aUpper && intChar <= 'F')
            {
                return intChar - s_aUpper + 10;
            }

            throw new FormatException("Token is not valid.");
        }
    }
}
