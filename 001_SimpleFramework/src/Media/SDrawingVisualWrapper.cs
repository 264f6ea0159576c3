/*
 * Wraps one platform drawing visual, made through GraphicsInterface.Current when the wrapper is
 * built, so that back end must be assigned before any wrapper is created; RenderOpen and the
 * Effect, Opacity and Transform properties pass straight to that visual.
 */
using SimpleFramework.Media.Effects;

namespace SimpleFramework.Media
{
    /// <summary>
    /// Framework handle on a platform drawing visual, created through GraphicsInterface.Current.
    /// </summary>
    public class SDrawingVisualWrapper
    {
        /// <summary>
        /// Set once in the constructor and readonly, so each wrapper keeps the same visual for its
        /// whole life.
        /// </summary>
        internal readonly SDrawingVisual drawingVisual;

        public SDrawingVisualWrapper()
        {
            drawingVisual = GraphicsInterface.Current.CreateDrawingVisual();
        }

        public IDrawingContext RenderOpen()
        {
            return drawingVisual.RenderOpen();
        }

        public SEffect Effect
        {
            get { return drawingVisual.Effect; }
            set { drawingVisual.Effect = value; }
        }

        public double Opacity
        {
            get { return drawingVisual.Opacity; }
            set { drawingVisual.Opacity = value; }
        }

        public STransform Transform
        {
            get { return drawingVisual.Transform; }
            set { drawingVisual.Transform = value; }
        }
    }
}
