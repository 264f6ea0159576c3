/*
 * Tests check the framework's value rules: colour strings parsed into ARGB values, text cut to a
 * width with an ellipsis, rectangles built from two corners or resized by dragging one edge, and
 * coordinates snapped to whole device pixels. Most tests call static helpers and compare the
 * results. Only the rounding test needs the stub platform, which it starts twice: first at scale 1
 * so the shared theme is built, then again at a DPI scale of 1.25. The class belongs to the "UI"
 * collection, so xUnit runs it one test at a time with the other classes in that collection.
 */
using System;
using System.Globalization;
using PlatformStub;
using SimpleFramework;
using SimpleFramework.Media;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rules that compute values the framework's jobs rest on: colour parsing, text trimming,
    /// rectangles from two corners and whole-pixel rounding.
    /// </summary>
    [Collection("UI")]
    public class FrameworkRulesTests
    {
        [Fact]
        public void ParseColorReadsNamesAndHexFormsAndRejectsBadStrings()
        {
            Assert.Equal(SColor.FromArgb(255, 255, 0, 0), SColor.ParseColor("red"));
            // In the three-digit form each digit is doubled, so "#0F8" becomes 00, FF, 88, and
            // alpha defaults to 255.
            Assert.Equal(SColor.FromArgb(255, 0x00, 0xFF, 0x88), SColor.ParseColor("#0F8"));
            // In the eight-digit form the first pair is alpha, here 0x80.
            Assert.Equal(SColor.FromArgb(0x80, 0x12, 0x34, 0x56), SColor.ParseColor("#80123456"));
            // G is not a hex digit, so the string fails to parse.
            Assert.Throws<FormatException>(() => SColor.ParseColor("#12G"));
            // A name that is not in the colour list throws rather than falling back to a default.
            Assert.Throws<FormatException>(() => SColor.ParseColor("reddish"));
        }

        [Fact]
        public void FormattedTextTrimsToTheWidthWithAnEllipsis()
        {
            // A glyph advance of 0.5 at size 10 gives 5 per character, so the width of 30 holds
            // six characters: five letters plus the ellipsis, 6 × 5 = 30.
            var text = new SimpleFormattedText("abcdefghij", CultureInfo.InvariantCulture, new StubGlyphTypeface(0.5), 10,
                30, SimpleTextTrimming.CharacterEllipsis, 1, false);

            Assert.Equal("abcde\u2026", text.Text);
            Assert.Equal(30, text.Width);
        }

        [Fact]
        public void RectFromTwoPointsIsNormalised()
        {
            // The corners (10, 5) and (2, 8) give X = min 2, Y = min 5, width 10 − 2 = 8 and
            // height 8 − 5 = 3.
            var rect = new SRect(new SPoint(10, 5), new SPoint(2, 8));

            Assert.Equal((2d, 5d, 8d, 3d), (rect.X, rect.Y, rect.Width, rect.Height));
        }

        [Fact]
        public void DragResizePastTheOppositeEdgeFlipsAroundThatEdge()
        {
            var rect = new SRect(10, 10, 20, 20);

            // The left edge of the 10..30 span is dragged to x 40, past the right edge at 30, so
            // the new span is 30..40 (width 10) and the dragged edge becomes Right.
            Assert.Equal((new SRect(30, 10, 10, 20), RectEdge.Right), DragFunctions.RectDragResize(new SPoint(40, 15), rect, RectEdge.Left));
            // Bottom-right is dragged to (25, 0). The right side moves to 25 (width 15), and the
            // bottom passes the top at 10, so the rect spans 0..10 and the edge becomes TopRight.
            Assert.Equal((new SRect(10, 0, 15, 10), RectEdge.TopRight), DragFunctions.RectDragResize(new SPoint(25, 0), rect, RectEdge.BottomRight));
        }

        [Fact]
        public void RoundingSnapsToWholeDevicePixelsAtTheDpiScale()
        {
            // The shared theme reads the DPI once when first built: build it at scale 1 first.
            StubPlatform.Start(100, 100, "Theme");
            Assert.NotNull(Theme.Current);
            StubPlatform.Start(100, 100, "Dpi", dpiScale: 1.25);

            // At scale 1.25, 10.3 is 12.875 device pixels, which rounds to 13, and 13 / 1.25 =
            // 10.4. Floor gives 12 / 1.25 = 9.6. For the ceiling, 9.7 × 1.25 = 12.125 goes up to
            // 13, giving 10.4.
            Assert.Equal(10.4, SimpleGraphicsInterface.RoundToExactPixelsX(10.3), 9);
            Assert.Equal(9.6, SimpleGraphicsInterface.FloorToExactPixelsX(10.3), 9);
            Assert.Equal(10.4, SimpleGraphicsInterface.CeilToExactPixelsY(9.7), 9);
        }
    }
}
