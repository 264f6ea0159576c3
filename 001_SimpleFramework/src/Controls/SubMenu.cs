using System.Collections.Generic;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// One open level of a context menu, showing its items at topLeft.
    /// </summary>
    internal class SubMenu : SimpleFrameworkElement
    {
        internal SubMenu(MenuCollection menu, SPoint topLeft, List<SimpleMenuItem> items, int level)
        {
        }

        internal void ScrollToItem(int index)
        {
        }

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
        }
    }
}
