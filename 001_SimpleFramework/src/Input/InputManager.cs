/*
 * Routes platform input to the element tree and tracks the input state that this routing depends
 * on. SimpleInputManager is a lazily created single instance, and AttachInterfaceEvents subscribes
 * it to an input interface. From then on, mouse events are hit-tested from the input root window
 * and bubble up the parent chain, while key and text events start at the keyboard-focus element
 * and bubble the same way; each route stops at the root, and key, text and drop routes also stop
 * once Handled is set. The manager also keeps the keys held down, the elements under the pointer,
 * the mouse-capture target and the focus element, and requests a render after each processed
 * event. Static helpers apply editing keys and clipboard commands to a focused IEditableElement.
 */
using System.Collections.Generic;
using SimpleFramework.Media;
namespace SimpleFramework.Input
{
    public class SimpleInputManager
    {
        /// <summary>
        /// When true, UpdateMouseEnterLeave also moves a bounding-box highlight layer onto the
        /// element under the pointer.
        /// </summary>
        private bool DEBUG_HIGHLIGHT_MOUSEOVER_ELEMENT = false;

        /// <summary>
        /// Filled by ProcessKeyboardInput and read by IsKeyDown; being a set, repeated KeyDown
        /// events for a held key leave a single entry.
        /// </summary>
        private HashSet<SKey> KeysDown = new HashSet<SKey>();
        /// <summary>
        /// While non-null, ProcessMouseInput sends every mouse event to this element alone and
        /// skips hit testing.
        /// </summary>
        internal SimpleFrameworkElement CapturedElement { get; private set; }
        private SimpleFrameworkElement keyboardFocusElement;

        internal SimpleFrameworkElement KeyboardFocusElement
        {
            get
            {
                return keyboardFocusElement;
            }
            set
            {
                // Assigning the current value again does nothing. On a change, the field is
                // updated first, so handlers already see the new focus; then the old element gets
                // its lost-focus event, the new one its got-focus event, and finally
                // KeyboardFocusChanged fires, each with its own args object.
                if (keyboardFocusElement != value)
                {
                    SimpleFrameworkElement oldVal = keyboardFocusElement;

                    keyboardFocusElement = value;

                    if (oldVal != null)
                    {
                        oldVal.RaiseLostKeyboardFocusEvent(new SimpleKeyboardFocusChangedEventArgs()
                        {
                            OldFocus = oldVal,
                            NewFocus = value,
                        });
                    }

                    if (value != null)
                    {
                        value.RaiseGotKeyboardFocusEvent(new SimpleKeyboardFocusChangedEventArgs()
                        {
                            OldFocus = oldVal,
                            NewFocus = value,
                        });
                    }

                    RaiseKeyboardFocusChanged(new SimpleKeyboardFocusChangedEventArgs()
                    {
                        OldFocus = oldVal,
                        NewFocus = value,
                    });
                }
            }
        }

        public event System.EventHandler<SimpleKeyboardFocusChangedEventArgs>? KeyboardFocusChanged;

