/*
 * Holds menu item data and draws the separator row. SimpleMenuItem carries header and gesture
 * text, enabled and visible flags, nested Items for submenus, and a Click event raised through
 * OnSimpleClick only while enabled. SimpleMenuSeparator is an item that serves as its own icon
 * renderer: DrawContent measures a half-unit horizontal line centred in the cell and, unless only
 * measuring, fills the cell background and draws the line. MenuItemClickedEventArgs carries the
 * row index of a click.
 */
using System;
using System.Collections.Generic;
using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    internal class SimpleMenuItem
    {
        internal string Header;
        internal string InputGestureText;
        internal bool IsEnabled { get; set; } = true;
        internal bool IsVisible { get; set; } = true;

        public event EventHandler<MenuItemClickedEventArgs> Click;

        internal List<SimpleMenuItem>
            Items = new List<SimpleMenuItem>(); // Contains sub menu items

        internal virtual IDynamicTableImage IconImageRenderer { get; set; }

        /// <summary>
        /// Disabled items swallow the click: no handler runs.
        /// </summary>
        internal virtual void OnSimpleClick(MenuItemClickedEventArgs e)
        {
            if (IsEnabled)
            {
                Click?.Invoke(this, e);
            }
        }

    }

    internal class MenuItemClickedEventArgs
    {
        internal int rowIndex;
    }

    internal class SimpleMenuSeparator : SimpleMenuItem, IDynamicTableImage
    {

        internal override IDynamicTableImage IconImageRenderer
        {
            get
            {
                // The separator renders itself, so whoever draws the icon cell calls DrawContent
                // below.
                return this;
            }
        }


        /// <summary>
        /// Example: cellWidth 100, left 4, right 6 gives actualWidth 90 and offsetX 5, so the line
        /// runs from x+5 to x+95; cellHeight 20 with top and bottom padding 2 gives minimumHeight
        /// 4.5 and offsetY 9.75.
        /// </summary>
        public DrawingResult DrawContent(IDrawingContext drawingContext, double x, double y, double cellWidth, ColumnHorizontalAlignment horizontalAlignment,
            double cellHeight, double leftPadding, double rightPadding, bool measureOnly, double topPadding, double bottomPadding, CellStyle cellStyle)
        {
            double height = 0.5;

            double actualWidth = cellWidth - (leftPadding + rightPadding);
            double minimumWidth = cellWidth;
            double minimumHeight = height + topPadding + bottomPadding;

            // Not enough height to begin with.
            if (minimumHeight > cellHeight)
            {
                // Sizes are still returned with the false flag so the caller learns the height
                // needed.
                return new DrawingResult(false, new SPoint(), actualWidth, minimumWidth, height, minimumHeight);
            }

            // Align inside content area
            double offsetX = (cellWidth - actualWidth) / 2.0;
            // Top and bottom padding only count toward the minimum; the line is centred in the
            // full cell height.
            double offsetY = (cellHeight - height) / 2.0;

            // Draw inside content area
            SPoint origin = new SPoint(x + offsetX, y + offsetY);

            SBrush contentBrush = null;
            SBrush contentForeground;

            if (cellStyle == null)
            {
                contentBrush = Theme.Current.BackgroundBrush;
                contentForeground = Theme.Current.ForegroundBrush;
            }
            else
            {
                // A transparent style colour leaves contentBrush null, so no background is filled.
                if (cellStyle.BackgroundColor != SColors.Transparent)
                {
                    contentBrush = new SSolidColorBrush(cellStyle.BackgroundColor);
                }

                if (cellStyle.ForegroundPen != null)
                {
                    // Only the pen's brush is used; the line stays 0.5 thick.
                    contentForeground = cellStyle.ForegroundPen.Brush;
                }
                else
                {
                    contentForeground = Theme.Current.ForegroundBrush;
                }
            }


            if (!measureOnly)
            {
                // Draw background if color is provided by parent table item for drawing.
                if (contentBrush != null)
                {
                    // The fill covers the whole cell, padding included.
                    DrawingFunctions.DrawRectangle(drawingContext, contentBrush, null, new SRect(x, y, cellWidth, cellHeight));
                }

                DrawingFunctions.DrawLine(drawingContext, new SPen(contentForeground, height), origin, new SPoint(origin.X + actualWidth, origin.Y));
            }

            // The minimum width reported is the full cell width given.
            return new DrawingResult(true, origin, actualWidth, minimumWidth, height, minimumHeight);
        }


    }

}
