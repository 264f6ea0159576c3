using SimpleFramework.Input;
using SimpleFramework.Media;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// Right clicking on <see cref="ReadOnlyTable"/> Body invokes an instance of <see cref="SimpleContextMenu"/>,
    /// which is populated by a list of <see cref="SimpleMenuItem"/>. Clicking on a submenu invokes a new
    /// instance of <see cref="MenuCollection"/>, which force closes the parent menu. When clicking on
    /// anywhere outside the constraigning rect of any menu in the menu chain, the entire hierarchy of
    /// MenuCollections is closed.
    /// </summary>
    internal class SimpleContextMenu
    {
        /// <summary>
        /// Static, so only one menu is live across all instances; building a new one closes the
        /// last.
        /// </summary>
        private static MenuCollection internalMenu;
        internal List<SimpleMenuItem> Items
        {
            get
            {
                return internalMenu.Items;
            }
        }

        /// <summary>
        /// Handlers attach to the current shared menu, so a later construction leaves them on the
        /// old one.
        /// </summary>
        internal event EventHandler Closed
        {
            add { internalMenu.Closed += value; }
            remove { internalMenu.Closed -= value; }
        }

        public SimpleContextMenu(SimpleFrameworkElement parent) : this(MenuType.ContextMenu, parent)
        {
        }

        public SimpleContextMenu(MenuType menuType, SimpleFrameworkElement parent)
        {
            // Closes any open menu before replacing it, so Closed fires for it first.
            SimpleContextMenu.Close();
            internalMenu = new MenuCollection(menuType, parent);
        }

        /// <summary>
        /// With no position, the menu opens at the current mouse position.
        /// </summary>
        internal void Open()
        {
            Open(InputInterface.Current.GetMousePosition());
        }

        internal void Open(SPoint menuTopLeft)
        {
            internalMenu.Open(menuTopLeft);
        }

        /// <summary>
        /// Closed fires only when a menu was actually open.
        /// </summary>
        internal static void Close()
        {
            if (internalMenu != null)
            {
                if (internalMenu.IsOpen)
                {
                    internalMenu.Close();
                    internalMenu.OnClosed(EventArgs.Empty);
                }
            }
        }

        internal static bool IsOpen
        {
            get
            {
                return internalMenu != null && internalMenu.IsOpen;
            }
        }

        internal void ScrollToItem(int index)
        {
            // Out-of-range indices are ignored instead of failing.
            if (index >= 0 && index < Items.Count)
            {
                internalMenu.ScrollToItem(0, index);
            }
        }
    }
}
