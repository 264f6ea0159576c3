/*
 * Renders the body of a virtual table as tiles and per-cell visuals. Row heights, cell contents
 * and styles come from a RowSet, and column widths and positions from the owning ReadOnlyTable.
 * CreateTile paints one tile's background and grid lines and then builds its cell visuals.
 * CreateCellVisuals draws a cell and can widen columns or heighten rows to fit its content,
 * raising flags that RedrawCanvas checks to rebuild. Row Y lookups walk from a cached row and top
 * pair that CreateTile moves and height changes keep consistent. Mouse input goes to the table
 * first and reaches the virtual table only when unhandled.
 */
using SimpleFramework.Input;
using SimpleFramework.Media;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SimpleFramework.Controls;

internal class TableBodyBase : VirtualTable
{
    /// <summary>
    /// Owning table; supplies the column set, column positions and widths, the header, and the
    /// mouse handlers this body forwards to.
    /// </summary>
    protected ReadOnlyTable table;
    /// <summary>
    /// Visual of the dotted column-resize line; null when no line is shown.
    /// </summary>
    private TileVisual resizeLineVisual;
    /// <summary>
    /// One transform shared by every resize line, so MoveResizingLine only has to change its X.
    /// </summary>
    private STranslateTransform resizeLineTranslate;
    /// <summary>
    /// The single mouse-over overlay; it is replaced on each new highlight and hidden by opacity
    /// rather than removed.
    /// </summary>
    private TileVisual rowHighlightOverlay;
    internal SBrush RowHighlightBrush;
    /// <summary>
    /// Added to every row offset in fixed-height mode; at zero the first row starts at y 0.
    /// </summary>
    protected const double tableTop = 0;
    internal SGlyphTypeface typeface;
    internal System.Globalization.CultureInfo culture;
    internal int fontSize;
    internal SBrush ForegroundBrush;
    internal SBrush BackgroundInternalBrush;
    /// <summary>
    /// Used for both left and right padding unless a cell style gives a non-negative value.
    /// </summary>
    internal double CellXPadding = 4;
    /// <summary>
    /// Passed as both top and bottom padding to text, image and dynamic image drawing.
    /// </summary>
    internal double CellYPadding = 2;
    internal TableSelectionMode SelectionMode = TableSelectionMode.ByCell;
    internal SPen ColumnPen;
    internal SPen RowPen;
    internal SPen HighlightPen;
    internal SPen columnResizePen;
    /// <summary>
    /// Set when a cell's content widened a column in this pass; from then on text and image cells
    /// are created measure-only until RedrawCanvas clears it.
    /// </summary>
    internal bool columnWidthChanged;
    /// <summary>
    /// Same as columnWidthChanged, but for rows grown to fit content in variable-height mode.
    /// </summary>
    internal bool rowHeightChanged;
    internal readonly RowSet rowSet;
    /// <summary>
    /// Row currently highlighted under the mouse, or -1 when none.
    /// </summary>
    internal int lastMouseOverRow = -1;

    /// <summary>
    /// A row index paired with that row's top Y. It is the start point for the walks in
    /// ConvertYCoordToRowIndexAndTopEdge and GetYCoord, so a lookup near the cached row takes only
    /// a few steps.
    /// </summary>
    private class RowCoordCache
    {
        internal int row;
        internal double rowY;
        internal RowCoordCache(int row, double rowY)
        {
            this.row = row;
            this.rowY = rowY;
        }
        internal void Update(int row, double rowY)
        {
            this.row = row;
            this.rowY = rowY;
        }
    }

    /// <summary>
    /// Rule: rowY must equal the sum of the heights of all rows above row; UpdateRowPositionCache
    /// keeps this true when a row above grows.
    /// </summary>
    private RowCoordCache rowYcoordCache;

    /// <summary>
    /// height of each row.
    /// </summary>
    protected double DefaultRowHeight => rowSet.DefaultRowHeight;

    internal override double TableHeight => rowSet.TableHeight;

    internal override double TableWidth => table.TableWidth;

    protected override int RowCount => rowSet.RowCount;

    protected override int ColumnCount => table.ColumnSet.Columns.Length;

