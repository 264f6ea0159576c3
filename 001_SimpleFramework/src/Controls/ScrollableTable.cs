/*
 * Wraps a ReadOnlyTable in a SimpleScrollViewer and drives the viewer from the table's events. The
 * constructor styles the header and body from Theme.Current and attaches the scroll, wheel,
 * column-resize and body-size handlers. It then makes the table the viewer's child and adds the
 * viewer as this element's child. Scroll events are forwarded to the viewer and marked handled,
 * resizes recompute the scroll bars, and drawing is handed straight to the viewer.
 */
using SimpleFramework.Media;
using SimpleFramework.Media.Effects;
using System;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// UI component that draws a table inside a scroll viewer
    /// </summary>
    internal class ScrollableTable : SimpleFrameworkElement
    {
        internal ReadOnlyTable Table;
        internal readonly SimpleScrollViewer ScrollViewer;
        internal ScrollableTable(TableDataSource tableDataSource)
        {
            Table = new ReadOnlyTable(tableDataSource);
            Table.Header.ForegroundBrush = Theme.Current.ForegroundBrush;
            Table.Header.BackgroundExternalBrush = Theme.Current.BackgroundBrush;
            Table.Header.BackgroundInternalBrush = Theme.Current.TblHeaderBackgroundBrush;
            Table.Header.ColumnHeaderHighlightBackgroundBrush = Theme.Current.ColumnHeaderHighlightBackgroundBrush;
            Table.Header.ColumnHeaderHighlightForegroundBrush = Theme.Current.ColumnHeaderHighlightForegroundBrush;
            Table.Header.ColumnPen = Theme.Current.TblInternalBorderPen;
            Table.Header.RowPen = Theme.Current.TblHeaderBorderPen;
            // The header cannot be selected, while the body selects single cells.
            Table.Header.SelectionMode = TableSelectionMode.NotSelectable;

            Table.Body.BackgroundExternalBrush = Theme.Current.BackgroundBrush;
            Table.Body.BackgroundInternalBrush = Theme.Current.BackgroundBrush;
            Table.Body.ForegroundBrush = Theme.Current.ForegroundBrush;

            Table.Body.ColumnPen = Theme.Current.TblInternalBorderPen;
            Table.Body.RowPen = Theme.Current.TblRowPen;
            Table.Body.HighlightPen = Theme.Current.HighlightBorderPen;
            Table.Body.RowHighlightBrush = Theme.Current.HighlightBrush;
            Table.Body.SelectionMode = TableSelectionMode.ByCell;

            Table.Body.MouseWheel += TableBody_MouseWheel;
            Table.ColumnResized += Table_ColumnResized;
            Table.TableBodySizeChanged += Table_TableBodySizeChanged;

            Table.Body.Scroll += Body_Scroll;
            Table.Header.Scroll += Header_Scroll;

            ScrollViewer = new SimpleScrollViewer();
            ScrollViewer.Child = Table;
            AddChild(ScrollViewer);
        }

        /// <summary>
        /// Header scrolling moves the viewer horizontally only. Vertical header scrolls are still
        /// marked handled, so they go no further. An event that is already handled is left
        /// untouched.
        /// </summary>
        private void Header_Scroll(object sender, ScrollableElementEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (e.ScrollEventType == ScrollableElementEventType.Horizontal)
            {
                ScrollViewer.ScrollHorizontal(e.Delta);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Body scrolling is forwarded on both axes: vertical events scroll vertically, and any
        /// other type scrolls horizontally by the same Delta.
        /// </summary>
        private void Body_Scroll(object sender, ScrollableElementEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (e.ScrollEventType == ScrollableElementEventType.Vertical)
            {
                ScrollViewer.ScrollVertical(e.Delta);
            }
            else
            {
                ScrollViewer.ScrollHorizontal(e.Delta);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Makes no change to the table; it only writes a console warning when the header height is
        /// not zero.
        /// </summary>
        internal void HideHeader()
        {
            if (Table.Header.TableHeight != 0)
            {
                Console.WriteLine("Warning: Hidden table header should have zero height.");
            }
        }

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            // The viewer receives this element's new origin and size and lays out the table inside
            // itself.
            ScrollViewer.Redraw(newOrigin, newContainerSize);
        }

        private void Table_ColumnResized(object sender, ColumnUpdatedEventArgs e)
        {
            // New column widths change the content width, so the scroll ranges are recomputed.
            ScrollViewer.UpdateScrollBars();
        }

        /// <summary>
        /// A body that grows or shrinks (after a filter, for example) changes the scroll ranges too.
        /// </summary>
        private void Table_TableBodySizeChanged(object sender, SizeChangedEventArgs e)
        {
            ScrollViewer.UpdateScrollBars();
        }

        private void TableBody_MouseWheel(object sender, SimpleFramework.Input.SimpleMouseWheelEventArgs e)
        {
            // The wheel delta is reduced to its sign and inverted: a positive delta gives -1
            // (scroll up), a negative one gives +1, and zero gives 0 and no movement.
            var sign = -Math.Sign(e.Delta);
            ProcessMouseWheel(sign);

            e.Handled = true;
        }

        internal void ProcessMouseWheel(int sign)
        {
            // The step is a tenth of the vertical maximum or a tenth of the viewport height,
            // whichever is smaller. For example, Maximum 500 and a viewport of 300 give min(50,
            // 30) = 30 per notch.
            double scrollFactor = Math.Min(ScrollViewer.VerticalScrollBar.Maximum / 10, Table.Body.ViewportHeight * 0.1);
            ScrollViewer.ScrollVertical(sign * scrollFactor);
        }
    }

}
