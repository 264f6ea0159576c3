using SimpleFramework.Media;
using System;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// Abstracts away the act of displaying <see cref="SelectionBoxBase"/> objects in relation to
    /// a larger control.
    /// </summary>
    internal class SelectionBoxManager
    {
        #region Static State
        /// <summary>
        /// Corner radius of the drawn selection box.
        /// </summary>
        internal const double SelectionBoxReducedCornerRadius = 2;

        /// <summary>
        /// Lazily created single instance; at most one selection box is shown at a time.
        /// </summary>
        static SelectionBoxManager current;
        internal static SelectionBoxManager Current
        {
            get
            {
                if (current == null)
                {
                    current = new SelectionBoxManager();
                }
                return current;
            }
        }
        #endregion Static State

        #region Static Events

        internal event EventHandler Shown;
        internal event EventHandler Removed;

        private SelectionBoxManager()
        {

        }
        #endregion Static Events

        #region State

        /// <summary>
        /// Current selection box being manipulated
        /// </summary>
        public SelectionBoxBase Box
        {
            get;
            protected set;
        }

        /// <summary>
        /// flag to track whether selection box is visible or not
        /// </summary>
        public bool IsVisible { get; protected set; }

        #endregion State

        #region Main

        /// <summary>
        /// Warns and does nothing when there is no box or it is already hidden.
        /// </summary>
        internal void RemoveSelectionBox()
        {
            if (Box == null)
            {
                Console.WriteLine("Warning: Attempting to remove SelectionBox Visual before is has been created.");
                return;
            }

            if (!IsVisible)
            {
                Console.WriteLine("Warning: Attempting to remove already removed selection box");
                return;
            }

            // State is cleared and Removed raised only if the box reports it left its parent;
            // otherwise it stays visible.
            var removed = Box.RemoveFromParent();
            if (removed)
            {
                // Raised before Box is cleared, so Removed handlers get the removed box as sender.
                OnRemoved(EventArgs.Empty);

                Box = null;
                IsVisible = false;
            }
        }

        /// <summary>
        /// A visible box must be removed first; a second show is ignored with a warning.
        /// </summary>
        internal void ShowSelectionBox(SelectionBoxBase selectionBox)
        {
            if (IsVisible)
            {
                Console.WriteLine("Warning: Selection box is already visible. Remove previous selection box before showing a new one.");
                return;
            }

            // The box becomes current only if it attached; on failure the manager stays empty and
            // Shown is not raised.
            var added = selectionBox.AddToParent();
            if (added)
            {
                Box = selectionBox;
                IsVisible = true;
                OnShown(EventArgs.Empty);
            }
        }

        protected virtual void OnShown(EventArgs e)
        {
            Shown?.Invoke(Box, e);
        }

        protected virtual void OnRemoved(EventArgs e)
        {
            Removed?.Invoke(Box, e);
        }
        /// <summary>
        /// Removes the box if one is showing and does nothing otherwise, without printing the
        /// warnings.
        /// </summary>
        internal void Clear()
        {
            if (Box != null && IsVisible)
            {
                RemoveSelectionBox();
            }
        }
        #endregion Main
    }
}