    /// <summary>
    /// Sets the default look and forwards MouseUp and MouseLeave straight to the table. The cache
    /// starts at row 0 with top 0, which matches tableTop.
    /// </summary>
    internal TableBodyBase(ReadOnlyTable table, RowSet rowSet)
    {
        this.table = table;
        this.rowSet = rowSet;
        resizeLineTranslate = GraphicsInterface.Current.CreateTranslateTransform();
        typeface = Theme.Current.TableGlyphTypeface;
        culture = System.Globalization.CultureInfo.InvariantCulture;
        fontSize = 11;
        ForegroundBrush = SBrushes.Black;
        BackgroundInternalBrush = new SSolidColorBrush(SKnownColor.White);
        // Grid pens are one device pixel thick: columns by pixel width, rows by pixel height.
        ColumnPen = new SPen(new SSolidColorBrush(SColor.FromRgb(167, 167, 167)), SimpleGraphicsInterface.PixelWidth);
        RowPen = new SPen(new SSolidColorBrush(SColor.FromRgb(159, 159, 159)), SimpleGraphicsInterface.PixelHeight);
        HighlightPen = new SPen();
        HighlightPen.Thickness = 1;
        HighlightPen.Brush = new SSolidColorBrush(SKnownColor.LightSkyBlue);
        // Opacity is set on the brush itself, so it fades the whole highlight line.
        HighlightPen.Brush.Opacity = 0.8;
        RowHighlightBrush = new SSolidColorBrush(SKnownColor.LightSkyBlue);
        RowHighlightBrush.Opacity = 0.1;
        columnResizePen = new SPen();
        columnResizePen.Thickness = 1;
        columnResizePen.DashStyle = SDashStyles.Dot;
        columnResizePen.Brush = new SSolidColorBrush(SKnownColor.Orange);
        columnResizePen.Brush.Opacity = 0.4;

        MouseUp += table.TableMouseUp;
        MouseLeave += table.TableMouseLeave;
        rowYcoordCache = new RowCoordCache(0, 0);
    }
    /// <summary>
    /// The cell's text value is whatever CellContent.ToString returns.
    /// </summary>
    protected override string GetCellValue(int row, int col)
    {
        return GetCellContent(row, col).ToString();
    }

    /// <summary>
    /// The table gets the press first; if it marks the event handled, VirtualTableMouseDown is
    /// skipped.
    /// </summary>
    protected override void OnMouseDown(object sender, SimpleMouseButtonEventArgs e)
    {
        table.TableMouseDown(sender, e);
        if (e.Handled)
        {
            return;
        }
        VirtualTableMouseDown(sender, e);
    }

    /// <summary>
    /// Same order as mouse down: the virtual table's move handling is awaited only when the table
    /// left the event unhandled.
    /// </summary>
    protected override async void OnMouseMove(object sender, SimpleMouseEventArgs e)
    {
        table.TableMouseMove(sender, e);
        if (e.Handled)
            return;

        await VirtualTableMouseMove(sender, e);
    }

