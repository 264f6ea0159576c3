/*
 * Base node of the element tree. Each element owns a container visual, a list of children and a
 * parent link, and it keeps the logical tree (load and unload, keyboard focus) and the visual tree
 * (child visuals inside ContainerVisual) in step as children are added and removed. Layout flows
 * down through Redraw, which stores the new rectangle, sets the visual offset relative to the
 * parent and calls the subclass's OnDraw. Input arrives through the Raise methods, which run event
 * handlers before the overridable handler. Helper methods convert points between canvas and
 * element coordinates using render transforms and visual offsets.
 */
using System;
using System.Collections.Generic;
using SimpleFramework.Input;
using SimpleFramework.Media;

namespace SimpleFramework
{
    //This class implements a Composite Design Pattern to maintain a hierachy of elements
    public abstract class SimpleFrameworkElement
    {
        /// <summary>
        /// This visual holds the visuals of the children and of the drawings, in layers counted by
        /// zIndexCount.
        /// </summary>
        public readonly SVisual ContainerVisual;
        /// <summary>
        /// This is the number of layers in ContainerVisual. With DEBUG set, the top layer,
        /// zIndexCount - 1, is kept for the highlight.
        /// </summary>
        private int zIndexCount;
        private SCursorType cursor = SCursorType.Default;
        internal List<SimpleFrameworkElement> children { get; set; } = new List<SimpleFrameworkElement>();
        private bool DEBUG = true;
        private SimpleFrameworkElement parent;
        /// <summary>
        /// This is the element's rectangle in its parent's coordinate space, as last passed to
        /// Redraw, and it starts empty.
        /// </summary>
        private SRect container = new SRect(0, 0, 0, 0);
        /// <summary>
        /// This holds the bounding box highlight, if one is shown, and there is at most one at a
        /// time.
        /// </summary>
        private SDrawingVisualWrapper highlightLayer;

        //Framework element range is represented as a rectangle
        public virtual SRect BoundingBox => new SRect(0, 0, Container.Width, Container.Height);
        internal SRect Container => container;
        internal SimpleFrameworkElement() : this(1) { }

        internal SimpleFrameworkElement(int zIndexCount)
        {
            if (DEBUG)
                zIndexCount++;// add an extra layer for highlights
            this.zIndexCount = zIndexCount;
            ContainerVisual = GraphicsInterface.Current.CreateContainerVisual(zIndexCount);
            // The back link lets a container visual find its element. It is set only when the
            // graphics layer returns an SContainerVisual.
            if (ContainerVisual is SContainerVisual)
                (ContainerVisual as SContainerVisual).FrameworkElement = this;
        }

        public void Invalidate()
        {
            // Elements outside the logical tree ask for no render.
            if (IsConnectedToLogicalTree)
                SimpleGraphicsManager.Current.ScheduleForRendering(this);
        }

        internal void RenderingPropertyChanged()
        {
            Invalidate();
        }

        internal void RenderingPropertyChangedHandler(object sender, EventArgs e)
        {
            Invalidate();
        }

        internal void Redraw(SPoint newOrigin, SSize newContainerSize)
        {
            SPoint oldOrigin = Container.Location;
            SSize oldContainerSize = Container.Size;
            // The parent's Container has to be updated before this runs, or VisualOffset is taken
            // from its old location. This is why parents redraw before their children.
            container = new SRect(newOrigin, newContainerSize);
            // The offset is this location minus the parent's location. For example, parent (10,20)
            // and child (15,30) give (5,10). A root element gets (0,0).
            VisualOffset = (parent == null) ? new SVector(0, 0) : new SVector(Container.Location.X - parent.Container.Location.X, Container.Location.Y - parent.Container.Location.Y);
            OnDraw(oldOrigin, oldContainerSize, newOrigin, newContainerSize);
        }

        internal virtual void Refresh()
        {
            // This redraws in place, so OnDraw receives matching old and new rectangles.
            Redraw(Container.Location, Container.Size);
        }

        internal void AddBoundingBoxHighlightLayer()
        {
            // Any earlier highlight is removed first, so repeated calls never stack layers.
            RemoveBoundingBoxHighlightLayer();
            highlightLayer = new SDrawingVisualWrapper();
            IDrawingContext ctx = highlightLayer.RenderOpen();
            DrawingFunctions.DrawRectangle(ctx, Theme.Current.DebugHighlightBrush, null, BoundingBox);
            ctx.Close();
            // The top layer draws the highlight over everything else in this element.
            AddDrawingVisual(highlightLayer, zIndexCount - 1);
        }