        internal void RaiseKeyboardFocusChanged(SimpleKeyboardFocusChangedEventArgs e)
        {
            KeyboardFocusChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The deepest element found by the last hit test, or null after the pointer leaves the
        /// window; RefreshCursor starts its walk here.
        /// </summary>
        internal SimpleFrameworkElement MouseoverElement { get; set; }

        private static SimpleInputManager? current;

        /// <summary>
        /// Created on first access and reused afterwards; since the constructor is private, this
        /// property is the only way to get an instance.
        /// </summary>
        internal static SimpleInputManager Current
        {
            get
            {
                if (current == null)
                {
                    current = new SimpleInputManager();
                }
                return current;
            }
        }

        /// <summary>
        /// The elements under the pointer after the last move: the hit element and its ancestors up
        /// to the root. The next move's set is compared with this one to decide enter and leave
        /// events.
        /// </summary>
        private HashSet<SimpleFrameworkElement> mouseOvers = new HashSet<SimpleFrameworkElement>();

        private SimpleInputManager() { }

        internal void ProcessMouseInput(SimpleMouseEventArgs args, MouseInput mouseInput)
        {
            // With capture, the event reaches only the captured element, with no bubbling, no
            // enter/leave update and no cursor refresh; a detached captured element only causes a
            // warning and still receives the event.
            if (CapturedElement != null)
            {
                if (!CapturedElement.IsConnectedToLogicalTree)
                {
                    System.Console.WriteLine("Warning: !CapturedElement.InCanvas");
                }

                RaiseMouseEvent(CapturedElement, mouseInput, args);

                SimpleGraphicsManager.Current.Render();

                return;
            }

            SPoint pt = InputInterface.Current.GetMousePosition();

            SimpleFrameworkElement root = MainSimpleWindow.Current.GetInputRootWindow();

            // Hit testing starts from a fresh transform group from the graphics interface, so
            // positions are recomputed for every event.
            MouseoverElement = HitTest(root, pt, SimpleFramework.Media.GraphicsInterface.Current.CreateTransformGroup());

            // This check runs before routing, so a click outside any SubMenu closes the context
            // menu before handlers on the clicked element see the MouseDown.
            if (mouseInput == MouseInput.MouseDown && Controls.SimpleContextMenu.IsOpen)
            {
                CheckCloseContextMenu(root);
            }

            HashSet<SimpleFrameworkElement> newMouseOvers = new HashSet<SimpleFrameworkElement>();
            // Bubbles from the hit element toward the root. Once a handler sets Handled, later
            // elements get no event, but the loop keeps going so that every ancestor is still
            // collected into newMouseOvers. It stops at the root even if the root has a parent.
            for (SimpleFrameworkElement? element = MouseoverElement; element != null; element = element.Parent)
            {
                if (!args.Handled)
                {
                    RaiseMouseEvent(element, mouseInput, args);
                }

                newMouseOvers.Add(element);

                if (element == root)
                {
                    break;
                }
            }

            if (mouseInput == MouseInput.MouseMove)
            {
                // Enter and leave events get fresh args with only the button states copied, so
                // their Handled flag is separate from the routed move event. Only moves update the
                // hovered set; clicks and wheel events leave it unchanged.
                UpdateMouseEnterLeave(newMouseOvers, new SimpleMouseEventArgs()
                {
                    LeftButton = args.LeftButton,
                    RightButton = args.RightButton
                });
            }

            SimpleGraphicsManager.Current.Render();

            this.RefreshCursor();
        }

        /// <summary>
        /// Walks from the hit element up to the root; if no SubMenu lies on that path, including
        /// when nothing was hit, the context menu is closed.
        /// </summary>
        private void CheckCloseContextMenu(SimpleFrameworkElement root)
        {
            SimpleFrameworkElement? current = MouseoverElement;

            bool subMenuFound = false;

            while (current != null)
            {
                if (current is SimpleFramework.Controls.SubMenu)
                {
                    subMenuFound = true;
                    break;
                }

                if (current == root)
                {
                    break;
                }

                current = current.Parent;
            }

            if (!subMenuFound)
            {
                SimpleFramework.Controls.SimpleContextMenu.Close();
            }
        }

        /// <summary>
        /// The first element, walking from MouseoverElement up to the input root, whose Cursor is
        /// not Default decides the window cursor, so a parent's cursor applies when the hit child
        /// has Default. With no hovered element, or no such cursor on the path, the cursor is set
        /// to Default.
        /// </summary>
        internal void RefreshCursor()
        {
            if (MouseoverElement != null)
            {
                SimpleFrameworkElement inputRootSimpleWindow = MainSimpleWindow.Current.GetInputRootWindow();
                SimpleFrameworkElement element = MouseoverElement;

                do
                {
                    if (element.Cursor != SCursorType.Default)
                    {
                        WindowInterface.Current.Cursor = element.Cursor;
                        return;
                    }

                    if (element == inputRootSimpleWindow)
                    {
                        break;
                    }

                    element = element.Parent;
                } while (element != null);
            }

            WindowInterface.Current.Cursor = SCursorType.Default;
        }

        /// <summary>
        /// Returns the deepest element containing pt, or null. Each element's RenderTransform is
        /// added to the accumulated group, and the element's container location is transformed by
        /// it; only the bounding box's position is offset, while its width and height are used
        /// unchanged. Children are tested last to first, so a later child wins where siblings
        /// overlap. Each child gets a clone of the group so one sibling's transform does not reach
        /// the next. If pt lies outside an element, its children are not tested even if they extend
        /// beyond it.
        /// </summary>
        private SimpleFrameworkElement? HitTest(SimpleFrameworkElement element, SPoint pt, SimpleFramework.Media.STransformGroup transformGroup)
        {
            // A detached element counts as a miss, so neither it nor its children can be hit.
            if (!element.IsConnectedToLogicalTree)
            {
                System.Console.WriteLine("Warning: !element.IsInLogicalTree @ HitTest");
                return null;
            }

            if (element.RenderTransform != null)
            {
                transformGroup.AddChild(element.RenderTransform);
            }

            SPoint topLeft = new SPoint(element.Container.Location.X, element.Container.Location.Y);
            var transformedTopLeft = transformGroup.Transform(topLeft);

            var r = new SRect(
                element.BoundingBox.X + transformedTopLeft.X,
                element.BoundingBox.Y + transformedTopLeft.Y,
                element.BoundingBox.Width,
                element.BoundingBox.Height);

            if (r.Contains(pt))
            {
                for (int i = element.children.Count - 1; i >= 0; i--)
                {
                    SimpleFrameworkElement? hitTest = HitTest(element.children[i], pt, transformGroup.Clone());
                    if (hitTest != null)
                    {
                        return hitTest;
                    }
                }
                return element;
            }
            else
            {
                return null;
            }
        }

        private void UpdateMouseEnterLeave(HashSet<SimpleFrameworkElement> newMouseOvers, SimpleMouseEventArgs args)
        {
            if (DEBUG_HIGHLIGHT_MOUSEOVER_ELEMENT)
            {
                foreach (SimpleFrameworkElement element in this.mouseOvers)
                {
                    element.RemoveBoundingBoxHighlightLayer();
                }

                if (MouseoverElement != null)
                {
                    MouseoverElement.AddBoundingBoxHighlightLayer();
                }
            }

            // 1. Process this.mouseOvers before updating it
            foreach (SimpleFrameworkElement element in this.mouseOvers)
            {
                // Elements present in both sets get neither a leave nor an enter event.
                if (!newMouseOvers.Contains(element))
                {
                    element.RaiseMouseLeaveEvent(args);
                }
            }

            // 2. Process newMouseOvers before updating it
            foreach (SimpleFrameworkElement element in newMouseOvers)
            {
                if (!this.mouseOvers.Contains(element))
                {
                    element.RaiseMouseEnterEvent(args);
                }
            }

            // The new set replaces the old one only after both passes, because each pass compares
            // against the other set. On the window-leave path an empty set is passed in, so every
            // tracked element gets a leave event and none gets an enter event.
            this.mouseOvers = newMouseOvers;
        }

        /// <summary>
        /// Down, Up and Scroll cast args to the matching subclass, so passing a plain
        /// SimpleMouseEventArgs for them would throw InvalidCastException; the handlers wired in
        /// AttachInterfaceEvents pass the matching types. Any other input value only writes a
        /// warning.
        /// </summary>
        private void RaiseMouseEvent(SimpleFrameworkElement element, MouseInput mouseInput, SimpleMouseEventArgs args)
        {
            if (mouseInput == MouseInput.MouseMove)
            {
                element.RaiseMouseMoveEvent(args);
            }
            else if (mouseInput == MouseInput.MouseDown)
            {
                element.RaiseMouseDownEvent((SimpleMouseButtonEventArgs)args);
            }
            else if (mouseInput == MouseInput.MouseUp)
            {
                element.RaiseMouseUpEvent((SimpleMouseButtonEventArgs)args);
            }
            else if (mouseInput == MouseInput.MouseScroll)
            {
                element.RaiseMouseWheelEvent((SimpleMouseWheelEventArgs)args);
            }
            else
            {
                System.Console.WriteLine("Warning: Unhandled mouse input.");
            }
        }

        /// <summary>
        /// Any value other than KeyDown or KeyUp only writes a warning.
        /// </summary>
        private void RaiseKeyboardEvent(SimpleFrameworkElement element, KeyboardInput keyboardInput, SimpleKeyEventArgs args)
        {
            if (keyboardInput == KeyboardInput.KeyDown)
            {
                element.RaiseKeyDownEvent(args);
            }
            else if (keyboardInput == KeyboardInput.KeyUp)
            {
                element.RaiseKeyUpEvent(args);
            }
            else
            {
                System.Console.WriteLine("Warning: Unhandled keyboard input.");
            }
        }

        /// <summary>
        /// Does nothing when no element holds capture; otherwise it clears the target before
        /// releasing the platform capture.
        /// </summary>
        public void ReleaseMouseCapture()
        {
            if (CapturedElement == null)
            {
                return;
            }

            CapturedElement = null;
            SimpleFramework.Media.GraphicsInterface.Current.ReleaseMouseCapture();
        }

        /// <summary>
        /// Replaces any existing capture target without calling ReleaseMouseCapture, and always
        /// returns true.
        /// </summary>
        public bool CaptureMouse(SimpleFrameworkElement element)
        {
            this.CapturedElement = element;
            SimpleFramework.Media.GraphicsInterface.Current.CaptureMouse();
            return true;
        }

        internal void ProcessKeyboardInput(SimpleKeyEventArgs args, KeyboardInput keyboardInput)
        {
            // Key state is updated before routing, so IsKeyDown inside handlers already reflects
            // this key; any input other than KeyDown counts as a release.
            if (keyboardInput == KeyboardInput.KeyDown)
            {
                KeysDown.Add(args.Key);
            }
            else
            {
                KeysDown.Remove(args.Key);
            }

            SimpleFrameworkElement root = MainSimpleWindow.Current.GetInputRootWindow();

            // Unlike mouse routing, the loop exits as soon as Handled is set, so ancestors of the
            // handling element get nothing. With no focus element nothing is routed, but a render
            // still happens.
            for (SimpleFrameworkElement? element = this.KeyboardFocusElement; element != null; element = element.Parent)
            {
                if (args.Handled)
                {
                    break;
                }

                RaiseKeyboardEvent(element, keyboardInput, args);

                if (element == root)
                {
                    break;
                }
            }

            SimpleGraphicsManager.Current.Render();
        }

        /// <summary>
        /// Typed text follows the same route as key events, from the focus element to the root, and
        /// stops once handled.
        /// </summary>
        internal void ProcessTextInput(SimpleTextCompositionEventArgs args)
        {
            SimpleFrameworkElement root = MainSimpleWindow.Current.GetInputRootWindow();

            for (SimpleFrameworkElement? element = this.KeyboardFocusElement; element != null; element = element.Parent)
            {
                if (args.Handled)
                {
                    break;
                }

                element.RaiseTextInputEvent(args);

                if (element == root)
                {
                    break;
                }
            }

            SimpleGraphicsManager.Current.Render();
        }

        /// <summary>
        /// Maps a key press and the current Ctrl, Shift and Alt state (either left or right key)
        /// onto the editing element's commands, passing the Shift state to every movement method;
        /// for example, Ctrl+Shift+Right calls MoveRightByWord(true). Keys not listed, and the
        /// letter keys without Ctrl, do nothing, and e.Handled is not set here.
        /// </summary>
        internal static void ProcessEditableElementKeyDown(IEditableElement element, SimpleKeyEventArgs e)
        {
            bool ctrl = Current.IsKeyDown(SKey.LeftCtrl) || Current.IsKeyDown(SKey.RightCtrl);
            bool shift = Current.IsKeyDown(SKey.LeftShift) || Current.IsKeyDown(SKey.RightShift);
            bool alt = Current.IsKeyDown(SKey.LeftAlt) || Current.IsKeyDown(SKey.RightAlt);

            switch (e.Key)
            {
                case SKey.Up:
                    if (ctrl)
                    {
                        element.MoveUpByParagraph(shift);
                    }
                    else
                    {
                        element.MoveUpByLine(shift);
                    }
                    break;

                case SKey.Down:
                    if (ctrl)
                    {
                        element.MoveDownByParagraph(shift);
                    }
                    else
                    {
                        element.MoveDownByLine(shift);
                    }
                    break;

                case SKey.Left:
                    if (ctrl)
                    {
                        element.MoveLeftByWord(shift);
                    }
                    else
                    {
                        element.MoveLeftByCharacter(shift);
                    }
                    break;

                case SKey.Right:
                    if (ctrl)
                    {
                        element.MoveRightByWord(shift);
                    }
                    else
                    {
                        element.MoveRightByCharacter(shift);
                    }
                    break;

                // Alt turns PageUp into a jump: to the window top with Ctrl, otherwise to the
                // column start. Without Alt it moves up a page whatever the Ctrl state; PageDown
                // below mirrors this.
                case SKey.Prior: // PageUp
                    if (alt)
                    {
                        if (ctrl)
                        {
                            element.MoveToWindowTop(shift);
                        }
                        else
                        {
                            element.MoveToColumnStart(shift);
                        }
                    }
                    else
                    {
                        element.MoveUpByPage(shift);
                    }
                    break;

                case SKey.Next: // PageDown
                    if (alt)
                    {
                        if (ctrl)
                        {
                            element.MoveToWindowBottom(shift);
                        }
                        else
                        {
                            element.MoveToColumnEnd(shift);
                        }
                    }
                    else
                    {
                        element.MoveDownByPage(shift);
                    }
                    break;

                case SKey.End:
                    if (ctrl)
                    {
                        element.MoveToDocumentEnd(shift);
                    }
                    else
                    {
                        element.MoveToLineEnd(shift);
                    }
                    break;

                case SKey.Home:
                    if (ctrl)
                    {
                        element.MoveToDocumentStart(shift);
                    }
                    else
                    {
                        element.MoveToLineStart(shift);
                    }
                    break;

                case SKey.Back:
                    // Shift is tested before Ctrl, so Ctrl+Shift+Backspace calls
                    // InputShiftBackspace rather than deleting the previous word.
                    if (shift)
                    {
                        element.InputShiftBackspace();
                    }
                    else if (ctrl)
                    {
                        element.InputDeletePreviousWord();
                    }
                    else
                    {
                        element.InputBackspace();
                    }
                    break;

                case SKey.Delete:
                    if (ctrl)
                    {
                        element.InputDeleteNextWord();
                    }
                    else
                    {
                        element.InputDelete();
                    }
                    break;

                case SKey.Return:
                    // Ctrl is not checked here, so Ctrl+Enter behaves like plain Enter.
                    if (shift)
                    {
                        element.InputEnterLineBreak();
                    }
                    else
                    {
                        element.InputEnterParagraphBreak();
                    }
                    break;

                case SKey.Space:
                    if (shift)
                    {
                        element.InputShiftSpace();
                    }
                    else
                    {
                        element.InputSpace();
                    }
                    break;

                case SKey.Tab:
                    if (shift)
                    {
                        element.InputTabBackward();
                    }
                    else
                    {
                        element.InputTabForward();
                    }
                    break;

                case SKey.Insert:
                    element.InputToggleInsert();
                    break;

                case SKey.A:
                    if (ctrl)
                    {
                        element.SelectAll();
                    }
                    break;

                case SKey.X:
                    if (ctrl)
                    {
                        element.Cut();
                    }
                    break;

                case SKey.C:
                    if (ctrl)
                    {
                        element.Copy();
                    }
                    break;

                case SKey.V:
                    if (ctrl)
                    {
                        element.Paste();
                    }
                    break;

                case SKey.Z:
                    if (ctrl)
                    {
                        element.Undo();
                    }
                    break;

                case SKey.Y:
                    if (ctrl)
                    {
                        element.Redo();
                    }
                    break;
            }
        }

        /// <summary>
        /// False when nothing has focus or the focused element is not an IEditableElement;
        /// otherwise the element decides. CanCopy and CanPaste follow the same rule.
        /// </summary>
        internal static bool CanCut
        {
            get
            {
                if (SimpleInputManager.Current.KeyboardFocusElement != null)
                {
                    IEditableElement? editableElement = SimpleInputManager.Current.KeyboardFocusElement as IEditableElement;

                    if (editableElement != null)
                    {
                        return editableElement.CanCut;
                    }
                }
                return false;
            }
        }

        internal static bool CanCopy
        {
            get
            {
                if (SimpleInputManager.Current.KeyboardFocusElement != null)
                {
                    IEditableElement? editableElement = SimpleInputManager.Current.KeyboardFocusElement as IEditableElement;

                    if (editableElement != null)
                    {
                        return editableElement.CanCopy;
                    }
                }
                return false;
            }
        }

        internal static bool CanPaste
        {
            get
            {
                if (SimpleInputManager.Current.KeyboardFocusElement != null)
                {
                    IEditableElement? editableElement = SimpleInputManager.Current.KeyboardFocusElement as IEditableElement;
                    if (editableElement != null)
                    {
                        return editableElement.CanPaste;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Silently does nothing under the same conditions; Copy and Paste below work the same way.
        /// </summary>
        internal static void Cut()
        {
            if (SimpleInputManager.Current.KeyboardFocusElement != null)
            {
                IEditableElement? editableElement = SimpleInputManager.Current.KeyboardFocusElement as IEditableElement;

                if (editableElement != null)
                {
                    editableElement.Cut();
                }
            }
        }

        internal static void Copy()
        {
            if (SimpleInputManager.Current.KeyboardFocusElement != null)
            {
                IEditableElement? editableElement = SimpleInputManager.Current.KeyboardFocusElement as IEditableElement;

                if (editableElement != null)
                {
                    editableElement.Copy();
                }
            }
        }

        internal static void Paste()
        {
            if (SimpleInputManager.Current.KeyboardFocusElement != null)
            {
                IEditableElement? editableElement = SimpleInputManager.Current.KeyboardFocusElement as IEditableElement;

                if (editableElement != null)
                {
                    editableElement.Paste();
                }
            }
        }

        public bool IsKeyDown(SKey key)
        {
            return KeysDown.Contains(key);
        }

        /// <summary>
        /// Each handler routes through Current, which is this same single instance; key, text,
        /// wheel, move, button and drop events are handed to the matching Process method.
        /// </summary>
        internal void AttachInterfaceEvents(IInputInterface inputInterface)
        {
            inputInterface.KeyDown += (object? o, SimpleKeyEventArgs e) =>
            {
                Current.ProcessKeyboardInput(e, KeyboardInput.KeyDown);
            };

            inputInterface.KeyUp += (object? o, SimpleKeyEventArgs e) =>
            {
                Current.ProcessKeyboardInput(e, KeyboardInput.KeyUp);
            };

            inputInterface.TextInput += (object? o, SimpleTextCompositionEventArgs e) =>
            {
                Current.ProcessTextInput(e);
            };

            // Leaving the window clears the hovered element and passes an empty set, so every
            // element under the pointer gets its leave event; the cursor is not refreshed on this
            // path.
            inputInterface.MouseLeave += (object? o, SimpleMouseEventArgs e) =>
            {
                HashSet<SimpleFrameworkElement> newMouseOvers = new HashSet<SimpleFrameworkElement>();

                Current.MouseoverElement = null;
                Current.UpdateMouseEnterLeave(newMouseOvers, e);

                SimpleGraphicsManager.Current.Render();
            };

            inputInterface.MouseWheel += (object? o, SimpleMouseWheelEventArgs e) =>
            {
                Current.ProcessMouseInput(e, MouseInput.MouseScroll);
            };

            inputInterface.MouseMove += (object? o, SimpleMouseEventArgs e) =>
            {
                Current.ProcessMouseInput(e, MouseInput.MouseMove);
            };

            inputInterface.MouseUp += (object? o, SimpleMouseButtonEventArgs e) =>
            {
                Current.ProcessMouseInput(e, MouseInput.MouseUp);
            };

            inputInterface.MouseDown += (object? o, SimpleMouseButtonEventArgs e) =>
            {
                Current.ProcessMouseInput(e, MouseInput.MouseDown);
            };

            inputInterface.Drop += (object? o, SimpleDragEventArgs e) =>
            {
                Current.ProcessDrop(e);
            };
        }

        private void ProcessDrop(SimpleDragEventArgs args)
        {
            // Drops are hit-tested at the position carried by the drag args rather than the one
            // from InputInterface, then bubble until handled or until the root is reached; a drop
            // over nothing routes nowhere but still triggers a render.
            SPoint pt = args.GetMousePosition();

            SimpleFrameworkElement root = MainSimpleWindow.Current.GetInputRootWindow();

            SimpleFrameworkElement? element = HitTest(root, pt, SimpleFramework.Media.GraphicsInterface.Current.CreateTransformGroup());
            for (; element != null; element = element.Parent)
            {
                if (args.Handled)
                {
                    break;
                }

                element.RaiseDropEvent(args);

                if (element == root)
                {
                    break;
                }
            }

            SimpleGraphicsManager.Current.Render();
        }
    }

    public class SimpleMouseWheelEventArgs : SimpleMouseEventArgs
    {
        public int Delta;
    }

    public class SimpleMouseButtonEventArgs : SimpleMouseEventArgs
    {
        /// <summary>
        /// The button whose change this event reports, alongside the inherited LeftButton and
        /// RightButton states.
        /// </summary>
        public SMouseButton ChangedButton;
    }

    /// <summary>
    /// Abstract: a subclass supplies the file data and the drop position, and ProcessDrop hit-tests
    /// with GetMousePosition.
    /// </summary>
    public abstract class SimpleDragEventArgs : SimpleRoutedEventArgs
    {
        public abstract bool GetFileDataPresent();

        public abstract IFile[] GetFiles();

        public abstract SPoint GetMousePosition();
    }

    public class SimpleMouseEventArgs : SimpleRoutedEventArgs
    {
        public SimpleMouseButtonState LeftButton;
        public SimpleMouseButtonState RightButton;

        internal SPoint GetPosition(SimpleFrameworkElement sender)
        {
            // Ignores the event's own data and asks the sender for its relative mouse position.
            return sender.GetRelativeMousePosition();
        }
    }

    public class SimpleKeyEventArgs : SimpleRoutedEventArgs
    {
        public SKey Key
        {
            get;
            set;
        }

        public bool IsRepeat
        {
            get;
            set;
        }

        public bool IsDown
        {
            get;
            set;
        }

        public bool IsUp
        {
            get;
            set;
        }

        public bool IsToggled
        {
            get;
            set;
        }
    }

    public class SimpleTextCompositionEventArgs : SimpleRoutedEventArgs
    {
        public string Text
        {
            get;
            set;
        }

        public string? ControlText
        {
            get;
            set;
        }

        public string? SystemText
        {
            get;
            set;
        }
    }

    public class SimpleKeyboardFocusChangedEventArgs : SimpleRoutedEventArgs
    {
        /// <summary>
        /// The setters are internal, so only framework code fills these; the KeyboardFocusElement
        /// setter sets both, and either may be null.
        /// </summary>
        public SimpleFrameworkElement? NewFocus { get; internal set; }
        public SimpleFrameworkElement? OldFocus { get; internal set; }
    }

    public class SimpleRoutedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Set by handlers to stop the routing loops in SimpleInputManager; being internal, code
        /// outside the assembly can neither read nor set it.
        /// </summary>
        internal virtual bool Handled
        {
            get;
            set;
        }
    }
}
