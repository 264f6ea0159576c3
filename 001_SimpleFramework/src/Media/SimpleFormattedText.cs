using System;
using System.Collections.Generic;
using System.Globalization;

namespace SimpleFramework.Media
{
    /// <summary>
    /// Text laid out into lines and measured with a glyph typeface. Line breaks ("\n", "\r\n",
    /// "\r") always start a new line, up to maxLineCount lines. With allowMultipleLines and a
    /// maxTextLength above 0, lines wider than maxTextLength are also wrapped, at a space where
    /// possible. With ellipsis trimming, a line still too wide is cut to end in "…" so that it
    /// fits, and the last line ends in "…" when lines were dropped. Text holds the result.
    /// </summary>
    public class SimpleFormattedText
    {
        private const string Ellipsis = "\u2026";

        private readonly List<string> lines = new List<string>();

        /// <summary>
        /// Unlimited text: every line of the text, no width limit and no trimming.
        /// </summary>
        public SimpleFormattedText(string textToFormat, CultureInfo currentCulture, SGlyphTypeface typeface, double textSize)
            : this(textToFormat, currentCulture, typeface, textSize, 0, SimpleTextTrimming.None, Int32.MaxValue, false)
        {
        }

        /// <param name="maxTextLength">Maximum line width in units; 0 means unlimited.</param>
        /// <param name="maxLineCount">Maximum number of lines; Int32.MaxValue means unlimited.</param>
        /// <param name="allowMultipleLines">Whether lines wider than maxTextLength wrap.</param>
        public SimpleFormattedText(string textToFormat, CultureInfo currentCulture, SGlyphTypeface typeface, double textSize,
            double maxTextLength, SimpleTextTrimming trimming, int maxLineCount, bool allowMultipleLines)
        {
            Typeface = typeface ?? throw new ArgumentNullException(nameof(typeface));
            TextSize = textSize;
            maxLineCount = Math.Max(1, maxLineCount);
            bool wrap = allowMultipleLines && maxTextLength > 0;
            bool ellipsis = trimming != SimpleTextTrimming.None;

            string text = (textToFormat ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n');
            foreach (string paragraph in text.Split('\n'))
            {
                string rest = paragraph;
                // Wrapping stops one line past the limit: that line only shows that text was cut.
                while (wrap && lines.Count <= maxLineCount && rest.Length > 1 && Measure(rest) > maxTextLength)
                {
                    int fit = Math.Max(1, FittingLength(rest, maxTextLength));
                    int space = rest.LastIndexOf(' ', Math.Min(fit, rest.Length - 1));
                    int cut = space > 0 ? space : fit;
                    lines.Add(rest.Substring(0, cut));
                    rest = rest.Substring(space > 0 ? cut + 1 : cut);
                }
                lines.Add(rest);
                if (lines.Count > maxLineCount)
                {
                    break;
                }
            }

            bool linesDropped = lines.Count > maxLineCount;
            if (linesDropped)
            {
                lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
            }

            for (int i = 0; i < lines.Count; i++)
            {
                bool forceEllipsis = ellipsis && linesDropped && i == lines.Count - 1;
                bool tooWide = ellipsis && maxTextLength > 0 && Measure(lines[i]) > maxTextLength;
                if (forceEllipsis || tooWide)
                {
                    lines[i] = Trim(lines[i], maxTextLength > 0 ? maxTextLength : Double.MaxValue,
                        trimming == SimpleTextTrimming.WordEllipsis);
                }
                Width = Math.Max(Width, Measure(lines[i]));
            }

            Height = typeface.Height * textSize * lines.Count;
            Text = string.Join("\n", lines);
        }

        /// <summary>
        /// The text as it is drawn, after wrapping and trimming, with lines joined by "\n".
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Width in units of the widest line.
        /// </summary>
        public double Width { get; }

        /// <summary>
        /// Height in units: the typeface's line height times the size, once per line.
        /// </summary>
        public double Height { get; }

        public SGlyphTypeface Typeface { get; }

        public double TextSize { get; }

        /// <summary>
        /// Returns the first line of a text with line breaks, e.g. "a\r\nb" gives "a"; a text
        /// without line breaks is returned unchanged.
        /// </summary>
        public static string TrimMultiLines(string text)
        {
            if (text == null)
            {
                return null;
            }
            int lineBreak = text.IndexOfAny(new[] { '\r', '\n' });
            return lineBreak < 0 ? text : text.Substring(0, lineBreak);
        }

        private double Measure(string s)
        {
            double width = 0;
            foreach (char c in s)
            {
                width += Typeface.GetAdvanceWidth(c).Width;
            }
            return width * TextSize;
        }

        /// <summary>
        /// Number of leading characters whose width is at most maxWidth.
        /// </summary>
        private int FittingLength(string s, double maxWidth)
        {
            double width = 0;
            for (int i = 0; i < s.Length; i++)
            {
                width += Typeface.GetAdvanceWidth(s[i]).Width * TextSize;
                if (width > maxWidth)
                {
                    return i;
                }
            }
            return s.Length;
        }

        /// <summary>
        /// Cuts the line so that it plus "…" fits maxWidth (at a space for word trimming, when
        /// the kept part has one); empty if not even "…" fits.
        /// </summary>
        private string Trim(string line, double maxWidth, bool atWord)
        {
            double room = maxWidth - Measure(Ellipsis);
            if (room < 0)
            {
                return string.Empty;
            }
            string kept = line.Substring(0, FittingLength(line, room));
            int space = kept.LastIndexOf(' ');
            if (atWord && space > 0 && kept.Length < line.Length && line[kept.Length] != ' ')
            {
                kept = kept.Substring(0, space);
            }
            return kept.TrimEnd() + Ellipsis;
        }
    }
}
