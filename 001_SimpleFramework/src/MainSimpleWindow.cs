/*
 * Root of the element tree. It registers itself as the static Current, counts as connected to the
 * logical tree from the start, and redraws itself from origin (0,0) whenever the graphics surface
 * reports a new size. It also keeps a stack of open modal windows: the newest one receives input
 * and is drawn after the other children, so it appears on top.
 */
using SimpleFramework.Controls;
using SimpleFramework.Input;
using SimpleFramework.Media;
using System.Collections.Generic;

namespace SimpleFramework
{
    public class MainSimpleWindow : WindowFrameworkElement
    {
        /// <summary>
        /// In the order the windows were opened. The last entry is the one that takes input.
        /// </summary>
        List<SimpleWindow> modalWindowsOpen = new List<SimpleWindow>();

        internal MainSimpleWindow()
        {
            Current = this;
            IsConnectedToLogicalTree = true;
            GraphicsInterface.Current.SizeChanged += delegate (object o, SizeChangedEventArgs e)
            {
                // The window always fills the surface from its top-left corner, so the origin is
                // fixed at (0,0).
                Redraw(new SPoint(0, 0), new SSize(e.NewWidth, e.NewHeight));
            };
        }

        internal SimpleFrameworkElement GetInputRootWindow()
        {
            // With no modal window open, the main window itself is the input root.
            if (modalWindowsOpen.Count > 0)
                return modalWindowsOpen[modalWindowsOpen.Count - 1];
            return this;
        }

        internal void AddModalWindow(SimpleWindow window)
        {
            modalWindowsOpen.Add(window);
            // The border is added before the window so it is ordered beneath it. On redraw the
            // border stays with the ordinary children, while the window is moved last.
            AddChild(window.border);
            AddChild(window);
            window.SetKeyboardFocus();
        }

        internal void RemoveModalWindow(SimpleWindow window)
        {
            modalWindowsOpen.Remove(window);
            RemoveChild(window.border);
            RemoveChild(window);
            // Focus passes to the modal window that is now on top, or to the main window if none
            // remains.
            GetInputRootWindow().SetKeyboardFocus();
        }

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            // Base Redraw has already stored the new rectangle, so Container below holds the new
            // location and size.
            WindowSize = newContainerSize;
            // Modal windows are taken out and added again after the other children so they are
            // drawn and ordered last, on top. Taking one out clears the focus it held, so the focus
            // is remembered here and given back once they are added again.
            SimpleFrameworkElement focused = SimpleInputManager.Current.KeyboardFocusElement;
            foreach (var win in modalWindowsOpen)
            {
                RemoveChild(win);
            }
            for (int i = 0; i < children.Count; i++)
            {
                SimpleFrameworkElement child = children[i];
                // SimpleWindow children are skipped in this pass. The modal ones are drawn in the
                // loop after it.
                if (child is SimpleWindow) continue;
                child.Redraw(Container.Location, Container.Size);
            }
            for (int i = 0; i < modalWindowsOpen.Count; i++)
            {
                SimpleWindow child = modalWindowsOpen[i];
                // Adding the window back runs the logical-tree connection again and puts it after
                // every other child.
                AddChild(child);
                child.Redraw(Container.Location, Container.Size);
            }
            SimpleInputManager.Current.KeyboardFocusElement = focused;
        }

        public string Title
        {
            // The title lives on the platform window and is not stored here.
            get { return WindowInterface.Current.Title; }
            set { WindowInterface.Current.Title = value; }
        }

        public override SSize WindowSize { get; set; }

        public static MainSimpleWindow Current { get; protected set; }
    }
}
