// Stand-in for the platform back end: an in-memory visual tree that the paint walks. It draws nothing on a screen.
using System.Collections.Generic;
using SimpleFramework;
using SimpleFramework.Media;
using SimpleFramework.Media.Effects;

namespace PlatformStub
{
    /// <summary>
    /// A container visual: child visuals kept by z-index layer, with offset, transform and clip.
    /// </summary>
    public class StubContainerVisual : SContainerVisual
    {
        public readonly List<SVisual>[] Layers;

        public StubContainerVisual(int zIndexCount)
        {
            Layers = new List<SVisual>[zIndexCount];
            for (int i = 0; i < zIndexCount; i++)
                Layers[i] = new List<SVisual>();
        }

        public override SVector VisualOffset { get; set; }

        public override STransform VisualTransform { get; set; }

        public override SGeometry VisualClip { get; set; }

        public bool SnapsOriginToPixels { get; private set; }

        public override bool SnapOriginToPixels { set { SnapsOriginToPixels = value; } }

        /// <summary>
        /// Within a layer, an element's own drawings go beneath its child elements, which it
        /// lays out after drawing itself.
        /// </summary>
        public override void AddVisualChild(SVisual visual, int zIndex)
        {
            var layer = Layers[zIndex];
            int firstContainer = layer.FindIndex(v => v is StubContainerVisual);
            if (visual is StubDrawingVisual && firstContainer >= 0)
                layer.Insert(firstContainer, visual);
            else
                layer.Add(visual);
        }

        public override void RemoveVisualChild(SVisual visual, int zIndex)
        {
            Layers[zIndex].Remove(visual);
        }

        public override void RemoveDrawingVisuals()
        {
            foreach (var layer in Layers)
                layer.RemoveAll(v => v is StubDrawingVisual);
        }
    }

    /// <summary>
    /// A drawing visual: the calls recorded by its last RenderOpen, with opacity, transform and effect.
    /// </summary>
    public class StubDrawingVisual : SDrawingVisual
    {
        public List<DrawingCall> Calls { get; private set; } = new List<DrawingCall>();

        public override SVector VisualOffset { get; set; }

        public override STransform VisualTransform { get; set; }

        public override SGeometry VisualClip { get; set; }

        public override bool SnapOriginToPixels { set { } }

        public override SEffect Effect { get; set; }

        public override double Opacity { get; set; } = 1.0;

        public override STransform Transform { get; set; }

        public override void AddVisualChild(SVisual visual, int zIndex)
        {
            throw new System.InvalidOperationException("A drawing visual has no children");
        }

        public override void RemoveVisualChild(SVisual visual, int zIndex)
        {
            throw new System.InvalidOperationException("A drawing visual has no children");
        }

        public override void RemoveDrawingVisuals()
        {
        }

        public override IDrawingContext RenderOpen()
        {
            var context = new StubDrawingContext();
            Calls = context.Calls;
            return context;
        }
    }

    /// <summary>
    /// A drop shadow effect; it only keeps its settings.
    /// </summary>
    public class StubDropShadowEffect : SEffect
    {
        public SColor Color;
        public double ShadowDepth;
        public double Opacity;
        public double BlurRadius;
    }

    /// <summary>
    /// Fixed, plain font metrics: every character has the same advance width.
    /// </summary>
    public class StubGlyphTypeface : SGlyphTypeface
    {
        private readonly double advanceWidth;

        public StubGlyphTypeface(double advanceWidth)
        {
            this.advanceWidth = advanceWidth;
        }

        public override double CapsHeight => 0.7;

        public override double Height => 1.15;

        public override (ushort GlyphIndex, double Width) GetAdvanceWidth(char character)
        {
            return (character, advanceWidth);
        }
    }
}