        internal void RemoveBoundingBoxHighlightLayer()
        {
            if (highlightLayer != null)
            {
                RemoveDrawingVisual(highlightLayer, zIndexCount - 1);
                highlightLayer = null;
            }
        }

        protected abstract void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize);

        public event EventHandler<SimpleMouseWheelEventArgs> MouseWheel;
        public event EventHandler<SimpleMouseButtonEventArgs> MouseDown;
        public event EventHandler<SimpleMouseButtonEventArgs> MouseUp;
        public event EventHandler<SimpleMouseEventArgs> MouseMove;
        public event EventHandler<SimpleMouseEventArgs> MouseEnter;
        public event EventHandler<SimpleMouseEventArgs> MouseLeave;
        public event EventHandler<SimpleKeyEventArgs> KeyDown;
        public event EventHandler<SimpleKeyEventArgs> KeyUp;
        public event EventHandler<SimpleTextCompositionEventArgs> TextInput;
        public event EventHandler<SimpleDragEventArgs> Drop;
        public event EventHandler<SimpleKeyboardFocusChangedEventArgs> LostKeyboardFocus;
        public event EventHandler<SimpleKeyboardFocusChangedEventArgs> GotKeyboardFocus;

        protected virtual void OnMouseLeave(object sender, SimpleMouseEventArgs e) { }

        protected virtual void OnMouseEnter(object sender, SimpleMouseEventArgs e) { }

        protected virtual void OnMouseMove(object sender, SimpleMouseEventArgs e) { }

        protected virtual void OnMouseDown(object sender, SimpleMouseButtonEventArgs e) { }

        protected virtual void OnMouseUp(object sender, SimpleMouseButtonEventArgs e) { }

        protected virtual void OnMouseWheel(object sender, SimpleMouseWheelEventArgs e) { }

        protected virtual void OnKeyDown(object sender, SimpleKeyEventArgs e) { }

        protected virtual void OnKeyUp(object sender, SimpleKeyEventArgs e) { }

        protected virtual void OnTextInput(object sender, SimpleTextCompositionEventArgs e) { }

        protected virtual void OnDrop(object sender, SimpleDragEventArgs e) { }

        protected virtual void OnLostKeyboardFocus(object sender, SimpleKeyboardFocusChangedEventArgs e) { }

        protected virtual void OnLoaded(object sender, EventArgs e) { }

        protected virtual void OnUnloaded(object sender, EventArgs e)
        {
            // Removing an element from the tree takes keyboard focus away from it, if it held the
            // focus.
            if (SimpleInputManager.Current.KeyboardFocusElement == this)
                SimpleInputManager.Current.KeyboardFocusElement = null;
        }

        internal void RaiseMouseLeaveEvent(SimpleMouseEventArgs e)
        {
            // Every Raise method below follows this order: event handlers first, then the virtual
            // handler, which is skipped once a handler sets Handled.
            MouseLeave?.Invoke(this, e);
            if (e.Handled) return;
            OnMouseLeave(this, e);
        }

        internal void RaiseMouseEnterEvent(SimpleMouseEventArgs e)
        {
            MouseEnter?.Invoke(this, e);
            if (e.Handled) return;
            OnMouseEnter(this, e);
        }

        internal void RaiseMouseMoveEvent(SimpleMouseEventArgs e)
        {
            MouseMove?.Invoke(this, e);
            if (e.Handled) return;
            OnMouseMove(this, e);
        }

        internal void RaiseMouseDownEvent(SimpleMouseButtonEventArgs e)
        {
            MouseDown?.Invoke(this, e);
            if (e.Handled) return;
            OnMouseDown(this, e);
        }

        internal void RaiseMouseUpEvent(SimpleMouseButtonEventArgs e)
        {
            MouseUp?.Invoke(this, e);
            if (e.Handled) return;
            OnMouseUp(this, e);
        }

        internal void RaiseMouseWheelEvent(SimpleMouseWheelEventArgs e)
        {
            MouseWheel?.Invoke(this, e);
            if (e.Handled) return;
            OnMouseWheel(this, e);
        }

        internal void RaiseKeyDownEvent(SimpleKeyEventArgs e)
        {
            KeyDown?.Invoke(this, e);
            if (e.Handled) return;
            OnKeyDown(this, e);
        }