    /// <summary>
    /// Builds the tile whose top-left is (tileLeft, tileTop), sized tileWidth by tileHeight. The
    /// background and grid go into one background-layer visual, and cell visuals are added to the
    /// tile afterwards.
    /// </summary>
    protected override Tile CreateTile(double tileLeft, double tileTop)
    {
        TileVisual tileVisual = new TileVisual((int)VirtualCanvasLayers.Background);

        var drawingContext = tileVisual.RenderOpen();

        var tileRight = tileLeft + tileWidth;
        double tileWidthClipped;
        // Keeps the part of the tile that lies inside the table's width. Example: TableWidth 250,
        // tileLeft 200, tileWidth 100 gives 50. A tile starting right of the table gets a
        // non-positive width, which skips the row lines below.
        if (tileLeft + tileWidth > TableWidth)
        {
            tileWidthClipped = TableWidth - tileLeft;
        }
        else
        {
            tileWidthClipped = tileWidth;
        }
        var tileBottom = tileTop + tileHeight;

        // In debug mode each tile gets a random solid colour so tile edges can be seen, in place
        // of the normal background.
        if (Debug)
        {
            SSolidColorBrush testBk = new SSolidColorBrush(SColor.FromArgb(255,
                (byte)rand.Next(0, 255), (byte)rand.Next(0, 255), (byte)rand.Next(0, 255)));
            DrawingFunctions.DrawRectangle(drawingContext, fill: testBk, stroke: null,
                rect: new SRect(tileLeft, tileTop, tileWidth, tileHeight));
        }
        else
        {
            // Splits the tile into the part inside the table extent and the parts beyond its right
            // and bottom edges. Example: TableWidth 250, tileLeft 200, width 100 gives insideWidth
            // 50 and outsideWidth min(300-250, 100) = 50. A tile fully inside gets non-positive
            // outside sizes, so those fills are skipped.
            var insideWidth = Math.Min(TableWidth - tileLeft, tileWidth);
            var insideHeight = Math.Min(TableHeight - tileTop, tileHeight);
            var outsideWidth = Math.Min(tileRight - TableWidth, tileWidth);
            var outsideHeight = Math.Min(tileBottom - TableHeight, tileHeight);


            // fill area inside body with back ground color
            if (insideWidth > 0 && insideHeight > 0)
            {
                DrawingFunctions.DrawRectangle(drawingContext, fill: this.BackgroundInternalBrush, stroke: null,
                    rect: new SRect(tileLeft, tileTop, insideWidth, insideHeight));
            }

            // fill area outside of body with background color
            if (outsideWidth > 0 && insideHeight > 0)
            {
                // Starts the outside fill at the table's right edge when the tile straddles it.
                var left = Math.Max(TableWidth, tileLeft);
                DrawingFunctions.DrawRectangle(drawingContext, fill: this.BackgroundExternalBrush, stroke: null,
                    rect: new SRect(left, tileTop, outsideWidth, insideHeight));
            }

            // Strip below the table's last row, over the columns inside the table width.
            if (insideWidth > 0 && outsideHeight > 0)
            {
                var top = Math.Max(TableHeight, tileTop);
                DrawingFunctions.DrawRectangle(drawingContext, fill: this.BackgroundExternalBrush, stroke: null,
                    rect: new SRect(tileLeft, top, insideWidth, outsideHeight));
            }

            // Corner area that is both right of and below the table.
            if (outsideWidth > 0 && outsideHeight > 0)
            {
                var left = Math.Max(TableWidth, tileLeft);
                var top = Math.Max(TableHeight, tileTop);
                DrawingFunctions.DrawRectangle(drawingContext, fill: this.BackgroundExternalBrush, stroke: null,
                    rect: new SRect(left, top, outsideWidth, outsideHeight));
            }
        }
        var curLeft = tileLeft;
        var curRight = tileRight;
        var curTop = tileTop;
        var curBottom = tileBottom;

        // find rows render

        var (startRow, startRowTop) = ConvertYCoordToRowIndexAndTopEdge(curTop);
        // Moves the row cache to the tile's first row, so the endRow lookup and the GetYCoord
        // calls for this tile's cells walk only a short way.
        rowYcoordCache.Update(startRow, startRowTop);
        int firstRow = startRow;
        var (endRow, _) = ConvertYCoordToRowIndexAndTopEdge(curBottom);
        // The conversion returns RowCount for a y at or past the table bottom, so this clamps to
        // the last real row.
        endRow = Math.Min(endRow, rowSet.RowCount - 1);
        // Bottom limit for vertical lines: the tile bottom, or the table bottom when the table
        // ends inside the tile.
        var curTopBeyondBottomOrTableBottom = Math.Min(tileTop + tileHeight, TableHeight);

        // Edge and inner row lines use the same pen here; the separate null checks below treat
        // them independently.
        SPen outerRowPen = this.RowPen;
        SPen innerRowPen = this.RowPen;

        if (tileWidthClipped > 0)
        {
            //For drawing border colors around cells need to iterate on a per row basis to
            //to avoid possible soft edges and to avoid empty spaces between horizontal and vertical lines. 
            var p1 = new SPoint(tileLeft, startRowTop);
            // The line spans only the clipped width and starts at the first row's top; each row
            // height then moves it down.
            var p2 = new SPoint(tileLeft + tileWidthClipped, startRowTop);

            // Only a header draws a top border, and only on the tile that contains row 0's top
            // edge.
            if (outerRowPen != null && this is TableHeader && firstRow == 0 && Cmp.GE(p1.Y, tileTop) && Cmp.LE(p1.Y, curTopBeyondBottomOrTableBottom)) // only top border at the very top
                DrawRowTopBorder(drawingContext, outerRowPen, p1, p2);

            // The table's last row is left out of the loop so its bottom edge can be drawn
            // separately with the outer pen. Example: RowCount 10 and endRow 9 gives a loop to 8.
            var endRowIndex = endRow == rowSet.RowCount - 1 ? endRow - 1 : endRow;
            for (int rowIndex = firstRow; rowIndex <= endRowIndex; rowIndex++)
            {
                var rowHeight = GetRowHeight(rowIndex);
                p1.Y += rowHeight;
                p2.Y += rowHeight;
                if (innerRowPen != null)
                    DrawRowBottomBorder(drawingContext, innerRowPen, p1, p2);
            }

            // top and bottom border of last row that is partially displayed
            if (curTop < TableHeight && endRow == rowSet.RowCount - 1 && outerRowPen != null)
            {
                // After the loop p1 sits on the last row's top, so adding its height puts the line
                // on the table's bottom edge.
                var rowHeight = GetRowHeight(endRow);
                p1.Y += rowHeight;
                p2.Y += rowHeight;
                DrawRowBottomBorder(drawingContext, outerRowPen, p1, p2);
            }
        }
        // find columns

        var (startColumn, startColumnLeft) = table.ConvertXCoordToColumnIndex(curLeft);
        // Right-edge column, clamped next to the last column because the conversion can return an
        // index past it.
        var (endColumn, _) = table.ConvertXCoordToColumnIndex(curRight);
        endColumn = Math.Min(endColumn, table.ColumnSet.Columns.Length - 1);
        SPen outerColumnPen = this.ColumnPen;
        SPen innerColumnPen = this.ColumnPen;


        // draw borders around cells

        if (curTopBeyondBottomOrTableBottom > curTop)
        {
            // The table's left border appears only on tiles that start at x 0.
            if (outerColumnPen != null && Cmp.EQ(tileLeft, 0))
            {
                DrawColumnLeftBorder(drawingContext, outerColumnPen, new SPoint(0, tileTop), new SPoint(0, curTopBeyondBottomOrTableBottom));
            }
            if (innerColumnPen != null || outerColumnPen != null)
            {
                // cur starts at the first column's left edge and adds visible widths; after each
                // addition it is that column's right boundary.
                var cur = startColumnLeft;
                for (int columnIndex = startColumn; columnIndex <= endColumn; columnIndex++)
                {
                    var column = table.ColumnSet.Columns[columnIndex];
                    if (!column.Visible)
                        continue;
                    cur += column.Width;
                    // Boundaries beyond the tile's right edge are skipped; hidden columns add
                    // nothing and draw nothing.
                    if (cur > curRight)
                        continue;

                    // A boundary on the table's right edge is drawn as a right border with the
                    // outer pen; the others are drawn as the next column's left border.
                    if (Cmp.EQ(cur, TableWidth))
                    {
                        if (outerColumnPen != null)
                            DrawColumnRightBorder(drawingContext, outerColumnPen,
                                            new SPoint(cur, curTop), new SPoint(cur, curTopBeyondBottomOrTableBottom));
                    }
                    else if (innerColumnPen != null)
                    {
                        DrawColumnLeftBorder(drawingContext, innerColumnPen,
                            new SPoint(cur, curTop), new SPoint(cur, curTopBeyondBottomOrTableBottom));
                    }
                }
            }
        }

        drawingContext.Close();
        AddVisual(tileVisual);
        // The tile records its top and row range, and it owns the background visual and the cell
        // visuals added below.
        Tile tile = new Tile(tileTop, startRow, endRow);
        tile.Add(tileVisual);

        //As iterating forward could overwrite cells that belong to previous columns, it's reversed. 
        var renderedCells = new HashSet<string>();
        // renderedCells stops a span root lying outside the tile from being drawn once for each
        // covered cell the loop visits.
        for (int columnIndex = endColumn; columnIndex >= startColumn; columnIndex--)
        {
            for (int rowIndex = endRow; rowIndex >= firstRow; rowIndex--)
            {
                var cellContent = GetCellContent(rowIndex, columnIndex);
                if (cellContent.Spanned == CellContent.SpannedState.NotSpanned)
                {
                    AddCellVisuals(tile, rowIndex, columnIndex);
                }
                else
                {
                    var (spannedCellRow, spannedCellColumn) = GetSpannedCellRoot(rowIndex, columnIndex);
                    // Roots inside the tile are drawn when the loop reaches them as unspanned
                    // cells. Example: the tile starts at row 5 and column 0, and cell (5,1) is
                    // covered from row 3. Its root (3,1) lies above the tile, so it is drawn once
                    // from here.
                    if (spannedCellRow < firstRow || spannedCellColumn < startColumn)
                    {
                        var hashKey = CreateHashKey(spannedCellRow, spannedCellColumn);
                        if (!renderedCells.Contains(hashKey))
                        {
                            AddCellVisuals(tile, spannedCellRow, spannedCellColumn);
                            renderedCells.Add(hashKey);
                        }
                    }
                }
            }
        }

        return tile;
    }

