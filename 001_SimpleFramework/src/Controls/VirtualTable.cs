/*
 * Provides the shared base for virtual tables: the subclass supplies all row and column geometry
 * through the abstract members, and this class uses it to draw tile backgrounds and border lines,
 * build and draw selection boxes, and scroll the viewport. Mouse down picks a drag action and
 * records the click point. Mouse move starts a drag once the pointer passes the system drag
 * threshold. DoDrag then redraws or resizes the box, looping with short delays while the drag
 * keeps scrolling the view, until mouse up ends it. The box lives in the shared
 * SelectionBoxManager.Current, so the show, remove and hit-test paths act on whichever table's box
 * is visible. Cell visuals are cached per cell under a string key and attached to every tile they
 * overlap, and Copy turns the selected cells into tab-separated text on the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SimpleFramework.Input;
using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// Base class for VirtualGrid and VirtualSpreadsheet. Extends VirtualCanvas with the ability
    /// to add tables, draw selection boxes, and handle drag events for resizing selection boxes etc.
    /// Also handles basic context menu commands such as cut, copy and paste.
    /// </summary>
    public abstract class VirtualTable : VirtualCanvas, IEditableElement
    {
        /// <summary>
        /// Z-index layers for table content: the background layers sit at 0 and 1, cell content at
        /// 2, and selection boxes, popups and highlight overlays at 3, above all of them.
        /// </summary>
        internal const int BasicBackgroundZIndex = 0;
        internal const int FrozenBackgroundZIndex = 1;
        internal const int ShiftDropShadowZIndex = 2;
        internal const int CellItemZIndex = 2;
        internal const int ViolationsZIndex = 2;
        internal const int DraggedShiftZIndex = 3;
        internal const int SelectionBoxZIndex = 3;
        internal const int PopupZIndex = 3;
        internal const int HighlightOverlayZIndex = 3;

        /// <summary>
        /// Set on mouse down, read by DoDrag on every step, and reset to None by mouse up or
        /// EndDrag; None means a following drag does nothing.
        /// </summary>
        protected enum VirtualTableDragAction
        {
            DrawSelectionBox,
            ResizeSelectionBox,
            None
        }

        /// <summary>
        /// When true, a right-click outside the current box clears it, boxes the clicked cell and
        /// shows the menu as if the click were on a box.
        /// </summary>
        protected bool CreateSelectionBoxOnRightClick = false;

        protected VirtualTableDragAction virtualTableDragAction = VirtualTableDragAction.None;

        // A table body set to NotSelectable (a header, the filter window's list) starts no selection box.
        bool Selectable => this is not TableBodyBase { SelectionMode: TableSelectionMode.NotSelectable };

        /// <summary>
        /// True from StartDrag until EndDrag; while set, every mouse move runs another DoDrag step
        /// instead of testing the drag threshold again.
        /// </summary>
        bool dragging = false;
        /// <summary>
        /// Set while DoDrag waits between auto-scroll steps, so mouse moves are ignored and only
        /// one loop runs; the loop polls the pointer itself, so no movement is lost.
        /// </summary>
        bool dragAutoScrolling = false;
        /// <summary>
        /// Previous pointer position of the drag; ScrollAndDrawSelectionBox compares the new
        /// position with it to pick the scroll direction.
        /// </summary>
        SPoint lastDragPt;
        /// <summary>
        /// Edge or corner grabbed on mouse down, replaced after each resize step by the edge
        /// RectDragResize returns.
        /// </summary>
        RectEdge selectionBoxDragEdge = RectEdge.None;
        /// <summary>
        /// Milliseconds DoDrag waits between auto-scroll steps.
        /// </summary>
        const int dragInterval = 5;
        /// <summary>
        /// Mouse-down position: the fixed corner of a box being drawn and the origin for the drag
        /// threshold test.
        /// </summary>
        SPoint lastClickPt;

        /// <summary>
        /// Maps a CreateHashKey string such as "r3c5" to that cell's visuals; empty lists are never
        /// kept, because AddCellVisuals caches only non-empty lists and DeleteCachedVisual drops a
        /// key whose list becomes empty.
        /// </summary>
        Dictionary<string, List<TableCellVisual>> visualCache = new();

        /// <summary>
        /// Geometry supplied by the subclass; the coordinate-to-index conversions may return
        /// indices outside the table, which is why callers here compare them with 0, RowCount and
        /// ColumnCount before use.
        /// </summary>
        protected abstract int RowCount { get; }
        protected abstract int ColumnCount { get; }
        internal abstract double TableHeight { get; }
        internal abstract double TableWidth { get; }
        protected abstract (double T, double B) GetCellVerticalContentBounds(int row, int col);
        protected abstract (double L, double R) GetCellHorizontalContentBounds(int row, int col);
        protected abstract int ConvertYCoordToRowIndex(double y);
        protected abstract int ConvertXCoordToColumnIndex(double x);
        protected abstract (double W, double H) GetCellSize(int row, int col);
        protected abstract double GetXCoord(int col);
        internal abstract double GetYCoord(int row);
        protected abstract double GetColumnWidth(int col);
        protected abstract double GetRowHeight(int row);
        /// <summary>
        /// Returns the index of the row at y together with that row's top edge; DrawRowBorderLines
        /// starts its line positions from that edge.
        /// </summary>
        internal abstract (int Index, double Edge) ConvertYCoordToRowIndexAndTopEdge(double y);
        protected abstract string GetCellValue(int row, int col);

        /// <summary>
        /// Internal, so only types in this assembly can derive from the table.
        /// </summary>
        internal VirtualTable()
        {
        }

        /// <summary>
        /// Fills the whole tile with the given brush; in Debug mode each call picks a random opaque
        /// colour instead, so every tile redraw shows up as a colour change.
        /// </summary>
        protected void DrawTileBackground(IDrawingContext drawingContext, double tileLeft, double tileTop, SBrush brush)
        {
            if (Debug)
            {
                var b = new SSolidColorBrush(SColor.FromArgb(255, (byte)rand.Next(0, 255), (byte)rand.Next(0, 255), (byte)rand.Next(0, 255)));
                DrawingFunctions.DrawRectangle(drawingContext, b, null, new SRect(tileLeft, tileTop, tileWidth, tileHeight));
            }
            else
            {
                DrawingFunctions.DrawRectangle(drawingContext, brush, null, new SRect(tileLeft, tileTop, tileWidth, tileHeight));
            }
        }

        /// <summary>
        /// Draws the horizontal lines for one tile and returns the clamped row range it covers.
        /// Starting from the top edge of the tile's first row, it adds each row height and draws
        /// that row's bottom border. The table's final row gets the outer pen and every other row
        /// the inner pen. Line length is clipped to the table's right edge: with TableWidth 250,
        /// tileLeft 200 and tileWidth 100, w is 50.
        /// </summary>
        protected (int L, int R) DrawRowBorderLines(IDrawingContext drawingContext, double tileLeft, double tileTop, SPen outerRowBorderPen, SPen innerRowBorderPen)
        {
            double w = tileLeft + tileWidth > TableWidth ? TableWidth - tileLeft : tileWidth;
            double bottom = tileTop + tileHeight;

            double rowTop = tileTop;
            double rowBottom = bottom;
            var rowIndices = ConvertYCoordToRowIndexAndTopEdge(rowTop);
            int firstRow = rowIndices.Index;
            double yCoord = rowIndices.Edge;

            // A negative index from the conversion is clamped to row 0; yCoord still holds the
            // edge the conversion returned.
            firstRow = Math.Max(firstRow, 0);
            int lastRow = ConvertYCoordToRowIndexAndTopEdge(rowBottom).Index;
            // Tiles reaching below the table are limited to the last real row.
            lastRow = Math.Min(lastRow, RowCount - 1);

            // A tile lying wholly right of or below the table draws nothing, but the row range is
            // still returned.
            if (w > 0 && tileTop < TableHeight)
            {
                var hLineLeft = new SPoint(tileLeft, yCoord);
                var hLineRight = new SPoint(tileLeft + w, yCoord);

                // draw row bottom borders
                int lastInnerRow = lastRow == RowCount - 1 ? lastRow - 1 : lastRow;
                for (int i = firstRow; i <= lastInnerRow; i++)
                {
                    double height = GetRowHeight(i);
                    hLineLeft.Y += height;
                    hLineRight.Y += height;
                    // With no inner pen, the y position still advances, so the outer border lands
                    // at the right height.
                    if (innerRowBorderPen != null)
                    {
                        DrawRowBottomBorder(drawingContext, innerRowBorderPen, hLineLeft, hLineRight);
                    }
                }
                // if this tile contains the outer bottom border, draw it
                if (lastRow == RowCount - 1 && outerRowBorderPen != null)
                {
                    double height = GetRowHeight(lastRow);
                    hLineLeft.Y += height;
                    hLineRight.Y += height;
                    DrawRowBottomBorder(drawingContext, outerRowBorderPen, hLineLeft, hLineRight);
                }
            }

            return (firstRow, lastRow);
        }

        /// <summary>
        /// Moves the line up by half the pen thickness so the stroke lies just above the edge,
        /// inside the row: a 2-wide pen at y 40 is drawn at 39 and covers 38 to 40. The three
        /// sibling helpers move top borders down, left borders right and right borders left in the
        /// same way.
        /// </summary>
        protected void DrawRowBottomBorder(IDrawingContext drawingContext, SPen sPen, SPoint hLineLeft, SPoint hLineRight)
        {
            double adjust = sPen.Thickness / 2.0;
            DrawingFunctions.DrawLine(drawingContext, sPen, new SPoint(hLineLeft.X, hLineLeft.Y - adjust), new SPoint(hLineRight.X, hLineRight.Y - adjust));
        }

        protected void DrawRowTopBorder(IDrawingContext drawingContext, SPen pen, SPoint hLineLeft, SPoint hLineRight)
        {
            double adjust = pen.Thickness / 2.0;
            DrawingFunctions.DrawLine(drawingContext, pen, new SPoint(hLineLeft.X, hLineLeft.Y + adjust), new SPoint(hLineRight.X, hLineRight.Y + adjust));
        }

        protected void DrawColumnLeftBorder(IDrawingContext drawingContext, SPen pen, SPoint p1, SPoint p2)
        {
            double adjust = pen.Thickness / 2.0;
            DrawingFunctions.DrawLine(drawingContext, pen, new SPoint(p1.X + adjust, p1.Y), new SPoint(p2.X + adjust, p2.Y));
        }

        protected void DrawColumnRightBorder(IDrawingContext drawingContext, SPen pen, SPoint p1, SPoint p2)
        {
            double adjust = pen.Thickness / 2.0;
            DrawingFunctions.DrawLine(drawingContext, pen, new SPoint(p1.X - adjust, p1.Y), new SPoint(p2.X - adjust, p2.Y));
        }

        /// <summary>
        /// Draws the vertical lines for one tile and returns the column range it found. Both pens
        /// are read unconditionally, so neither may be null. Walking from tableLeft, it adds each
        /// column width and draws an inner line at every right edge inside the tile, stopping once
        /// an edge passes the tile's right side. With tableLeft 0, 50-wide columns and a tile from
        /// 100 to 200 in a table of at least six columns: edges 100, 150 and 200 are drawn,
        /// firstColumn becomes 1, and at edge 250 lastColumn is 4 and the loop breaks.
        /// </summary>
        protected (int L, int R) DrawColumnBorderLines(IDrawingContext drawingContext, double tableLeft, double tableRight, double tileLeft, double tileTop, SPen outerPen, SPen innerPen)
        {
            double tileRight = tileLeft + tileWidth;
            // The tile's bottom is clipped to the table, so a tile wholly below it draws nothing
            // and returns (-1, 0).
            double tileBottom = Math.Min(tileTop + tileHeight, TableHeight);

            double columnLeft = tileLeft;
            double columnRight = tileRight;

            int firstColumn = -1;
            int lastColumn = 0;

            if (tileBottom > tileTop)
            {
                double columnEdge = tableLeft;
                double outerOffset = outerPen.Thickness / 2.0;
                double innerOffset = innerPen.Thickness / 2.0;
                if (tableLeft >= tileLeft && tableLeft <= tileRight)
                {
                    DrawingFunctions.DrawLine(drawingContext, outerPen, new SPoint(tableLeft + outerOffset, tileTop), new SPoint(tableLeft + outerOffset, tileBottom));
                }
                // The loop stops before the last column, whose right edge is the outer border
                // drawn below.
                for (int i = 0; i < ColumnCount - 1; i++)
                {
                    columnEdge += GetColumnWidth(i);
                    if (columnEdge >= columnLeft && columnEdge <= columnRight)
                    {
                        DrawingFunctions.DrawLine(drawingContext, innerPen, new SPoint(columnEdge - innerOffset, tileTop), new SPoint(columnEdge - innerOffset, tileBottom));
                        if (firstColumn < 0)
                        {
                            firstColumn = i;
                        }
                    }
                    lastColumn = i;
                    if (columnEdge > columnRight)
                    {
                        break;
                    }
                }
                if (tableRight >= tileLeft && tableRight <= tileRight)
                {
                    DrawingFunctions.DrawLine(drawingContext, outerPen, new SPoint(tableRight - outerOffset, tileTop), new SPoint(tableRight - outerOffset, tileBottom));
                    // When the table's right edge falls in this tile, the range is extended to the
                    // final column.
                    lastColumn = ColumnCount - 1;
                }
            }

            return (firstColumn, lastColumn);
        }

        /// <summary>
        /// Turns two corner points in any order into a box snapped to whole cells, replaces the
        /// current box with it and shows it. With 50-wide columns from x 0, a drag from x 130 to x
        /// 170 gives firstColumn 2 and lastColumn 3, and the drawn box spans 100 to 200. If the
        /// points lie wholly left or right of the table, it returns before RemoveSelectionBox, so
        /// the previous box stays.
        /// </summary>
        protected virtual void DrawSelectionBox(SPoint pt1, SPoint pt2, SPoint mousePoint)
        {
            var (top, bottom, left, right) = DragFunctions.GetRectSides(pt1, pt2);

            if (top < 0)
            {
                top = 0;
            }
            double tableHeight = TableHeight;
            // Keeps bottom inside the last row, so the row conversion below doesn't land past the
            // table's end.
            if (bottom >= tableHeight)
            {
                bottom = tableHeight - 1;
            }

            // Both snaps are fixed on here, so the display rectangle always follows cell edges.
            bool snapHorizontal = true;
            bool snapVertical = true;

            double drawLeft = left;
            double x0 = GetXCoord(0);
            if (drawLeft >= TableWidth)
            {
                return;
            }
            int firstColumn;
            // A left edge before the first column is clamped to column 0.
            if (drawLeft < x0)
            {
                drawLeft = x0;
                firstColumn = 0;
            }
            else
            {
                firstColumn = ConvertXCoordToColumnIndex(drawLeft);
                if (snapHorizontal)
                {
                    drawLeft = GetXCoord(firstColumn);
                }
            }

            double drawRight = right;
            if (drawRight < x0)
            {
                return;
            }
            // Clamped one unit inside the table so the conversion yields the last column.
            if (drawRight >= TableWidth)
            {
                drawRight = TableWidth - 1;
            }

            int lastColumn = ConvertXCoordToColumnIndex(drawRight);
            if (snapHorizontal)
            {
                drawRight = GetXCoord(lastColumn) + GetColumnWidth(lastColumn);
            }

            // The old box is removed only after the early returns, so a rejected rectangle never
            // clears the selection.
            RemoveSelectionBox();

            int firstRow = ConvertYCoordToRowIndex(top);
            int lastRow = ConvertYCoordToRowIndex(bottom);

            if (snapVertical)
            {
                top = GetYCoord(firstRow);
                bottom = GetYCoord(lastRow) + GetRowHeight(lastRow);
            }

            // The raw rectangle built from the input points is kept beside the snapped display
            // rectangle.
            var selectionBoxRect = new SRect(pt1, pt2);
            var displayRect = new SRect(drawLeft, top, drawRight - drawLeft, bottom - top);
            TableSelectionBox selectionBox = new TableSelectionBox(selectionBoxRect, displayRect, firstColumn, lastColumn, SelectionBoxZIndex, this);

            var selectionBoxDC = selectionBox.RenderOpen();
            // Rows is the contiguous range firstRow to lastRow; Copy walks it in this order.
            List<int> rows = new List<int>();
            for (int i = firstRow; i <= lastRow; i++)
            {
                rows.Add(i);
            }
            selectionBox.Rows = rows;
            // Fill and border go into the same drawing context, which must be closed before the
            // manager shows the box.
            DrawingFunctions.DrawRoundedRectangle(selectionBoxDC, Theme.Current.HighlightBrush, null, displayRect, SelectionBoxManager.SelectionBoxReducedCornerRadius, SelectionBoxManager.SelectionBoxReducedCornerRadius);
            DrawingFunctions.DrawRoundedRectangle(selectionBoxDC, null, Theme.Current.HighlightBorderPen, displayRect, SelectionBoxManager.SelectionBoxReducedCornerRadius, SelectionBoxManager.SelectionBoxReducedCornerRadius);
            selectionBoxDC.Close();

            SelectionBoxManager.Current.ShowSelectionBox(selectionBox);
        }

        /// <summary>
        /// The override must return void, so it bridges to the awaitable VirtualTableMouseMove,
        /// which subclasses can also call.
        /// </summary>
        protected override async void OnMouseMove(object sender, SimpleMouseEventArgs e)
        {
            await VirtualTableMouseMove(sender, e);
        }

        /// <summary>
        /// Handles three states: an active drag advances, a press with a pending drag action may
        /// start a drag, and a plain hover sets a resize cursor over a selection box edge.
        /// </summary>
        protected async Task VirtualTableMouseMove(object sender, SimpleMouseEventArgs e)
        {
            // While the auto-scroll loop is waiting, it polls the pointer itself, so this event
            // adds nothing.
            if (dragAutoScrolling)
            {
                return;
            }
            if (dragging)
            {
                await DoDrag();
            }
            else
            {
                SPoint mousePosition = e.GetPosition((SimpleFrameworkElement)sender);
                if (e.LeftButton == SimpleMouseButtonState.Pressed)
                {
                    // only start the drag if it's a distance greater than a threshold - otherwise we're just registering mouse jitters
                    if(virtualTableDragAction != VirtualTableDragAction.None)
                    {
                        // Movement along either axis beyond the platform's minimum drag distance
                        // counts as a drag.
                        if (Math.Abs(mousePosition.X - lastClickPt.X) > WindowInterface.Current.MinimumHorizontalDragDistance ||
                            Math.Abs(mousePosition.Y - lastClickPt.Y) > WindowInterface.Current.MinimumVerticalDragDistance)
                        {
                            await StartDrag(mousePosition);
                        }
                    }
                }
                else
                {
                    // set the cursor depending on the action we can perform
                    if (VirtualTable.IsOnSelectionBox(mousePosition))
                    {
                        TableSelectionBox? selectionBox = SelectionBoxManager.Current.Box as TableSelectionBox;
                        if(selectionBox != null)
                        {
                            RectEdge edge = DragFunctions.GetRectangleResizeEdge(selectionBox.DrawnRect, mousePosition);
                            if(edge == RectEdge.Left || edge == RectEdge.Right)
                            {
                                Cursor = SCursorType.SizeWE;
                            }
                            else if(edge == RectEdge.Top || edge == RectEdge.Bottom)
                            {
                                Cursor = SCursorType.SizeNS;
                            }
                            else if(edge == RectEdge.TopLeft || edge == RectEdge.BottomRight)
                            {
                                Cursor = SCursorType.SizeNWSE;
                            }
                            else if (edge == RectEdge.TopRight || edge == RectEdge.BottomLeft)
                            {
                                Cursor = SCursorType.SizeNESW;
                            }
                            else 
                            {
                                Cursor = SCursorType.Default;
                            }
                        }
                        else
                        {
                            Cursor = SCursorType.Default;
                        }
                    }
                    else
                    {
                        Cursor = SCursorType.Default;
                    }
                }
            }
        }

        protected override void OnMouseLeave(object sender, SimpleMouseEventArgs e)
        {
            // restore the cursor when we leave this control
            Cursor = SCursorType.Default;
        }

        /// <summary>
        /// Marks the drag active and captures the mouse until EndDrag releases it. lastDragPt
        /// starts at the current point, so the first step's scroll direction is measured from
        /// there.
        /// </summary>
        async Task StartDrag(SPoint pt)
        {
            dragging = true;
            CaptureMouse();
            lastDragPt = pt;
            await DoDrag();
        }

        /// <summary>
        /// Clears all drag state; mouse up calls this when a drag was active and then marks the
        /// event handled.
        /// </summary>
        void EndDrag()
        {
            dragging = false;
            dragAutoScrolling = false;
            virtualTableDragAction = VirtualTableDragAction.None;
            ReleaseMouseCapture();
        }

        /// <summary>
        /// Runs one drag step, and keeps repeating while the step scrolled the view. Each step
        /// reads the live pointer position, so scrolling continues even when no mouse events
        /// arrive. Releasing the left button ends the loop at once; that return skips the reset at
        /// the end, so dragAutoScrolling stays as it was until EndDrag clears it on mouse up.
        /// </summary>
        async Task DoDrag()
        {
            while (true)
            {
                if (InputInterface.Current.MouseLeftButtonState != SimpleMouseButtonState.Pressed)
                {
                    return;
                }
                bool autoScrollRequired = false;
                SPoint mousePosition = GetRelativeMousePosition();

                switch (virtualTableDragAction)
                {
                    case VirtualTableDragAction.DrawSelectionBox:
                        // A new box is anchored at the mouse-down point, with the pointer as its
                        // other corner.
                        autoScrollRequired = ScrollAndDrawSelectionBox(lastClickPt, mousePosition, mousePosition);
                        break;
                    case VirtualTableDragAction.ResizeSelectionBox:
                        if (SelectionBoxManager.Current.Box != null)
                        {
                            TableSelectionBox? selectionBox = SelectionBoxManager.Current.Box as TableSelectionBox;
                            if (selectionBox != null)
                            {
                                // Resizing starts from the box's stored MouseRect and moves the
                                // grabbed edge to the pointer.
                                var (newRect, newDragEdge) = DragFunctions.RectDragResize(mousePosition, selectionBox.MouseRect, selectionBoxDragEdge);
                                selectionBoxDragEdge = newDragEdge;
                                autoScrollRequired = ScrollAndDrawSelectionBox(newRect.TopLeft, newRect.BottomRight, mousePosition);
                            }
                        }
                        break;
                }
                lastDragPt = mousePosition;
                // A step that didn't scroll ends the loop; further steps come from later mouse
                // moves.
                if (!autoScrollRequired)
                {
                    break;
                }
                // The scrolled frame is rendered before the short delay, so the view keeps
                // updating while the loop runs.
                SimpleGraphicsManager.Current.Render();
                dragAutoScrolling = true;
                await Task.Delay(dragInterval);
            }
            dragAutoScrolling = false;
        }

        /// <summary>
        /// Key presses go through the input manager with this table as the editable element.
        /// </summary>
        protected override void OnKeyDown(object sender, SimpleKeyEventArgs e)
        {
            SimpleInputManager.ProcessEditableElementKeyDown(this, e);
        }

        protected override void OnMouseUp(object sender, SimpleMouseButtonEventArgs e)
        {
            VirtualTableMouseUp(sender, e);
        }

        /// <summary>
        /// A drag in progress ends and consumes the event. A left click without a drag toggles the
        /// selection: if any box is visible it is removed, otherwise the clicked cell is boxed.
        /// Either way the pending drag action is cleared.
        /// </summary>
        protected void VirtualTableMouseUp(object sender, SimpleMouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            if (dragging)
            {
                EndDrag();
                e.Handled = true;
            }
            else
            {
                if(e.ChangedButton == SMouseButton.Left)
                {
                    if (SelectionBoxManager.Current.IsVisible)
                    {
                        RemoveSelectionBox();
                    }
                    else
                    {
                        // this is a single click on the left.
                        SPoint mousePosition = e.GetPosition((SimpleFrameworkElement)sender);
                        int r = ConvertYCoordToRowIndex(mousePosition.Y);
                        int c = ConvertXCoordToColumnIndex(mousePosition.X);
                        // Both indices are checked against the table, since the conversions can
                        // return values outside it.
                        if (r >= 0 && r < RowCount && c >= 0 && c < ColumnCount && Selectable)
                        {
                            DrawSelectionBoxOnCell(r, c);
                        }
                    }
                }
                virtualTableDragAction = VirtualTableDragAction.None;
            }
        }

        /// <summary>
        /// Tests the pointer against whatever box the shared manager shows; unlike
        /// IsSelectionBoxVisible, it doesn't check which table owns the box.
        /// </summary>
        internal static bool IsOnSelectionBox(SPoint pt)
        {
            if (SelectionBoxManager.Current.IsVisible && SelectionBoxManager.Current.Box != null)
            {
                TableSelectionBox? selectionBox = SelectionBoxManager.Current.Box as TableSelectionBox;
                if (selectionBox != null)
                {
                    return DragFunctions.IsOnRectangle(selectionBox.DrawnRect, pt);
                }
            }
            return false;
        }

        protected override void OnMouseDown(object sender, SimpleMouseButtonEventArgs e)
        {
            VirtualTableMouseDown(sender, e);
        }

        /// <summary>
        /// Takes keyboard focus, records the click point and chooses the drag action a later move
        /// would perform. A right-click on a cell sets no drag and opens the context menu. A left
        /// press on a box edge prepares a resize, and any other press prepares a new box.
        /// </summary>
        protected void VirtualTableMouseDown(object sender, SimpleMouseButtonEventArgs e)
        {
            SetKeyboardFocus();
            SPoint pt = e.GetPosition((SimpleFrameworkElement)sender);
            int r = ConvertYCoordToRowIndex(pt.Y);
            int c = ConvertXCoordToColumnIndex(pt.X);

            lastClickPt = pt;
            virtualTableDragAction = VirtualTableDragAction.DrawSelectionBox;
            // Only the lower bounds are checked here; a press beyond the last row or column keeps
            // the DrawSelectionBox action.
            if (r >= 0 && c >= 0)
            {
                bool onSelectionBox = IsOnSelectionBox(pt);
                if (e.RightButton == SimpleMouseButtonState.Pressed)
                {
                    // Right-click, show the mouse down context menu
                    virtualTableDragAction = VirtualTableDragAction.None;
                    // A right-click inside the existing box keeps it and offers the edit commands
                    // for it.
                    if (onSelectionBox)
                    {
                        ShowMouseDownContextMenu(r, c, true, pt);
                        e.Handled = true;
                        return;
                    }
                    RemoveSelectionBox();
                    if (CreateSelectionBoxOnRightClick)
                    {
                        DrawSelectionBoxOnCell(r, c);
                        ShowMouseDownContextMenu(r, c, true, pt);
                        e.Handled = true;
                        return;
                    }
                    ShowMouseDownContextMenu(r, c, false, pt);
                    e.Handled = true;
                    return;
                }
                // RectEdge.None means the press was inside the box but not on a resize edge, so
                // dragging draws a fresh box.
                if (onSelectionBox && SelectionBoxManager.Current.Box != null)
                {
                    TableSelectionBox? selectionBox = SelectionBoxManager.Current.Box as TableSelectionBox;
                    if(selectionBox != null)
                    {
                        selectionBoxDragEdge = DragFunctions.GetRectangleResizeEdge(selectionBox.DrawnRect, pt);
                        if (selectionBoxDragEdge == RectEdge.None)
                        {
                            virtualTableDragAction = VirtualTableDragAction.DrawSelectionBox;
                        }
                        else
                        {
                            virtualTableDragAction = VirtualTableDragAction.ResizeSelectionBox;
                        }
                    }
                }
            }
            // Non-selectable tables never start a drag, whatever was chosen above.
            if (!Selectable)
            {
                virtualTableDragAction = VirtualTableDragAction.None;
            }
        }

        /// <summary>
        /// Boxes one cell by passing its top-left corner and a far corner one unit inside it. A
        /// cell at (100, 40) sized 50 by 20 gives (149, 59), so the far corner converts to the same
        /// cell and not the next one.
        /// </summary>
        void DrawSelectionBoxOnCell(int row, int col)
        {
            double top = GetYCoord(row);
            double left = GetXCoord(col);
            var (width, height) = GetCellSize(row, col);
            SPoint pt1 = new SPoint(left, top);
            ScrollAndDrawSelectionBox(pt1, new SPoint(left + width - 1, top + height - 1), pt1);
        }

        /// <summary>
        /// While dragging, scrolls toward a point pushed 30 units horizontally and 20 vertically
        /// past the pointer in the direction it moved. Moving from x 200 to 210 targets x 240, and
        /// on an axis with no movement the pointer itself is the target. It then redraws the box
        /// and returns whether the viewport moved, which decides if DoDrag loops again.
        /// </summary>
        bool ScrollAndDrawSelectionBox(SPoint pt1, SPoint pt2, SPoint mousePoint)
        {
            bool dragAutoScrolled = false;
            if (dragging)
            {
                var scrollPoint = new SPoint();
                if (mousePoint.X < lastDragPt.X)
                {
                    scrollPoint.X = mousePoint.X - 30;
                }
                else if (mousePoint.X > lastDragPt.X)
                {
                    scrollPoint.X = mousePoint.X + 30;
                }
                else
                {
                    scrollPoint.X = mousePoint.X;
                }
                if (mousePoint.Y < lastDragPt.Y)
                {
                    scrollPoint.Y = mousePoint.Y - 20;
                }
                else if (mousePoint.Y > lastDragPt.Y)
                {
                    scrollPoint.Y = mousePoint.Y + 20;
                }
                else
                {
                    scrollPoint.Y = mousePoint.Y;
                }
                Delta2D delta = ScrollTowardsPoint(scrollPoint, false);
                dragAutoScrolled = delta.X != 0 || delta.Y != 0;
            }
            DrawSelectionBox(pt1, pt2, mousePoint);
            return dragAutoScrolled;
        }

        /// <summary>
        /// The scroll extent of the canvas is the table's own size.
        /// </summary>
        public override double ContentWidth
        {
            get { return TableWidth; }
        }

        public override double ContentHeight
        {
            get { return TableHeight; }
        }

        /// <summary>
        /// Handled events are skipped; horizontal events scroll sideways and all others scroll
        /// vertically by the event's delta.
        /// </summary>
        void VirtualTableScroll(object sender, ScrollableElementEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            if (e.ScrollEventType == ScrollableElementEventType.Horizontal)
            {
                ScrollHorizontal(e.Delta);
            }
            else
            {
                ScrollVertical(e.Delta);
            }
        }

        /// <summary>
        /// Keeps ViewportTop within 0 to TableHeight minus ViewportHeight, or 0 when the table is
        /// shorter than the view. With TableHeight 1000, ViewportHeight 300 and top 650, a distance
        /// of +100 stops at 700. Tiles are rebuilt only if the top actually changed.
        /// </summary>
        internal void ScrollVertical(double distance)
        {
            if (Cmp.EQ(distance, 0))
            {
                return;
            }
            double oldTop = ViewportTop;
            double maxTop = Math.Max(0, TableHeight - ViewportHeight);
            if (ViewportTop + distance > maxTop)
            {
                ViewportTop = maxTop;
            }
            else if (ViewportTop + distance < 0)
            {
                ViewportTop = 0;
            }
            else
            {
                ViewportTop = ViewportTop + distance;
            }
            if (oldTop != ViewportTop)
            {
                AddRemoveTiles();
            }
        }

        internal void ScrollHorizontal(double distance)
        {
            if (Cmp.EQ(distance, 0))
            {
                return;
            }
            double oldLeft = ViewportLeft;
            // Allows 20 units of scroll beyond the table's right edge: TableWidth 800 and
            // ViewportWidth 500 give a maximum left of 320.
            double tableWidth = TableWidth + 20;
            double maxScrollLeft = Math.Max(0, tableWidth - ViewportWidth);
            if (ViewportLeft + distance > maxScrollLeft)
            {
                ViewportLeft = maxScrollLeft;
            }
            else if (ViewportLeft + distance < 0)
            {
                ViewportLeft = 0;
            }
            else
            {
                ViewportLeft = ViewportLeft + distance;
            }
            if (oldLeft != ViewportLeft)
            {
                AddRemoveTiles();
            }
        }

        protected override void OnScroll(object sender, ScrollableElementEventArgs e)
        {
            VirtualTableScroll(sender, e);
        }

        /// <summary>
        /// Only a right-click on a selection box gets a menu here, with Cut, Copy and Paste each
        /// added only when the input manager reports it can run. The gesture texts are labels only,
        /// and an empty menu is never opened.
        /// </summary>
        protected virtual void ShowMouseDownContextMenu(int row, int col, bool onSelectionBox, SPoint clickPoint)
        {
            if (onSelectionBox)
            {
                SimpleContextMenu cm = new SimpleContextMenu(this);
                if (SimpleInputManager.CanCut)
                {
                    SimpleMenuItem menuItem = new SimpleMenuItem();
                    menuItem.Header = "Cut";
                    menuItem.Click += (o, e) => SimpleInputManager.Cut();
                    menuItem.InputGestureText = "Ctrl+X";
                    cm.Items.Add(menuItem);
                }
                if (SimpleInputManager.CanCopy)
                {
                    SimpleMenuItem menuItem = new SimpleMenuItem();
                    menuItem.Header = "Copy";
                    menuItem.Click += (o, e) => SimpleInputManager.Copy();
                    menuItem.InputGestureText = "Ctrl+C";
                    cm.Items.Add(menuItem);
                }
                if (SimpleInputManager.CanPaste)
                {
                    SimpleMenuItem menuItem = new SimpleMenuItem();
                    menuItem.Header = "Paste";
                    menuItem.Click += (o, e) => SimpleInputManager.Paste();
                    menuItem.InputGestureText = "Ctrl+V";
                    cm.Items.Add(menuItem);
                }
                if (cm.Items.Count > 0)
                {
                    cm.Open();
                }

            }
        }


        /// <summary>
        /// Removes whatever box the shared manager is showing, even one belonging to another table.
        /// </summary>
        protected virtual void RemoveSelectionBox()
        {
            if (SelectionBoxManager.Current.IsVisible)
            {
                SelectionBoxManager.Current.RemoveSelectionBox();
            }
        }

        /// <summary>
        /// Removes one visual from its cell's list and drops the key when the list empties, so a
        /// later AddCellVisuals creates fresh visuals for that cell.
        /// </summary>
        void DeleteCachedVisual(TableCellVisual visual)
        {
            string hash = CreateHashKey(visual.Row, visual.Col);
            List<TableCellVisual>? visualList;
            if(visualCache.TryGetValue(hash, out visualList))
            {
                if (visualList.Remove(visual))
                {
                    if (visualList.Count == 0)
                    {
                        visualCache.Remove(hash);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the cell's whole entry without detaching its visuals; RemoveContentInCell detaches
        /// them itself.
        /// </summary>
        void RemoveCachedVisuals(int row, int col)
        {
            string hash = CreateHashKey(row, col);
            visualCache.Remove(hash);
        }

        /// <summary>
        /// Returns the cached list itself, or null when the cell has none.
        /// </summary>
        internal List<TableCellVisual>? GetCachedVisuals(int row, int col)
        {
            string hash = CreateHashKey(row, col);
            List<TableCellVisual>? visuals;
            visualCache.TryGetValue(hash, out visuals);
            return visuals;
        }

        /// <summary>
        /// Replaces any list already stored for the cell.
        /// </summary>
        void AddCachedVisual(int row, int col, List<TableCellVisual> visuals)
        {
            string hash = CreateHashKey(row, col);
            visualCache[hash] = visuals;
        }

        /// <summary>
        /// Visits every row of every tile in every tile column and clears that row's cell in the
        /// given column.
        /// </summary>
        void RemoveContentInColumn(int col)
        {
            TileColumn? column = firstColumn;
            while (column != null)
            {
                Tile? tile = column.First;
                while (tile != null)
                {
                    for (int row = tile.FirstRow; row <= tile.LastRow; row++)
                    {
                        RemoveContentInCell(row, col);
                    }
                    tile = tile.Next;
                }
                column = column.Next;
            }
        }

        /// <summary>
        /// Order matters here. The cache entry goes first, then each visual is detached from all
        /// its tiles, then it is removed from the canvas. Calling base.RemoveVisual skips this
        /// class's override, whose per-visual cache cleanup has already been done for the whole
        /// cell at once.
        /// </summary>
        void RemoveContentInCell(int row, int col)
        {
            // find the visuals the cell contains
            List<TableCellVisual>? visuals = GetCachedVisuals(row, col);
            if (visuals == null)
            {
                return;
            }

            RemoveCachedVisuals(row, col);

            // now  loop through the backing tiles, removing it from the tiles
            foreach (TableCellVisual visual in visuals)
            {
                foreach (Tile tile in visual.tiles)
                {
                    tile.Remove(visual);
                }
                visual.tiles.Clear();
            }

            // finally remove the visual from the VisualCanvas
            foreach (TableCellVisual visual in visuals)
            {
                base.RemoveVisual(visual);
            }
        }

        /// <summary>
        /// Keeps the cache in step when the canvas removes a single cell visual.
        /// </summary>
        protected override void RemoveVisual(TileVisual visual)
        {
            base.RemoveVisual(visual);
            TableCellVisual? cellVisual = visual as TableCellVisual;
            if (cellVisual != null)
            {
                DeleteCachedVisual(cellVisual);
            }
        }

        /// <summary>
        /// Letters separate the two numbers, so (1, 23) gives "r1c23" and (12, 3) gives "r12c3",
        /// and the two keys differ.
        /// </summary>
        internal static string CreateHashKey(int row, int col)
        {
            return "r" + row.ToString() + "c" + col.ToString();
        }

        /// <summary>
        /// Maps each signed value to a non-negative one (0 to 0, -1 to 1, 1 to 2, -2 to 3), pairs
        /// the two results and halves the pair, then makes the result negative when the signs
        /// differ. For a 2 and b 1: a1 is 4 and b1 is 2, giving (16 + 4 + 2) / 2 = 11. For a -1 and
        /// b 1: a1 is 1 and b1 is 2, giving (1 + 4) / 2 = 2, which returns -3.
        /// </summary>
        internal static long CreateHashKeyLong(int a, int b)
        {
            // save both as UInt
            ulong a1 = (ulong)(a >= 0 ? 2L * a : -2L * a - 1L);
            ulong b1 = (ulong)(b >= 0 ? 2L * b : -2L * b - 1L);

            // calculte the hash
            long c = (long)((a1 >= b1 ? a1 * a1 + a1 + b1 : a1 + b1 * b1) / 2);

            // possibly negate
            if (a < 0 && b < 0 || a >= 0 && b >= 0)
            {
                return c;
            }
            return -c - 1;
        }

        /// <summary>
        /// For each tile, adds the given column's cell in every row the tile spans, but only where
        /// the cell's horizontal content bounds strictly overlap the tile column. With a column
        /// from 400 to 600, content spanning 590 to 650 is added, while content spanning 600 to 650
        /// only touches the edge and is not.
        /// </summary>
        void AddContentInColumn(int col)
        {
            // we go through the existing columns in order
            TileColumn? column = firstColumn;
            while (column != null)
            {
                // left edge of current column
                double columnLeft = column.Left;
                // right edge of current column
                double columnRight = columnLeft + tileWidth;
                // first tile of the column
                Tile? tile = column.First;
                while (tile != null)
                {
                    // loop through the rows of the tile
                    for (int row = tile.FirstRow; row <= tile.LastRow; row++)
                    {

                        var (cellLeft, cellRight) = GetCellHorizontalContentBounds(row, col);
                        if (cellRight > columnLeft && cellLeft < columnRight)
                        {
                            // the content is on the screen - draw it out.
                            AddCellVisuals(tile, row, col);
                        }
                    }
                    tile = tile.Next;
                }
                column = column.Next;
            }
        }

        /// <summary>
        /// Creates the cell's visuals on first use and caches them only if there are any, so a cell
        /// with no visuals runs CreateCellVisuals on every call. RefCount is read after tile.Add,
        /// and only a count of 1 adds the visual to the canvas. A visual spread over several tiles
        /// is therefore added once, when the first tile takes it.
        /// </summary>
        protected void AddCellVisuals(Tile tile, int row, int col)
        {
            List<TableCellVisual>? cellVisuals = GetCachedVisuals(row, col);
            if (cellVisuals == null)
            {
                cellVisuals = CreateCellVisuals(row, col);
                if (cellVisuals.Count > 0)
                {
                    AddCachedVisual(row, col, cellVisuals);
                }
            }

            foreach (TileVisual cellVisual in cellVisuals)
            {
                tile.Add(cellVisual);
                if (cellVisual.RefCount == 1)
                {
                    AddVisual(cellVisual);
                }
            }
        }

        /// <summary>
        /// Adds one cell to every tile its content rectangle overlaps. It walks tile columns left
        /// to right and tiles top to bottom, stopping early once the content's right or bottom edge
        /// falls within the current column or tile. That early exit relies on columns being linked
        /// in ascending Left and tiles in ascending Top.
        /// </summary>
        void AddContentInCell(int row, int col)
        {
            var (cellLeft, cellRight) = GetCellHorizontalContentBounds(row, col);
            var (cellTop, cellBottom) = GetCellVerticalContentBounds(row, col);

            TileColumn? column = firstColumn;
            while (column != null)
            {
                double columnLeft = column.Left;
                double columnRight = columnLeft + tileWidth;
                if (cellRight > columnLeft && cellLeft < columnRight)
                {
                    // this column contains part of the cell's content - go through it
                    Tile? tile = column.First;
                    while (tile != null)
                    {
                        double tileTop = tile.Top;
                        double tileBottom = tileTop + tileHeight;
                        if (cellTop < tileBottom && cellBottom > tileTop)
                        {
                            // this tile happens to contain it - draw that puppy
                            AddCellVisuals(tile, row, col);
                        }
                        if (cellBottom <= tileBottom)
                        {
                            break;
                        }
                        tile = tile.Next;
                    }
                }
                if (cellRight <= columnRight)
                {
                    break;
                }
                column = column.Next;
            }
        }

        /// <summary>
        /// Empty here; subclasses override these hooks to redraw a cell or a column.
        /// </summary>
        internal virtual void RefreshCell(int row, int col)
        {

        }
        internal virtual void RefreshColumn(int col)
        {

        }

        #region IEditableElement Methods

        /// <summary>
        /// Undo and Redo have no effect for tables.
        /// </summary>
        public void Undo()
        {

        }
        public void Redo()
        {

        }

        /// <summary>
        /// Cutting and pasting are off in the base class; subclasses override these together with
        /// Cut and Paste.
        /// </summary>
        public virtual bool CanCut
        {
            get { return false; }
        }

        /// <summary>
        /// Copy is offered only while the visible box belongs to this table.
        /// </summary>
        public virtual bool CanCopy
        {
            get { return IsSelectionBoxVisible(); }
        }

        public virtual bool CanPaste
        {
            get { return false; }
        }
        /// <summary>
        /// True only when the shared manager shows a table box whose parent is this instance.
        /// </summary>
        protected bool IsSelectionBoxVisible()
        {
            if (SelectionBoxManager.Current.IsVisible && SelectionBoxManager.Current.Box != null)
            {
                TableSelectionBox? selectionBox = SelectionBoxManager.Current.Box as TableSelectionBox;
                if (selectionBox != null)
                {
                    return selectionBox.parent == this;
                }
            }
            return false;
        }
        public virtual void Cut()
        {
            // To be implemented by subclass
        }

        /// <summary>
        /// Writes the box's cells as text, with tabs between columns and a new line between rows. A
        /// box over rows 2 and 3 and columns 0 to 1 yields "a", tab, "b", newline, "c", tab, "d".
        /// Values are read through the box's parent table, so the text comes from the table that
        /// owns the box.
        /// </summary>
        public virtual void Copy()
        {
            if (!SelectionBoxManager.Current.IsVisible || SelectionBoxManager.Current.Box == null)
            {
                return;
            }
            TableSelectionBox? selectionBox = SelectionBoxManager.Current.Box as TableSelectionBox;
            if (selectionBox == null)
            {
                return;
            }
            System.Text.StringBuilder sb = new();
            int rowsProcessed = 0;
            foreach (int row in selectionBox.Rows)
            {
                if (rowsProcessed > 0)
                {
                    sb.AppendLine();
                }
                int colsProcessed = 0;
                for (int col = selectionBox.FirstColumn; col <= selectionBox.LastColumn; col++)
                {
                    if (colsProcessed > 0)
                    {
                        sb.Append("\t");
                    }
                    sb.Append(selectionBox.parent.GetCellValue(row, col));
                    colsProcessed++;
                }
                rowsProcessed++;
            }

            WindowInterface.Current.ClipboardSetDataObject(sb.ToString(), true);
        }

        public virtual void Paste()
        {
            // To be implemented by subclass
        }

        /// <summary>
        /// These interface members are not virtual, so subclasses cannot override them; keys routed
        /// here through OnKeyDown leave the table and its selection unchanged.
        /// </summary>
        public void MoveUpByParagraph(bool select)
        {
            // ignored
        }

        public void MoveUpByLine(bool select)
        {
            // ignored
        }

        public void MoveDownByParagraph(bool select)
        {
            // ignored
        }

        public void MoveDownByLine(bool select)
        {
            // ignored
        }

        public void MoveLeftByWord(bool select)
        {
            // ignored
        }

        public void MoveLeftByCharacter(bool select)
        {
            // ignored
        }

        public void MoveRightByWord(bool select)
        {
            // ignored
        }

        public void MoveRightByCharacter(bool select)
        {
            // ignored
        }

        public void MoveToWindowTop(bool select)
        {
            // ignored
        }

        public void MoveToColumnStart(bool select)
        {
            // ignored
        }

        public void MoveUpByPage(bool select)
        {
            // ignored
        }

        public void MoveToWindowBottom(bool select)
        {
            // ignored
        }

        public void MoveToColumnEnd(bool select)
        {
            // ignored
        }

        public void MoveDownByPage(bool select)
        {
            // ignored
        }

        public void MoveToDocumentEnd(bool select)
        {
            // ignored
        }

        public void MoveToLineEnd(bool select)
        {
            // ignored
        }

        public void MoveToDocumentStart(bool select)
        {
            // ignored
        }

        public void MoveToLineStart(bool select)
        {
            // ignored
        }

        /// <summary>
        /// Selection comes only from the mouse paths above; there is no keyboard select-all.
        /// </summary>
        public void SelectAll()
        {
            // ignored
        }

        /// <summary>
        /// Text-editing input has no effect, because cells are not edited through this interface in
        /// the base class.
        /// </summary>
        public void InputShiftBackspace()
        {
            // ignored
        }

        public void InputDeletePreviousWord()
        {
            // ignored
        }

        public void InputBackspace()
        {
            // ignored
        }

        public void InputDeleteNextWord()
        {
            // ignored
        }

        public void InputDelete()
        {
            // ignored
        }

        public void InputEnterLineBreak()
        {
            // ignored
        }

        public void InputEnterParagraphBreak()
        {
            // ignored
        }

        public void InputShiftSpace()
        {
            // ignored
        }

        public void InputSpace()
        {
            // ignored
        }

        public void InputTabBackward()
        {
            // ignored
        }

        public void InputTabForward()
        {
            // ignored
        }

        public void InputToggleInsert()
        {
            // ignored
        }
        #endregion
    }
}