        internal void RaiseKeyUpEvent(SimpleKeyEventArgs e)
        {
            KeyUp?.Invoke(this, e);
            if (e.Handled) return;
            OnKeyUp(this, e);
        }

        internal void RaiseTextInputEvent(SimpleTextCompositionEventArgs e)
        {
            TextInput?.Invoke(this, e);
            if (e.Handled) return;
            OnTextInput(this, e);
        }

        internal void RaiseDropEvent(SimpleDragEventArgs e)
        {
            Drop?.Invoke(this, e);
            if (e.Handled) return;
            OnDrop(this, e);
        }

        internal void RaiseLostKeyboardFocusEvent(SimpleKeyboardFocusChangedEventArgs e)
        {
            LostKeyboardFocus?.Invoke(this, e);
            if (e.Handled) return;
            OnLostKeyboardFocus(this, e);
        }

        internal void RaiseGotKeyboardFocusEvent(SimpleKeyboardFocusChangedEventArgs e)
        {
            // Got focus has no overridable step, so only event handlers see it.
            GotKeyboardFocus?.Invoke(this, e);
        }

        internal int ChildCount { get { return children.Count; } }
        internal SimpleFrameworkElement Parent { get { return parent; } set { parent = value; } }
        public bool IsConnectedToLogicalTree { get; protected set; }

        public void AddChild(SimpleFrameworkElement child)
        {
            if (child != null)
            {
                // Null is ignored. A duplicate is logged and not added, so a child appears at most
                // once.
                if (children.Contains(child))
                {
                    Log.LogWarning("Warning: Child already added.");
                    return;
                }
                children.Add(child);
                child.Parent = this;
                // Loading only cascades when this element is itself in the logical tree. Otherwise
                // the child loads later, together with this element.
                if (IsConnectedToLogicalTree)
                    child.ConnectToLogicalTree();
                // Child containers always go into layer 0, whatever their order.
                ConnectToVisualTree(child.ContainerVisual, 0);
            }
        }

        internal void RemoveChild(SimpleFrameworkElement child)
        {
            if (child != null)
            {
                if (!children.Contains(child))
                {
                    Log.LogWarning("Warning: Child not present.");
                    return;
                }
                children.Remove(child);
                child.Parent = null;
                if (IsConnectedToLogicalTree)
                    child.DisconnectFromLogicalTree();
                // This mirrors AddChild: the child is unloaded only if this element was loaded,
                // and its visual leaves layer 0.
                DisconnectFromVisualTree(child.ContainerVisual, 0);
            }
        }

        internal void ClearChildren()
        {
            while (ChildCount > 0)
            {
                // Children are removed from the end, so no index shifts while the list empties.
                RemoveChild(children[ChildCount - 1]);
            }
        }

        private void ConnectToLogicalTree()
        {
            if (!IsConnectedToLogicalTree)
            {
                // The flag is set before the children are visited, and OnLoaded runs only after
                // all descendants have loaded.
                IsConnectedToLogicalTree = true;
                foreach (var child in children)
                    child.ConnectToLogicalTree();
                OnLoaded(this, new EventArgs());
            }
            else
                Log.LogWarning("Attempting to re-add element to LogicalTree");
        }

        private void DisconnectFromLogicalTree()
        {
            if (IsConnectedToLogicalTree)
            {
                // Children are unloaded before this element, so OnUnloaded runs bottom-up, and
                // each one can clear focus it held.
                IsConnectedToLogicalTree = false;
                foreach (var child in children)
                    child.DisconnectFromLogicalTree();
                OnUnloaded(this, new EventArgs());
            }
            else
                Log.LogWarning("Attempting to remove non-existant LogicalTree item");
        }

        internal void AddDrawingVisual(SDrawingVisualWrapper visual, int zIndex = 0)
        {
            ConnectToVisualTree(visual.drawingVisual, zIndex);
        }

        internal void RemoveDrawingVisual(SDrawingVisualWrapper visual, int zIndex = 0)
        {
            DisconnectFromVisualTree(visual.drawingVisual, zIndex);
        }

        protected void ConnectToVisualTree(SVisual visual, int zIndex = 0)
        {
            ContainerVisual.AddVisualChild(visual, zIndex);
        }

        protected void DisconnectFromVisualTree(SVisual visual, int zIndex = 0)
        {
            ContainerVisual.RemoveVisualChild(visual, zIndex);
        }

        internal void ClearDrawingVisuals()
        {
            ContainerVisual.RemoveDrawingVisuals();
        }