    (int spannedCellRow, int spannedCellColumn) GetSpannedCellRoot(int row, int col)
    {
        // column

        while (col >= 0 && GetCellContent(row, col).Spanned.HasFlag(CellContent.SpannedState.FromLeft))
            col--;

        // row

        while (row > 0 && GetCellContent(row, col).Spanned.HasFlag(CellContent.SpannedState.FromAbove))
            row--;

        // The root is found by first walking left past FromLeft cells, then walking up in that
        // column past FromAbove cells, never above row 0.
        return new(row, col);
    }

    protected override (double L, double R) GetCellHorizontalContentBounds(int row, int col)
    {
        // Starts from the table's bounds for this column and widens the right edge across the
        // cell's colspan.
        return GetCellHorizontalContentBounds(row, col, table.GetColumnContentBounds(col));
    }

    protected override double GetColumnWidth(int col)
    {
        // An index out of range or a hidden column counts as zero width.
        if (col < 0 || col >= table.ColumnSet.Columns.Length)
            return 0;
        TableColumn tc = table.ColumnSet.Columns[col];
        if (!tc.Visible)
            return 0;
        return tc.Width;
    }

    /// <summary>
    /// Only x1 moves; it grows by each visible column the span covers. Example: bounds (100,180),
    /// colspan 3, with the next columns 60 visible and 40 hidden, gives (100,240).
    /// </summary>
    private (double x0, double x1) GetCellHorizontalContentBounds(int row, int col, (double x0, double x1) bounds)
    {
        var cell = GetCellContent(row, col);

        var x1 = bounds.x1;
        for (int k = 1; k < cell.colspan; k++)
        {
            if (table.ColumnSet.Columns[col + k].Visible)
                x1 += table.ColumnSet.Columns[col + k].Width;
        }

        return (bounds.x0, x1);
    }

    protected override (double T, double B) GetCellVerticalContentBounds(int row, int col)
    {
        // Fixed-height mode ignores rowspan and always returns one default row height.
        if (rowSet.FixedRowHeight)
        {
            var y = GetYCoord(row);
            return (y, y + DefaultRowHeight);
        }
        var cell = GetCellContent(row, col);

        var y0 = GetYCoord(row);
        return (y0, y0 + GetRowSpanHeight(row, cell.rowspan));
    }

    /// <summary>
    /// Width adds only the visible columns in the span; height follows the same fixed or variable
    /// rule as the vertical bounds.
    /// </summary>
    protected override (double W, double H) GetCellSize(int row, int col)
    {
        double width = 0;
        double height;
        var cell = GetCellContent(row, col);
        for (int k = 0; k < cell.colspan; k++)
        {
            if (table.ColumnSet.Columns[col + k].Visible)
                width += table.ColumnSet.Columns[col + k].Width;
        }
        if (rowSet.FixedRowHeight)
        {
            height = DefaultRowHeight;
        }
        else
        {
            height = GetRowSpanHeight(row, cell.rowspan);
        }
        return (width, height);
    }

