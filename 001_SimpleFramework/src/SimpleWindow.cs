/*
 * Implements a modal window drawn inside a MainSimpleWindow. Show registers it with the main
 * window's modal list and draws it. Close removes it, records the result, completes any task
 * handed out by ShowAwaitClose and raises Closed. The position lives in one translate transform
 * shared by the window and its WindowBorder, so moving or resizing changes only that transform and
 * the size, while both elements always draw at local origin (0,0). The mouse handlers form a small
 * state machine: a press records the point and picks move or resize from the edge under the
 * pointer, a move past the system drag distance starts the drag, and release ends it.
 */
using SimpleFramework.Input;
using SimpleFramework.Media;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace SimpleFramework
{
    /// <summary>
    /// A <see cref="SimpleWindow"/> added to a <see cref="MainSimpleWindow"/> with the
    /// <see cref="SimpleWindow.Show"/> method will block user interaction with any other windows.
    /// </summary>

    public class SimpleWindow : WindowFrameworkElement
    {
        #region Members

        /// <summary>
        /// Owner whose Container size is used by CenterOnParent and whose modal list Show adds to
        /// and Close removes from.
        /// </summary>
        protected MainSimpleWindow mainWindow;

        /// <summary>
        /// Starts at 300 by 300. The constructor centers the window using this default, so a size
        /// set later does not re-center it.
        /// </summary>
        private SSize windowSize = new SSize(300, 300);

        /// <summary>
        /// The Background will behave like the Background for a <see cref="SimpleControl"/>.
        /// </summary>
        public SBrush? Background;

        /// <summary>
        /// The color and thickness of the border around the window.
        /// </summary>
        public SPen? BorderPen;

        /// <summary>
        /// True only between StartDrag and EndDrag; while it is set, every mouse move goes straight
        /// to DoDrag.
        /// </summary>
        private bool dragging = false;
        /// <summary>
        /// Pointer position at the press, then replaced on each move step, so MoveWindow applies
        /// incremental deltas rather than totals.
        /// </summary>
        private SPoint lastMousePt;
        /// <summary>
        /// Set explicitly to None because None is the last member of DragAction, which makes
        /// MoveWindow the enum's zero value.
        /// </summary>
        protected DragAction dragAction = DragAction.None;
        /// <summary>
        /// Edge grabbed at the press; during a resize DoDrag replaces it with the edge that
        /// RectDragResize returns.
        /// </summary>
        private RectEdge windowDragEdge = RectEdge.None;

        /// <summary>
        /// A separate element given the same Translate, so it moves together with the window.
        /// </summary>
        internal WindowBorder? border;

        /// <summary>
        /// Fires when the window has closed.
        /// </summary>
        public event EventHandler<WindowClosedEventArgs>? Closed;

        /// <summary>
        /// Fires each time this <see cref="SimpleWindow"/> is shown.
        /// </summary>
        public event EventHandler? Shown;

        #endregion

        #region Inherited Members

        /// <inheritdoc cref="WindowFrameworkElement.WindowSize"/>
        public override SSize WindowSize
        {
            get
            {
                return windowSize;
            }
            set
            {
                windowSize = value;

                // The clip is inset one unit on every side and clamped at zero: 300 by 300 gives
                // (1,1,298,298), and 1 by 1 gives a 0 by 0 clip at (1,1). The setter does not
                // redraw.
                Clip = new SRect(1, 1,
                    Math.Max(0, WindowSize.Width - 2),
                    Math.Max(0, WindowSize.Height - 2));
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The result the window was closed with.
        /// </summary>
        public WindowResult CloseResult { get; set; } = WindowResult.None;

        #endregion

        #region Private Properties

        /// <summary>
        /// Set by Show and cleared by Close; guards both methods against repeated calls.
        /// </summary>
        internal bool isOpen { get; private set; }

        /// <summary>
        /// A single transform instance serves as the RenderTransform of both the window and the
        /// border, so changing its X or Y moves both.
        /// </summary>
        private STranslateTransform Translate
        {
            get; set;
        }

        /// <summary>
        /// The left coordinates of the window (includes the border).
        /// </summary>
        internal double WindowLeft
        {
            get { return Translate.X; }
            set
            {
                if (Translate.X != value)
                {
                    Translate.X = value;
                }
            }
        }

        /// <summary>
        /// The top coordinates of the window (includes the border).
        /// </summary>
        internal double WindowTop
        {
            get { return Translate.Y; }
            set
            {
                if (Translate.Y != value)
                {
                    Translate.Y = value;
                }
            }
        }

        /// <summary>
        /// These forward to the border element, where both flags default to true.
        /// </summary>
        internal bool ShowBorder
        {
            get { return border.ShowBorder; }
            set { border.ShowBorder = value; }
        }

        internal bool ShowDropShadow
        {
            get { return border.ShowDropShadow; }
            set { border.ShowDropShadow = value; }
        }

        #endregion

        #region Constructors

        public SimpleWindow(MainSimpleWindow mainWindow)
        {
            this.mainWindow= mainWindow;

            // Translate must exist before the border shares it and before CenterOnParent writes to
            // it.
            Translate = GraphicsInterface.Current.CreateTranslateTransform();
            RenderTransform = Translate;

            border = new WindowBorder(this);
            border.RenderTransform = Translate;

            Background = Theme.Current.WindowBackgroundBrush;
            BorderPen = Theme.Current.WindowBorderPen;

            // Uses the default 300 by 300 size, because the window size cannot have been set yet.
            CenterOnParent();
        }

        #endregion

        #region Public Methods

        public override SRect BoundingBox
        {
            get
            {
                double tolerance = DragFunctions.RectMouseoverEdgeTolerance;

                // The box is in local coordinates and is grown by the edge tolerance on every
                // side: it starts at (-tolerance, -tolerance) and is width plus twice the
                // tolerance wide, with the height treated the same way.
                return new SRect(-tolerance, -tolerance, WindowSize.Width + tolerance + tolerance, WindowSize.Height + tolerance + tolerance);
            }
        }

        internal override void Refresh()
        {
            // The border refreshes before the window's own content.
            border.Refresh();

            base.Refresh();
        }

        protected virtual void OnShown(object sender, EventArgs e)
        {
            Shown?.Invoke(sender, e);
        }

        protected virtual void OnClosed(object sender, WindowClosedEventArgs e)
        {
            Closed?.Invoke(sender, e);
        }

        protected override void OnMouseMove(object sender, SimpleMouseEventArgs e)
        {
            if (e.Handled)
                return;

            // Compared against a rect built from WindowLeft and WindowTop, so this position is in
            // the same space as the translate offsets.
            var mousePos = InputInterface.Current.GetMousePosition();

            if (dragging)
            {
                DoDrag(mousePos);
                e.Handled = true;
            }
            else
            {
                // mouse left pressed
                if (e.LeftButton == SimpleMouseButtonState.Pressed)
                {
                    // drag has just started
                    if ((dragAction != DragAction.None) &&
                        ((Math.Abs(mousePos.X - lastMousePt.X) > WindowInterface.Current.MinimumHorizontalDragDistance) ||
                        (Math.Abs(mousePos.Y - lastMousePt.Y) > WindowInterface.Current.MinimumVerticalDragDistance)))
                    {
                        // A drag begins only after a press has set dragAction and the pointer has
                        // moved beyond the system minimum on either axis. For example, with a
                        // minimum of 4, a 5-unit horizontal move starts it.
                        StartDrag(mousePos);
                        e.Handled = true;
                    }
                }
                // no mouse left button state, check for mouse over edges
                else
                {
                    // Hover only: the edge under the pointer selects the resize cursor, with
                    // diagonal cursors for the corners.
                    RectEdge inEdge = DragFunctions.GetRectangleResizeEdge(new SRect(WindowLeft, WindowTop, WindowSize.Width, WindowSize.Height), mousePos);

                    if ((inEdge == RectEdge.Left) || (inEdge == RectEdge.Right))
                    {
                        Cursor = SCursorType.SizeWE;
                    }
                    else if ((inEdge == RectEdge.Top) || (inEdge == RectEdge.Bottom))
                    {
                        Cursor = SCursorType.SizeNS;
                    }
                    else if ((inEdge == RectEdge.TopLeft) || (inEdge == RectEdge.BottomRight))
                    {
                        Cursor = SCursorType.SizeNWSE;
                    }
                    else if ((inEdge == RectEdge.TopRight) || (inEdge == RectEdge.BottomLeft))
                    {
                        Cursor = SCursorType.SizeNESW;
                    }
                    else
                    {
                        Cursor = SCursorType.Default;
                    }
                }

                // Every move that is not part of a drag is marked handled, including a pressed
                // move still under the threshold.
                e.Handled = true;
            }
        }

        protected override void OnMouseLeave(object sender, SimpleMouseEventArgs e)
        {
            Cursor = SCursorType.Default;
        }

        protected override void OnMouseDown(object sender, SimpleMouseButtonEventArgs e)
        {
            if (e.Handled)
                return;

            var mousePt = InputInterface.Current.GetMousePosition();

            // Anchor for both the threshold test in OnMouseMove and the first delta in MoveWindow.
            lastMousePt = mousePt;

            // Set for any button press; only a left press goes on to check for a resize edge.
            dragAction = DragAction.MoveWindow;

            // start drag
            if (e.LeftButton == SimpleMouseButtonState.Pressed)
            {
                SRect windowRect = new SRect(WindowLeft, WindowTop, WindowSize.Width, WindowSize.Height);

                windowDragEdge = DragFunctions.GetRectangleResizeEdge(windowRect, mousePt);

                if (windowDragEdge == RectEdge.None)
                {
                    // A move press does not capture the mouse yet; StartDrag captures it once the
                    // threshold is crossed.
                    dragAction = DragAction.MoveWindow;
                    return;
                }

                // start resizing
                {
                    // A resize captures the mouse at once, so the edge drag keeps receiving moves
                    // even when the pointer leaves the window.
                    CaptureMouse();
                    dragAction = DragAction.ResizeWindow;
                }
            }
        }

        protected override void OnMouseUp(object sender, SimpleMouseButtonEventArgs e)
        {
            if (e.Handled)
                return;

            if (dragging)
            {
                // Only a drag that actually started needs EndDrag; a click without movement skips
                // it.
                EndDrag();
                e.Handled = true;
            }

            // Released on every button-up, whether or not a drag ran, so capture from a resize
            // press without movement is freed too, and its drag action cannot start a drag later.
            dragAction = DragAction.None;
            ReleaseMouseCapture();
        }

        #endregion

        #region Private Methods

        private void StartDrag(SPoint pt)
        {
            CaptureMouse();
            dragging = true;

            // Applies the movement since the press straight away, so the threshold distance is not
            // lost. For a move, lastMousePt still holds the press point at this moment.
            DoDrag(pt);
        }

        private void EndDrag()
        {
            dragging = false;
            dragAction = DragAction.None;
        }

        private void DoDrag(SPoint pt)
        {
            // Reads the live button state, so a move that arrives after release changes nothing.
            if (InputInterface.Current.MouseLeftButtonState != SimpleMouseButtonState.Pressed)
                return;

            if (dragAction == DragAction.MoveWindow)
            {
                MoveWindow(pt);
            }
            else if (dragAction == DragAction.ResizeWindow)
            {
                SRect windowRect = new SRect(new SPoint(WindowLeft, WindowTop), WindowSize);
                (SRect rect, var edge) = DragFunctions.RectDragResize(pt, windowRect, windowDragEdge);

                // The returned edge is kept and used for the next resize step.
                windowDragEdge = edge;

                WindowLeft = rect.Left;
                WindowTop = rect.Top;
                // Setting WindowSize also recomputes Clip.
                WindowSize = rect.Size;

                SPoint origin = new SPoint(0, 0);
                SSize size = new SSize(WindowSize.Width, WindowSize.Height);

                Log.LogMessage("Window size == " + WindowSize.ToString());

                // Both elements redraw at local origin (0,0), because their position comes from
                // Translate.
                border.Redraw(origin, size);
                Redraw(origin, size);
            }
        }

        private void MoveWindow(SPoint pt)
        {
            // Delta from the previous point: a last point of (100,50) and pt of (110,45) shift the
            // window by (+10,-5).
            double diff_x = pt.X - lastMousePt.X;
            double diff_y = pt.Y - lastMousePt.Y;

            lastMousePt = pt;
            Translate.X += diff_x;
            Translate.Y += diff_y;
        }

        internal void CenterOnParent()
        {
            // For an 800 by 600 container and a 300 by 300 window this gives (250,150). The result
            // is negative when the window is larger than the container.
            SPoint pt = new((mainWindow.Container.Width - WindowSize.Width) / 2,
                (mainWindow.Container.Height - WindowSize.Height) / 2);

            Translate.X = pt.X;
            Translate.Y = pt.Y;
        }

        internal virtual Task<WindowResult> ShowAwaitClose()
        {
            // The completion source is created before Show, so a close during Show or Shown
            // completes the task; a second call while open returns the same task.
            if (windowCloseTaskCompletion == null || windowCloseTaskCompletion.Task.IsCompleted)
                windowCloseTaskCompletion = new TaskCompletionSource<WindowResult>();
            Show();

            return windowCloseTaskCompletion.Task;
        }

        /// <summary>
        /// Shows the <see cref="SimpleWindow"/> without blocking the main thread's flow of execution.
        /// Returns true if the window was successfully shown; returns false if the window is already open.
        /// </summary>
        /// <returns></returns>
        public virtual bool Show()
        {
            if (isOpen)
                return false;

            isOpen = true;

            // Registered with the main window before drawing; Close removes it again.
            mainWindow.AddModalWindow(this);

            SPoint origin = new SPoint(0, 0);
            SSize size = new SSize(WindowSize.Width, WindowSize.Height);
            border.Redraw(origin, size);

            Redraw(origin, size);

            // Raised only after drawing, and only when this call actually opened the window.
            OnShown(this, EventArgs.Empty);

            return true;
        }

        /// <summary>
        /// Stays null until ShowAwaitClose runs; Close uses a null check, so plain Show and Close
        /// work without it.
        /// </summary>
        TaskCompletionSource<WindowResult> windowCloseTaskCompletion;

        internal virtual void Close(WindowResult closeResult)
        {
            // A second Close, or a close on a window that was never shown, does nothing, so Closed
            // fires at most once per show.
            if (!isOpen) return;

            mainWindow.RemoveModalWindow(this);
            isOpen = false;

            // CloseResult is set before the task completes and before Closed fires, so both see
            // the final value.
            CloseResult = closeResult;

            windowCloseTaskCompletion?.TrySetResult(closeResult);

            OnClosed(this, new WindowClosedEventArgs() { WindowResult = closeResult });
        }

        internal virtual void Close()
        {
            Close(WindowResult.OK);
        }

        #endregion

        #region Private Methods

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            // The visuals are rebuilt from scratch on each draw.
            ClearDrawingVisuals();

            SDrawingVisualWrapper frameVisual = new SDrawingVisualWrapper();
            var bg = frameVisual.RenderOpen();

            // The frame is filled with Background and stroked with BorderPen at corner radius 4,
            // using the same rect the border element draws.
            DrawingFunctions.DrawRoundedRectangle(bg, Background, BorderPen,
                new SRect(0, 0, WindowSize.Width, WindowSize.Height),
                4, 4);

            bg.Close();
            AddDrawingVisual(frameVisual, 0);

            for (int i = 0; i < children.Count; i++)
            {
                var child = children[i];
                // Each child receives the container's location and the full window size.
                child.Redraw(Container.Location, WindowSize);
            }
        }

        protected override void OnKeyDown(object sender, SimpleKeyEventArgs e)
        {
            // Escape closes the window with Cancel; other keys pass through without setting
            // Handled.
            if (e.Key == SKey.Escape)
            {
                Close(WindowResult.Cancel);
            }
        }

        protected enum DragAction
        {
            MoveWindow,
            ResizeWindow,
            None,
        }

        #endregion
    }

    /// <summary>
    /// Draws the drop shadow and the thin outline for its window at the window's current size,
    /// sharing the window's Translate. Each flag skips its own layer.
    /// </summary>
    internal class WindowBorder : SimpleFrameworkElement
    {
        public bool ShowBorder { get; set; } = true;
        public bool ShowDropShadow { get; set; } = true;

        private SimpleWindow window;

        internal WindowBorder(SimpleWindow window)
        {
            this.window = window;
        }

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            ClearDrawingVisuals();

            // The shadow layer is a rounded rect filled with the theme background brush and given
            // a drop-shadow effect.
            if (ShowDropShadow)
            {
                SDrawingVisualWrapper dv = new SDrawingVisualWrapper();
                var bg = dv.RenderOpen();

                DrawingFunctions.DrawRoundedRectangle(bg, Theme.Current.BackgroundBrush, null,
                    new SRect(0, 0, window.WindowSize.Width, window.WindowSize.Height),
                    4, 4);

                bg.Close();

                dv.Effect = GraphicsInterface.Current.CreateDropShadowEffect(SColors.Black, 3, 0.2, 20);
                AddDrawingVisual(dv, 0);
            }

            if (ShowBorder)
            {
                SDrawingVisualWrapper dv = new SDrawingVisualWrapper();
                var bg = dv.RenderOpen();

                // Outline only: no fill, a thin dark pen, and the same rect and radius as the
                // window frame.
                DrawingFunctions.DrawRoundedRectangle(bg, null, Theme.Current.ThinDarkPen,
                    new SRect(0, 0, window.WindowSize.Width, window.WindowSize.Height),
                    4, 4);

                bg.Close();

                AddDrawingVisual(dv, 0);
            }

           for (int i = 0; i < children.Count; i++)
            {
                var child = children[i];
                // Unlike the window, this element passes its own draw origin and size on to its
                // children.
                child.Redraw(newOrigin, newContainerSize);
            }
        }
    }
}
