/*
 * Abstract drawing surface that keeps a push/pop state stack over transform, opacity, effect and
 * clip, while subclasses supply the drawing primitives and apply state changes through the
 * protected abstract hooks. Each Push records a tag, so Pop undoes the newest change without the
 * caller naming its kind. Transforms compose by matrix multiplication and opacities multiply
 * together, whereas effect and clip objects go to AddEffect or AddClip and later, unchanged, to
 * RemoveEffect or RemoveClip.
 */
using System.Collections.Generic;
using SimpleFramework.Media.Effects;

namespace SimpleFramework.Media
{
    public abstract class SCanvas
    {
        /// <summary>
        /// Tag recorded by each Push so that Pop knows which value stack to unwind; a new pushable
        /// kind needs a tag here, its own value stack and a case in Pop.
        /// </summary>
        public enum StackItem
        {
            Transform,
            Clip,
            Opacity,
            Effect
        }

        /// <summary>
        /// One tag per outstanding Push, newest on top; calling Pop with this stack empty throws
        /// InvalidOperationException from Stack.Pop.
        /// </summary>
        protected Stack<StackItem> contextStackTypes = new Stack<StackItem>();

        protected Stack<Matrix> transformStack = new Stack<Matrix>();

        protected Stack<SGeometry> clipStack = new Stack<SGeometry>();

        protected Stack<SEffect> effectStack = new Stack<SEffect>();

        protected Stack<double> opacityStack = new Stack<double>();

        /// <summary>
        /// Kept private so that every change goes through the CurrentTransform setter, which
        /// notifies the subclass.
        /// </summary>
        private Matrix _currentTransform = Matrix.Identity;

        protected double currentOpacity = 1.0;

        public abstract void DrawGeometry(
            SBrush brush,
            SPen pen,
            SGeometry geometry,
            double[] xGuidelines,
            double[] yGuidelines);

        /// <summary>
        /// Convenience overload passing null for both guideline arrays; handling of those nulls is
        /// left to the subclass override.
        /// </summary>
        public void DrawGeometry(
            SBrush brush,
            SPen pen,
            SGeometry geometry)
        {
            DrawGeometry(brush, pen, geometry, null, null);
        }

        public abstract void DrawLine(SPen pen, SPoint point1, SPoint point2);

        public abstract void DrawRectangle(SBrush brush, SPen pen, SRect sRect);

        public abstract void DrawRoundedRectangle(SBrush brush, SPen pen, SRect sRect, double radiusX, double radiusY);

        public abstract void DrawText(SimpleFormattedText formattedText, SBrush foreground, SPoint sPoint);

        public abstract void DrawGlyphRun(SBrush brush, SGlyphTypeface glyphTypeface, int bidiLevel, bool isSideways, double renderingEmSize, ushort[] glyphIndices, SPoint baselineOrigin, double[] advanceWidths);

        public Matrix CurrentTransform
        {
            get => _currentTransform;
            // Every assignment, including the restore in Pop, calls UpdateCanvasTransform so the
            // subclass can apply the new matrix.
            set
            {
                _currentTransform = value;
                UpdateCanvasTransform();
            }
        }

        /// <summary>
        /// Updates the current transform of the DrawingContext.
        /// </summary>
        public abstract void UpdateCanvasTransform();

        protected abstract void UpdateCanvasOpacity();

        protected abstract void AddEffect(SEffect effect);

        protected abstract void RemoveEffect(SEffect effect);

        protected abstract void AddClip(SGeometry clip);

        protected abstract void RemoveClip(SGeometry clip);

        public void PushTransform(STransform transform)
        {
            contextStackTypes.Push(StackItem.Transform);
            transformStack.Push(CurrentTransform);
            // The old matrix is saved before composing, so Pop restores it exactly; the operand
            // order decides how nested transforms combine and must not be swapped.
            CurrentTransform = transform.Value * CurrentTransform;
        }

        public void PushOpacity(double opacity)
        {
            contextStackTypes.Push(StackItem.Opacity);
            opacityStack.Push(currentOpacity);
            // Opacity compounds: pushing 0.5 twice gives 0.25, and one Pop restores 0.5 from
            // opacityStack instead of dividing, so a pushed 0 still restores correctly.
            currentOpacity *= opacity;
            UpdateCanvasOpacity();
        }

        public void PushEffect(SEffect effect)
        {
            contextStackTypes.Push(StackItem.Effect);
            effectStack.Push(effect);
            // Pop later passes this same object to RemoveEffect.
            AddEffect(effect);
        }

        public void PushClip(SGeometry clip)
        {
            contextStackTypes.Push(StackItem.Clip);
            clipStack.Push(clip);
            AddClip(clip);
        }

        public void Pop()
        {
            // Unwinds in reverse push order; extra Pops throw, and missing Pops leave their state
            // applied.
            var stackItem = contextStackTypes.Pop();

            switch (stackItem)
            {
                case StackItem.Transform:
                    CurrentTransform = transformStack.Pop();
                    break;
                case StackItem.Clip:
                    RemoveClip(clipStack.Pop());
                    break;
                case StackItem.Effect:
                    RemoveEffect(effectStack.Pop());
                    break;
                case StackItem.Opacity:
                    currentOpacity = opacityStack.Pop();
                    UpdateCanvasOpacity();
                    break;
            }
        }
    }
}