    /// <summary>
    /// Hidden columns and cells covered by a span get an empty list. Other cells get a visual
    /// chosen by content type, with style background and borders, then content. If the content does
    /// not fit, the columns or rows the cell covers are enlarged and the matching changed flag is
    /// set.
    /// </summary>
    protected override List<TableCellVisual> CreateCellVisuals(int row, int col)
    {
        var tc = table.ColumnSet.Columns[col];
        if (!tc.Visible)
            return new List<TableCellVisual>();
        var cell = GetCellContent(row, col);
        if (cell.Spanned != CellContent.SpannedState.NotSpanned)
            return new List<TableCellVisual>();
        TableCellVisual cellVisual;
        if (cell.CellContentType == CellContent.ContentType.ClickableText)
        {
            cellVisual = new TableItemVisual(cell.Object, row, col, (int)VirtualCanvasLayers.Cell);
        }
        else if (cell.CellContentType == CellContent.ContentType.FrameworkElement)
        {
            cellVisual = new TableFrameworkElement((SimpleFrameworkElement)cell.Object, row, col, (int)VirtualCanvasLayers.Cell);
        }
        else
        {
            cellVisual = new TableCellVisual(row, col, (int)VirtualCanvasLayers.Cell);
        }

        var drawingContext = cellVisual.RenderOpen();

        // These bounds cover the whole span, not only the root column and row.
        var left = table.GetXCoord(col);
        var top = GetYCoord(row);
        var width = GetColumnSpanWidth(col, cell.colspan);
        var height = GetRowSpanHeight(row, cell.rowspan);

        var horizontalAlignment = tc.DefaultAlignment;
        var foreground = this.ForegroundBrush;
        var leftPad = this.CellXPadding;
        var rightPad = this.CellXPadding;

        var cellTextUnderline = false;
        SPen cellTextUnderlinePen = null;
        // A style replaces alignment and foreground; negative paddings keep the defaults.
        var style = GetCellStyle(row, col);
        if (style != null)
        {
            horizontalAlignment = style.TextHorizontalAlignment;
            cellTextUnderline = style.TextUnderline;
            if (cellTextUnderline)
                cellTextUnderlinePen = style.ForegroundPen;
            if (style.ForegroundPen != null)
                foreground = style.ForegroundPen.Brush;
            if (style.RightPadding >= 0)
                rightPad = style.RightPadding;
            if (style.LeftPadding >= 0)
                leftPad = style.LeftPadding;

            // A filled background also gets its own border lines inside this cell visual, drawn on
            // top of the fill.
            if (style.BackgroundColor != SColors.Transparent)
            {
                var bounds = new SRect(left, top, width, height);
                var backColor = new SSolidColorBrush(style.BackgroundColor);
                backColor.Opacity = style.BackgroundOpacity;
                DrawingFunctions.DrawRectangle(drawingContext, backColor, null, bounds);

                if (this.ColumnPen != null) // draw borders around cells
                {
                    var right = left + width;
                    var bottom = top + height;

                    if (Cmp.EQ(left, 0))
                    {
                        DrawColumnLeftBorder(drawingContext, this.ColumnPen,
                            new SPoint(left, top), new SPoint(left, bottom));
                    }
                    else
                    {
                        DrawColumnLeftBorder(drawingContext, this.ColumnPen,
                            new SPoint(left, top), new SPoint(left, bottom));
                    }

                    if (Cmp.EQ(right, TableWidth))
                    {
                        DrawColumnRightBorder(drawingContext, this.ColumnPen,
                            new SPoint(right, top), new SPoint(right, bottom));
                    }
                }

                if (this.RowPen != null)
                {
                    if (this is TableHeader && row == 0)
                        DrawRowTopBorder(drawingContext, this.RowPen,
                            new SPoint(left, top), new SPoint(left + width, top));
                    var bottom = top + height;
                    DrawRowBottomBorder(drawingContext, this.RowPen,
                        new SPoint(left, bottom), new SPoint(left + width, bottom));
                }
            }
        }

        DrawingResult result = null;
        if (cell.CellContentType == CellContent.ContentType.Text
            || cell.CellContentType == CellContent.ContentType.ClickableText
            )
        {
            // Once any column or row has grown in this pass, later cells are only measured;
            // RedrawCanvas rebuilds the tiles afterwards.
            var measureOnly = columnWidthChanged || rowHeightChanged;
            var text = cell.Object?.ToString();
            result = ReadOnlyTable.CreateCellTextVisual(drawingContext, text, left, top, width,
                horizontalAlignment, height, leftPad, rightPad, typeface, culture, fontSize,
                foreground,
                !tc.ExpandToContentWidth, measureOnly, CellYPadding, CellYPadding);
            if (cellTextUnderline)
                DrawingFunctions.DrawLine(drawingContext, cellTextUnderlinePen,
                    new SPoint(result.pt.X, result.pt.Y + result.textHeight),
                    new SPoint(result.pt.X + result.textWidth, result.pt.Y + result.textHeight));
            // Clickable text stores the rectangle where the text landed on its item visual.
            if (cellVisual is TableItemVisual itemVisual)
            {
                itemVisual.Rect = new SRect(result.pt.X, result.pt.Y, result.textWidth, result.textHeight);
            }
        }
        else if (cell.CellContentType == CellContent.ContentType.Image)
        {
            var measureOnly = columnWidthChanged || rowHeightChanged;
            result = ReadOnlyTable.CreateImageVisual(drawingContext, (GeometryImage)cell.Object,
                left, top, width, horizontalAlignment, height, leftPad, rightPad, measureOnly,
                CellYPadding, CellYPadding, style);
        }
        else if (cell.CellContentType == CellContent.ContentType.DynamicImage)
        {
            var measureOnly = columnWidthChanged || rowHeightChanged;
            result = ((IDynamicTableImage)cell.Object).DrawContent(drawingContext,
                left, top, width, horizontalAlignment, height, leftPad, rightPad, measureOnly,
                CellYPadding, CellYPadding, style);
        }
        else if (cell.CellContentType == CellContent.ContentType.FrameworkElement)
        {
            // The element is laid out over the cell inside its paddings and shown through the
            // cell's visual (VirtualCanvas.AddVisual); it is drawn only, the body takes its input.
            var element = (SimpleFrameworkElement)cell.Object;
            element.Parent = this;
            // Positions are given in container coordinates: container origin plus cell offset,
            // with the width narrowed by both paddings and kept at least 0.
            element.Redraw(new SPoint(Container.X + left + leftPad, Container.Y + top),
                new SSize(Math.Max(0, width - leftPad - rightPad), height));
        }
        else if (cell.CellContentType == CellContent.ContentType.Header)
        {
            result = table.Header.DrawTextAndSortOption(drawingContext,
                        tc.Sorted,
                        left, top, foreground,
                        width, (string)cell.Object, tc.DefaultHeaderAlignment, !tc.ExpandToContentWidth, height);
        }

        drawingContext.Close();

        // Example, colspan 1: content 130 in a column of 120 adds 10 to both the column and
        // TableWidth, and shifts the cached column positions.
        if (tc.ExpandToContentWidth)
        {
            double contentDrawingWidth = SimpleGraphicsInterface.CeilToExactPixelsX(result.contentWidth);
            if (cell.colspan == 1)
            {
                if (Cmp.GT(contentDrawingWidth, tc.Width))
                {
                    double widthDelta = contentDrawingWidth - tc.Width;
                    table.TableWidth += widthDelta;
                    tc.Width = contentDrawingWidth;
                    columnWidthChanged = true;
                    table.UpdateColumnPositionCache(col, widthDelta);
                }
            }
            else
            {
                if (Cmp.GT(contentDrawingWidth, width))
                {
                    table.TableWidth += contentDrawingWidth - width;
                    var pixelWidth = SimpleGraphicsInterface.PixelWidth;
                    // The extra width is converted to whole device pixels and split evenly, with
                    // the first columns taking the remainder. Example: 10 extra pixels over
                    // colspan 3 gives 3 each with remainder 1, so 4, 3 and 3 pixels.
                    var (spanWidthDiffPerCell, remainder) = Math.DivRem((int)Math.Round((contentDrawingWidth - width) / pixelWidth, MidpointRounding.AwayFromZero), cell.colspan);
                    for (int k = 0; k < cell.colspan; k++)
                    {
                        var diff = (k < remainder ? spanWidthDiffPerCell + 1 : spanWidthDiffPerCell) * pixelWidth;
                        table.ColumnSet.Columns[col + k].Width += diff;
                        table.UpdateColumnPositionCache(col + k, diff);
                    }
                    columnWidthChanged = true;
                }
            }
        }
        // Rows grow only in variable-height mode, by the same single-row or even-split rules used
        // for columns.
        if (!rowSet.FixedRowHeight)
        {
            double contentDrawingHeight = SimpleGraphicsInterface.CeilToExactPixelsY(result.contentHeight);
            if (cell.rowspan == 1)
            {
                var rowHeight = GetRowHeight(row);
                if (Cmp.GT(contentDrawingHeight, rowHeight))
                {
                    var heightDelta = contentDrawingHeight - rowHeight;
                    rowSet.TableHeight += heightDelta;
                    SetRowHeight(row, contentDrawingHeight);
                    rowHeightChanged = true;
                    // The cached row top must move when a row above it grows, or later Y lookups
                    // would be off by heightDelta.
                    UpdateRowPositionCache(row, heightDelta);
                }
            }
            else
            {
                if (Cmp.GT(contentDrawingHeight, height))
                {
                    rowSet.TableHeight += contentDrawingHeight - height;
                    var pixelHeight = SimpleGraphicsInterface.PixelHeight;
                    // Same split as for columns. Example: 5 extra pixels over rowspan 2 gives 2
                    // each with remainder 1, so rows grow by 3 and 2 pixels.
                    var (spanHeightDiffPerCell, remainder) = Math.DivRem((int)Math.Round((contentDrawingHeight - height) / pixelHeight, MidpointRounding.AwayFromZero), cell.rowspan);
                    for (int k = 0; k < cell.rowspan; k++)
                    {
                        double rowHeight = GetRowHeight(row + k);
                        double diff = k < remainder ? (spanHeightDiffPerCell + 1) * pixelHeight : spanHeightDiffPerCell * pixelHeight;
                        SetRowHeight(row + k, rowHeight + diff);
                        UpdateRowPositionCache(row + k, diff);
                    }
                    rowHeightChanged = true;
                }
            }
        }

        return new List<TableCellVisual>(1) { cellVisual };

    }

