using System;
using System.Collections.Generic;
using SimpleFramework.Input;
using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// One open level of a context menu, showing its items at topLeft. The items are laid out by a
    /// table over a MenuTableDataSource. Hovering an item highlights it and opens its Items as the
    /// next level beside it; a left click on an enabled item closes the whole menu and raises the
    /// item's click. The element covers its window, but only the menu's box is hit.
    /// </summary>
    internal class SubMenu : SimpleFrameworkElement
    {
        private readonly MenuCollection menu;
        private readonly List<SimpleMenuItem> items;
        private readonly int level;
        private readonly SPoint topLeft;
        private readonly ReadOnlyTable table;
        private SRect menuRect;

        internal SubMenu(MenuCollection menu, SPoint topLeft, List<SimpleMenuItem> items, int level) : base(2)
        {
            this.menu = menu;
            this.topLeft = topLeft;
            this.items = items;
            this.level = level;

            table = new ReadOnlyTable(new MenuTableDataSource(items, menu.menuType, menu.parent));
            // Columns keep their content widths, and the menu is as wide as they are.
            table.ResizeColumnsToFillContainer = false;
            table.ColumnsResizable = false;
            table.HighlightRowsOnMouseOver = true;
            table.Body.RowPen = null;
            table.Body.ColumnPen = null;
            table.Body.BackgroundInternalBrush = Theme.Current.BackgroundBrush;
            table.Body.BackgroundExternalBrush = Theme.Current.BackgroundBrush;
            table.Body.ForegroundBrush = Theme.Current.ForegroundBrush;
            table.Body.RowHighlightBrush = Theme.Current.HighlightBrush;
            table.Body.HighlightPen = Theme.Current.HighlightBorderPen;

            table.HighlightedRowChanged += Table_HighlightedRowChanged;
            // These handlers run before the table's own, and mark the events handled so a press
            // takes no focus or capture and draws no selection box in the menu.
            table.Body.MouseDown += Body_MouseDown;
            table.Body.MouseUp += Body_MouseUp;
            AddChild(table);
        }

        public override SRect BoundingBox => menuRect;

        internal void ScrollToItem(int index)
        {
            if (index >= 0 && index < items.Count)
            {
                table.Body.ScrollVertical(table.Body.GetYCoord(index) - table.ViewportTop);
            }
        }

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            ClearDrawingVisuals();

            // A first layout over the whole container lets the columns grow to their content; the
            // menu then takes the table's size, moved left or up where it would leave the container.
            table.Redraw(newOrigin, newContainerSize);
            double width = Math.Min(table.TableWidth, newContainerSize.Width);
            double height = Math.Min(table.TableHeight, newContainerSize.Height);
            double left = Math.Max(0, Math.Min(topLeft.X, newContainerSize.Width - width));
            double top = Math.Max(0, Math.Min(topLeft.Y, newContainerSize.Height - height));
            menuRect = new SRect(left, top, width, height);
            table.Redraw(new SPoint(newOrigin.X + left, newOrigin.Y + top), menuRect.Size);

            SDrawingVisualWrapper border = new SDrawingVisualWrapper();
            IDrawingContext dc = border.RenderOpen();
            DrawingFunctions.DrawRectangle(dc, null, Theme.Current.ThinDarkPen, menuRect);
            dc.Close();
            AddDrawingVisual(border, 1);
        }

        private void Table_HighlightedRowChanged(object sender, HighlightedRowChangedEventArgs e)
        {
            // Leaving the menu (row -1) keeps its submenu open, so the pointer can move into it.
            if (e.NewRow < 0 || e.NewRow >= items.Count)
            {
                return;
            }

            while (menu.subMenus.Count > level + 1)
            {
                menu.RemoveLastSubMenu();
            }

            SimpleMenuItem item = items[e.NewRow];
            if (item.IsEnabled && item.Items.Count > 0)
            {
                double rowTop = table.Body.GetYCoord(e.NewRow) - table.ViewportTop;
                menu.AddSubMenu(new SubMenu(menu, new SPoint(menuRect.Right, menuRect.Top + rowTop), item.Items, level + 1));
            }
        }

        private void Body_MouseDown(object sender, SimpleMouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void Body_MouseUp(object sender, SimpleMouseButtonEventArgs e)
        {
            e.Handled = true;
            if (e.ChangedButton != SMouseButton.Left)
            {
                return;
            }

            int row = table.Body.ConvertYCoordToRowIndexAndTopEdge(e.GetPosition(table.Body).Y).Index;
            if (row < 0 || row >= items.Count)
            {
                return;
            }

            // Disabled items, separators and items that open a submenu take no click.
            SimpleMenuItem item = items[row];
            if (!item.IsEnabled || item is SimpleMenuSeparator || item.Items.Count > 0)
            {
                return;
            }

            // The menu closes first, so focus is back on the element that opened it when the
            // item's command runs; the edit commands act on the focused element.
            SimpleContextMenu.Close();
            item.OnSimpleClick(new MenuItemClickedEventArgs { rowIndex = row });
        }
    }
}
