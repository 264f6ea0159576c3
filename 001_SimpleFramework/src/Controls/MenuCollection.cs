/*
 * Keeps the stack of open submenus for one menu and routes keyboard focus between them. Open saves
 * the element that has keyboard focus, converts the canvas position into coordinates of the
 * nearest window ancestor, and pushes a first SubMenu built from Items. AddSubMenu pushes a
 * submenu, gives it focus, attaches it to that window and draws it. RemoveLastSubMenu pops the top
 * submenu and gives focus to the one below or, once the stack is empty, back to the saved element.
 * Close pops every submenu, top first.
 */
using System;
using System.Collections.Generic;
using SimpleFramework.Input;
using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    // 
    // A collection of menus, used to hold sub sub-menu etc.
    // 
    internal class MenuCollection
    {
        internal event EventHandler Closed;
        internal MenuType menuType;
        internal List<SimpleMenuItem> Items = new List<SimpleMenuItem>();
        internal List<SubMenu> subMenus = new List<SubMenu>();
        internal WindowFrameworkElement parentWindow;
        /// <summary>
        /// Captured in Open and given focus again when the last submenu is removed.
        /// </summary>
        private SimpleFrameworkElement previousKeyboardInputElement;
        internal SimpleFrameworkElement parent;

        internal MenuCollection(MenuType menuType, SimpleFrameworkElement parent)
        {
            this.menuType = menuType;
            this.parent = parent;
            // Found once here, so later changes to the parent chain are not seen.
            parentWindow = GetParentWindow(parent);
        }

        /// <summary>
        /// Starts at the given element itself and follows Parent links; returns null when the chain
        /// holds no window, including for a null parent.
        /// </summary>
        private WindowFrameworkElement GetParentWindow(SimpleFrameworkElement parent)
        {
            while (parent != null)
            {
                if (parent is WindowFrameworkElement window)
                {
                    return window;
                }
                parent = parent.Parent;
            }
            return null;
        }

        internal virtual void OnClosed(EventArgs e)
        {
            Closed?.Invoke(this, e);
        }

        internal bool IsOpen { get; private set; } = false;

        // 
        // Close the whole menu, sub-menus included.
        // 
        internal void Close()
        {
            if (!this.IsOpen) return;
            // Popping one at a time lets each removal hand focus down the stack and finally back
            // to the saved element.
            while (this.subMenus.Count > 0)
            {
                this.RemoveLastSubMenu();
            }
            this.IsOpen = false;
        }

        // 
        // Open the Menu at the given position.
        // 
        internal void Open(SPoint menuTopLeft)
        {
            if (this.IsOpen)
            {
                return;
            }

            // Must run before AddSubMenu moves focus to the new submenu; otherwise the submenu
            // itself would be saved.
            previousKeyboardInputElement = SimpleInputManager.Current.KeyboardFocusElement;

            SPoint topLeft = parentWindow.ConvertCanvasToElementPosition(menuTopLeft);
            SubMenu subMenu = new SubMenu(this, topLeft, Items, 0);

            AddSubMenu(subMenu);
            IsOpen = true;
        }

        //
        // Add a submenu and give it keyboard focus
        //
        internal void AddSubMenu(SubMenu submenu)
        {
            this.subMenus.Add(submenu);
            // The submenu gets focus even when there is no window to attach it to.
            submenu.SetKeyboardFocus();

            if (parentWindow != null)
            {
                parentWindow.AddChild(submenu);
                submenu.Redraw(new SPoint(0, 0), parentWindow.WindowSize);                // Need initial redraw to set up bounding box etc.
            }

        }

        //
        // Remove a submenu. And make sure the remaining submenu has keyboard focus
        //
        internal void RemoveLastSubMenu()
        {
            if (this.subMenus.Count == 0)
            {
                return;
            }

            // The last entry is the most recently opened, deepest submenu.
            SubMenu lastSubMenu = this.subMenus[subMenus.Count - 1];
            this.subMenus.RemoveAt(this.subMenus.Count - 1);

            parentWindow?.RemoveChild(lastSubMenu);

            if (this.subMenus.Count > 0)
            {
                subMenus[subMenus.Count - 1].SetKeyboardFocus();
            }
            else
            {
                // If nothing had focus when the menu opened, no element gets focus here.
                previousKeyboardInputElement?.SetKeyboardFocus();
            }
        }

        /// <summary>
        /// An out-of-range submenu index does nothing; the item index is passed on unchecked.
        /// </summary>
        internal void ScrollToItem(int submenuIndex, int itemIndex)
        {
            if (submenuIndex >= 0 && submenuIndex < subMenus.Count)
            {
                subMenus[submenuIndex].ScrollToItem(itemIndex);
            }

        }
    }

}