    /// <summary>
    /// Only rows above the cached row shift its top. Example: the cache is at row 10, y 200, and
    /// row 4 grows by 5, giving 205. A change at row 10 or below leaves it unchanged.
    /// </summary>
    private void UpdateRowPositionCache(int row, double delta)
    {
        if (row < rowYcoordCache.row)
        {
            rowYcoordCache.rowY += delta;
        }
    }

    protected void SetRowHeight(int row, double height)
    {
        rowSet.SetRowHeight(row, height);
    }

    /// <summary>
    /// Sums the heights of rowspan rows starting at row; a rowspan of 0 gives 0.
    /// </summary>
    protected double GetRowSpanHeight(int row, int rowspan)
    {
        double height = 0;
        for (int k = 0; k < rowspan; k++)
            height += rowSet.GetRowHeight(row + k);

        return height;
    }

    protected override double GetRowHeight(int row)
    {
        return rowSet.GetRowHeight(row);
    }

    protected CellStyle GetCellStyle(int row, int col)
    {
        return rowSet.GetCellStyle(row, col);
    }
    protected CellContent GetCellContent(int row, int column)
    {
        return rowSet.GetCellContent(row, column);
    }

    /// <summary>
    /// Hidden columns inside the span add nothing to the width.
    /// </summary>
    protected double GetColumnSpanWidth(int startcol, int colspan)
    {
        double width = 0;
        for (int k = 0; k < colspan; k++)
        {
            if (table.ColumnSet.Columns[k + startcol].Visible)
                width += table.ColumnSet.Columns[k + startcol].Width;
        }
        return width;
    }
    /// <summary>
    /// Returns -1 for y outside 0 to TableHeight; the negated comparisons also reject NaN.
    /// </summary>
    protected override int ConvertYCoordToRowIndex(double y)
    {
        if (!(y >= 0) || !(y <= TableHeight))
        {
            return -1;
        }
        return ConvertYCoordToRowIndexAndTopEdge(y).Index;
    }
    /// <summary>
    /// Walks from the cached row without moving the cache. Example: cache (10, 200) with rows 20
    /// high. For y 245, rows 10 and 11 end at 220 and 240 and row 12 ends at 260, so the result is
    /// (12, 240). For y 170 the walk backs up to (8, 160). A y above the table returns (-1, -1); a
    /// y past the last row returns RowCount with the table bottom.
    /// </summary>
    internal override (int Index, double Edge) ConvertYCoordToRowIndexAndTopEdge(double y)
    {
        var row = rowYcoordCache.row;
        var rowY = rowYcoordCache.rowY;
        if (Cmp.LT(y, rowY)) // backtrack
        {
            do
            {
                --row;
                if (row < 0)
                {
                    return (row, -1);
                }
                rowY -= GetRowHeight(row);
            } while (!Cmp.GE(y, rowY));
        }
        else
        {
            while (row < rowSet.RowCount)
            {
                var bot = rowY + GetRowHeight(row);
                if (Cmp.LT(y, bot))
                {
                    return (row, rowY);
                }
                ++row;
                rowY = bot;
            }
        }
        return (row, rowY);
    }

