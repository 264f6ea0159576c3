// Stand-in for the platform back end: a drawing context that records each call instead of rasterising it.
using System.Collections.Generic;
using SimpleFramework;
using SimpleFramework.Media;
using SimpleFramework.Media.Effects;

namespace PlatformStub
{
    /// <summary>
    /// One recorded drawing call: its kind, its bounds in the visual's own coordinates (after the
    /// context's pushed transforms), its brush and pen, and its text if any.
    /// </summary>
    public class DrawingCall
    {
        public string Kind;
        public SRect Bounds;
        public SBrush Brush;
        public SPen Pen;
        public string Text;
        public SGeometry Geometry;
    }

    /// <summary>
    /// Records the calls made on it; the SCanvas base keeps the pushed transforms.
    /// </summary>
    public class StubDrawingContext : SCanvas, IDrawingContext
    {
        public readonly List<DrawingCall> Calls = new List<DrawingCall>();

        private void Add(string kind, SRect bounds, SBrush brush, SPen pen, string text = null, SGeometry geometry = null)
        {
            SPoint a = CurrentTransform.Transform(bounds.TopLeft);
            SPoint b = CurrentTransform.Transform(bounds.BottomRight);
            Calls.Add(new DrawingCall { Kind = kind, Bounds = new SRect(a, b), Brush = brush, Pen = pen, Text = text, Geometry = geometry });
        }

        public override void DrawGeometry(SBrush brush, SPen pen, SGeometry geometry, double[] xGuidelines, double[] yGuidelines)
        {
            Add("Geometry", ((StubGeometry)geometry).Bounds, brush, pen, null, geometry);
        }

        public override void DrawLine(SPen pen, SPoint point1, SPoint point2)
        {
            Add("Line", new SRect(point1, point2), null, pen);
        }

        public override void DrawRectangle(SBrush brush, SPen pen, SRect sRect)
        {
            Add("Rectangle", sRect, brush, pen);
        }

        public override void DrawRoundedRectangle(SBrush brush, SPen pen, SRect sRect, double radiusX, double radiusY)
        {
            Add("RoundedRectangle", sRect, brush, pen);
        }

        public override void DrawText(SimpleFormattedText formattedText, SBrush foreground, SPoint sPoint)
        {
            Add("Text", new SRect(sPoint.X, sPoint.Y, formattedText.Width, formattedText.Height), foreground, null, formattedText.Text);
        }

        public override void DrawGlyphRun(SBrush brush, SGlyphTypeface glyphTypeface, int bidiLevel, bool isSideways, double renderingEmSize, ushort[] glyphIndices, SPoint baselineOrigin, double[] advanceWidths)
        {
            double width = 0;
            var chars = new char[glyphIndices.Length];
            for (int i = 0; i < glyphIndices.Length; i++)
            {
                // The recorded text is the glyph indices cast to char, which matches the
                // characters only where a font's glyph index equals the character code.
                chars[i] = (char)glyphIndices[i];
                width += advanceWidths[i];
            }
            double height = glyphTypeface.CapsHeight * renderingEmSize;
            Add("GlyphRun", new SRect(baselineOrigin.X, baselineOrigin.Y - height, width, height), brush, null, new string(chars));
        }

        public override void UpdateCanvasTransform()
        {
        }

        protected override void UpdateCanvasOpacity()
        {
        }

        protected override void AddEffect(SEffect effect)
        {
        }

        protected override void RemoveEffect(SEffect effect)
        {
        }

        /// <summary>
        /// Clips and effects pushed onto this context are dropped and do not change the recorded
        /// calls, unlike a rendering back end, which draws inside the clip and with the effect.
        /// </summary>
        protected override void AddClip(SGeometry clip)
        {
        }

        protected override void RemoveClip(SGeometry clip)
        {
        }

        public void Close()
        {
        }
    }
}