        internal bool CaptureMouse()
        {
            return SimpleInputManager.Current.CaptureMouse(this);
        }

        internal void ReleaseMouseCapture()
        {
            SimpleInputManager.Current.ReleaseMouseCapture();
        }

        internal void SetKeyboardFocus()
        {
            SimpleInputManager.Current.KeyboardFocusElement = this;
        }

        internal bool IsKeyboardFocussed()
        {
            return SimpleInputManager.Current.KeyboardFocusElement == this;
        }

        public SCursorType Cursor
        {
            get { return cursor; }
            set
            {
                if (cursor != value)
                {
                    cursor = value;
                    SimpleInputManager.Current.RefreshCursor();
                }
            }
        }

        internal SPoint GetRelativeMousePosition()
        {
            SPoint canvasMousePos = InputInterface.Current.GetMousePosition();
            return ConvertCanvasToElementPosition(new SPoint(canvasMousePos.X, canvasMousePos.Y));
        }

        internal SPoint ConvertCanvasToElementPosition(SPoint canvasMousePos)
        {
            // The element's location is taken through every render transform from the root down
            // before it is subtracted, so the result is a canvas point in this element's
            // coordinates.
            SPoint pointElementLocation = ApplyRenderTransforms(Container.Location);

            return new SPoint(
                canvasMousePos.X - pointElementLocation.X,
                canvasMousePos.Y - pointElementLocation.Y
            );
        }

        //only the point is transformed, other members are ignored
        internal SPoint ApplyRenderTransforms(SPoint point)
        {
            SimpleFrameworkElement element = this;
            var transformList = new List<STransform>();
            // Transforms are collected from this element up to the root. The loop below applies
            // them in reverse, so the root's transform acts first.
            do
            {
                if (element.RenderTransform != null)
                    transformList.Add(element.RenderTransform);
                element = element.Parent;
            } while (element != null);
            for (int i = transformList.Count - 1; i >= 0; i--)
            {
                point = transformList[i].Transform(point);
            }
            return point;
        }

        internal SPoint ConvertOffsetToCanvasPosition(SPoint offset)
        {
            // This is the inverse of ConvertCanvasToElementPosition: the offset is added to the
            // transformed location.
            SPoint pointElementLocation = ApplyRenderTransforms(Container.Location);

            return new SPoint(
                offset.X + pointElementLocation.X,
                offset.Y + pointElementLocation.Y
            );
        }

        //ancestor is assumed to be a parent of the callee object
        internal SPoint ConvertPositionRelativeToAncestor(SPoint point, SimpleFrameworkElement ancestor)
        {
            SimpleFrameworkElement current = this;
            // VisualOffsets are summed on the way up, which ignores render transforms. For
            // example, child offset (5,10) and parent offset (20,0) move (1,1) to (26,11) relative
            // to the grandparent.
            while (current != null && current != ancestor)
            {
                point = new SPoint(
                    point.X + current.VisualOffset.X,
                    point.Y + current.VisualOffset.Y
                );
                current = current.Parent;
            }
            if (current == null)
            {
                // When the ancestor is not on the parent chain, the warning is written and the
                // point comes back summed up to the root.
                Console.WriteLine("Warning: ancestor not found at ConvertPositionRelativeToAncestor");
            }
            return point;
        }

        public STransform RenderTransform
        {
            get { return VisualTransform; }
            // Setting a transform does not call Invalidate. Only the Clip setter does.
            set { if (VisualTransform != value) VisualTransform = value; }
        }
        public SRect Clip
        {
            set
            {
                // The rectangle's values are copied into a new rectangle geometry. The clip is
                // write-only, with no getter.
                VisualClip = GraphicsInterface.Current.CreateRectGeometry(new SRect(value.X, value.Y, value.Width, value.Height));
                Invalidate();
            }
        }

        /// <summary>
        /// The three properties below store nothing on the element and read and write
        /// ContainerVisual directly.
        /// </summary>
        SVector VisualOffset
        {
            get { return ContainerVisual.VisualOffset; }
            set { ContainerVisual.VisualOffset = value; }
        }

        STransform VisualTransform
        {
            get { return ContainerVisual.VisualTransform; }
            set { ContainerVisual.VisualTransform = value; }
        }

        SGeometry VisualClip
        {
            get { return ContainerVisual.VisualClip; }
            set { ContainerVisual.VisualClip = value; }
        }
    }
}