    protected override int ConvertXCoordToColumnIndex(double x)
    {
        if (!(x >= 0) || !(x <= table.TableWidth))
        {
            return -1;
        }
        return table.ConvertXCoordToColumnIndex(x).colIndex;
    }

    internal override double GetYCoord(int rowIndex)
    {
        if (rowSet.FixedRowHeight)
        {
            // Fixed mode needs no walk. Example: row 5 with default height 20 starts at 100.
            return rowIndex * rowSet.DefaultRowHeight + tableTop;
        }
        // Variable mode walks from the cached row, adding or subtracting heights until it reaches
        // rowIndex, so rowIndex is expected to be non-negative.
        var row = rowYcoordCache.row;
        var rowY = rowYcoordCache.rowY;
        if (rowIndex < row) // backtrack
        {
            do
            {
                --row;
                rowY -= GetRowHeight(row);
            } while (rowIndex != row);
        }
        else
        {
            while (true)
            {
                if (rowIndex == row)
                {
                    break;
                }
                rowY += GetRowHeight(row);
                ++row;
            }
        }
        return rowY;
    }

    protected override double GetXCoord(int col)
    {
        return table.GetXCoord(col);
    }

    /// <summary>
    /// Draws a vertical dotted line at xPos from the viewport top, down by the smaller of viewport
    /// height and table height. Resetting the shared transform to 0 makes later MoveResizingLine
    /// offsets relative to xPos.
    /// </summary>
    internal void AddResizingLine(double xPos)
    {
        resizeLineVisual = new TileVisual((int)VirtualCanvasLayers.SelectionEffect);

        var drawingContext = resizeLineVisual.RenderOpen();

        var yPos1 = ViewportTop;
        var yPos2 = yPos1 + Math.Min(ViewportHeight, TableHeight);

        DrawingFunctions.DrawLine(drawingContext, columnResizePen,
            new SPoint(xPos, yPos1), new SPoint(xPos, yPos2));

        drawingContext.Close();

        resizeLineTranslate.X = 0;
        resizeLineVisual.Transform = resizeLineTranslate;
        AddVisual(resizeLineVisual);
    }

