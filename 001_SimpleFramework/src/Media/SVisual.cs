using SimpleFramework.Media.Effects;

namespace SimpleFramework.Media
{
    /// <summary>
    /// A platform visual: a node of the retained visual tree.
    /// </summary>
    public abstract class SVisual
    {
        public abstract SVector VisualOffset { get; set; }

        public abstract STransform VisualTransform { get; set; }

        public abstract SGeometry VisualClip { get; set; }

        public abstract bool SnapOriginToPixels { set; }

        public abstract void AddVisualChild(SVisual visual, int zIndex);

        public abstract void RemoveVisualChild(SVisual visual, int zIndex);

        /// <summary>
        /// Removes the drawing visuals of this container, keeping its child containers.
        /// </summary>
        public abstract void RemoveDrawingVisuals();
    }

    /// <summary>
    /// A platform container visual that knows the element it belongs to, so that a visual can be
    /// mapped back to its element.
    /// </summary>
    public abstract class SContainerVisual : SVisual
    {
        public SimpleFrameworkElement FrameworkElement { get; set; }
    }

    /// <summary>
    /// A platform visual holding recorded drawing calls.
    /// </summary>
    public abstract class SDrawingVisual : SVisual
    {
        public abstract SEffect Effect { get; set; }

        public abstract double Opacity { get; set; }

        public abstract STransform Transform { get; set; }

        public abstract IDrawingContext RenderOpen();
    }
}