    internal void MoveResizingLine(double xDelta)
    {
        // The delta is measured from the starting xPos and replaces any earlier value; it does not
        // accumulate.
        resizeLineTranslate.X = xDelta;
    }

    internal void RemoveResizingLine()
    {
        // Repeated calls, or a call with no line shown, do nothing.
        if (resizeLineVisual == null)
            return;
        resizeLineVisual.Transform = null;
        RemoveVisual(resizeLineVisual);
        resizeLineVisual = null;
    }

    /// <summary>
    /// Clears the changed flags and rebuilds every tile; building tiles can grow columns or rows.
    /// Grown columns make the whole table redraw. Grown rows only rebuild this body's tiles again,
    /// so tiles built before a growth pick up the new heights. A size-changed event is raised when
    /// the extent differs.
    /// </summary>
    internal void RedrawCanvas()
    {
        columnWidthChanged = false;
        rowHeightChanged = false;

        var header = this.table.Header;
        var body = this;
        // The size is captured before rebuilding, because creating cell visuals can change
        // TableWidth and TableHeight.
        var prevWidth = body.TableWidth;

        var prevHeight = body.TableHeight;
        RemoveAllTiles();
        AddRemoveTiles();

        if (columnWidthChanged)
        {
            table.Redraw(false);
        }
        else if (rowHeightChanged)
        {
            RemoveAllTiles();
            AddRemoveTiles();
        }

        if (Cmp.NE(prevWidth, body.TableWidth) || Cmp.NE(prevHeight, body.TableHeight))
        {
            table.OnTableBodySizeChanged(new SizeChangedEventArgs()
            {
                PreviousWidth = prevWidth,
                NewWidth = body.TableWidth,
                PreviousHeight = prevHeight,
                NewHeight = body.TableHeight
            });
        }
    }

    internal void RefreshColumn(int col, List<int> rows)
    {
    }
    internal void RefreshRow(int row)
    {
    }
    /// <summary>
    /// If the row cannot be highlighted, the old overlay is hidden, and lastMouseOverRow is still
    /// updated, so the same row will not be tried again.
    /// </summary>
    internal void HighlightRow(int row)
    {
        // Moving within the same row does nothing.
        if (row == lastMouseOverRow)
            return;
        // A row that cannot be highlighted hides the current overlay instead.
        if (rowSet.CanHighlightRowOnMouseOver(row))
        {
            CreateRowHighlightOverlay(row, 0);
            rowHighlightOverlay.Opacity = 1;
        }
        else
            DeHighlightRow();
        lastMouseOverRow = row;
    }
    internal void DeHighlightRow()
    {
        // Returns early when nothing is highlighted. The overlay is only faded to opacity 0 and is
        // kept for the next CreateRowHighlightOverlay.
        if (lastMouseOverRow < 0)
            return;
        if (rowHighlightOverlay != null && rowHighlightOverlay.Opacity > 0)
        {
            rowHighlightOverlay.Opacity = 0;
        }
        lastMouseOverRow = -1;
    }

    /// <summary>
    /// Replaces any previous overlay with one covering the row from left to TableWidth, with lines
    /// on its top and bottom edges.
    /// </summary>
    internal void CreateRowHighlightOverlay(int row, double left)
    {
        var rowHeight = GetRowHeight(row);
        var rowTop = GetYCoord(row);
        double oldOpacity = 0;
        if (rowHighlightOverlay != null)
        {
            oldOpacity = rowHighlightOverlay.Opacity;
            RemoveVisual(rowHighlightOverlay);
        }
        rowHighlightOverlay = new TileVisual((int)VirtualCanvasLayers.SelectionEffect);

        var drawingContext = rowHighlightOverlay.RenderOpen();

        DrawingFunctions.DrawRectangle(drawingContext, fill: RowHighlightBrush, stroke: null,
            rect: new SRect(left, rowTop, TableWidth, rowHeight));
        DrawingFunctions.DrawLine(drawingContext, HighlightPen,
            new SPoint(left, rowTop), new SPoint(TableWidth, rowTop));
        DrawingFunctions.DrawLine(drawingContext, HighlightPen,
            new SPoint(left, rowTop + rowHeight), new SPoint(TableWidth, rowTop + rowHeight));
        // The new overlay starts at the old one's opacity, so visibility is unchanged until a
        // caller such as HighlightRow sets it.
        rowHighlightOverlay.Opacity = oldOpacity;

        drawingContext.Close();
        AddVisual(rowHighlightOverlay);
    }
    /// <summary>
    /// Left empty; this body's content comes from CreateTile and CreateCellVisuals.
    /// </summary>
    protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize,
        SPoint newOrigin, SSize newContainerSize)
    {

    }
}
