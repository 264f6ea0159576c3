namespace SimpleFramework.Controls
{
	using SimpleFramework.Input;
	using SimpleFramework.Media;

	// Summary:
	//     This class specifies the header for the table control.
	internal class TableHeader : TableBodyBase
	{
		internal SBrush ColumnHeaderHighlightBackgroundBrush;
		internal SBrush ColumnHeaderHighlightForegroundBrush;
		internal SBrush TriangleBrush;
		internal SPen TrianglePen;
		private TableColumn highlightedColumn;
		private TileVisual headerHighlight;

		/// <summary>
		/// For a sorted column, the text loses 10 + 2 * 3 = 16 units of width when the column is
		/// wider than 16.
		/// </summary>
		double sortTriangleWidth = 10;
		double sortTriangleHeight = 8;
		double sortTrianglePadding = 3;

		// Summary:
		//     Initializes a new instance of the TableHeader class.
		//
		// Parameters:
		//   table:
		//     The table that the header is a part of.
		//
		//   rowSet:
		//     The row set to draw from.
		internal TableHeader(ReadOnlyTable table, RowSet rowSet)
			: base(table, rowSet)
		{
			this.TriangleBrush = new SSolidColorBrush(SKnownColor.Gray);
			this.TrianglePen = new SPen();
			this.TrianglePen.Thickness = 0.5d;
			this.TrianglePen.Brush = new SSolidColorBrush(SKnownColor.Gray);
			this.ColumnHeaderHighlightBackgroundBrush = new SSolidColorBrush(SKnownColor.WhiteSmoke);
		}

		protected override void OnMouseLeave(object sender, SimpleMouseEventArgs e)
		{
			this.DeHighlightColumn();
			base.Cursor = SCursorType.Default;
		}

		// Summary:
		//     Draws the specified text with the specified options at the specified position.
		//     Also draws the sort triangle at the specified position as necessary.
		//
		// Parameters:
		//   drawingContext:
		//     The drawing context to use to draw the text.
		//
		//   sortOption:
		//     The type of sort the column has, if any.
		//
		//   x:
		//     The x coordinate of the left side of the draw area.
		//
		//   y:
		//     The y coordinate of the top of the draw area.
		//
		//   foregroundBrush:
		//     The brush to foreground the drawn text with.
		//
		//   totalColWidth:
		//     The total width of the drawing area in which the text should be horizontally aligned.
		//
		//   text:
		//     The text to draw.
		//
		//   columnHeaderAlignment:
		//     The alignment type with which to draw the text.
		//
		//   trim:
		//     Whether or not text that is too long to fit on a single line should be trimmed and
		//     display "...".
		//
		//   totalRowHeight:
		//     The total height of the drawing area in which the text should be vertically aligned.
		//
		// Returns:
		//     The result of drawing the text.
		internal DrawingResult DrawTextAndSortOption(IDrawingContext drawingContext, TableColumn.SortOrder sortOption, double x, double y, SBrush foregroundBrush, double totalColWidth, string text, ColumnHorizontalAlignment columnHeaderAlignment, bool trim, double totalRowHeight)
		{
			double textWidth = totalColWidth;
			double triangleWidthAndPadding = 0;
			if (sortOption != TableColumn.SortOrder.None)
			{
				triangleWidthAndPadding = sortTriangleWidth + (sortTrianglePadding * 2);
				if (totalColWidth > triangleWidthAndPadding)
				{
					// Narrow columns keep their full text width and may end up with no room for
					// the triangle.
					textWidth -= triangleWidthAndPadding;
				}
			}


			// These flags come from the base class and make the text visual rebuild after a size
			// change.
			bool measureOnly = columnWidthChanged || rowHeightChanged;

			DrawingResult result = ReadOnlyTable.CreateCellTextVisual(drawingContext, text, // text
																	 x, y, // Point
																	 textWidth, // maximum width of the text
																	 columnHeaderAlignment, totalRowHeight,
																	 this.CellXPadding, this.CellXPadding, typeface, culture,
																	 fontSize, foregroundBrush, trim, measureOnly, this.CellYPadding, this.CellYPadding);
			// contentWidth includes the triangle space even when the triangle is not drawn.
			result.contentWidth += triangleWidthAndPadding;
			// Draw arrows on the right side of Column Header text
			if (sortOption != TableColumn.SortOrder.None)
			{
				
				// With no text, the triangle is centred in the cell. The fixed 4 puts it roughly
				// at half of the 8-unit triangle height.
				if (!result.Drawn || result.textWidth == 0)
				{
					// no priority for padding from left or right when aligning the sort triangle
					if (totalColWidth > triangleWidthAndPadding)
					{
						// need room to draw it at all
						if (sortOption == TableColumn.SortOrder.Ascending)
						{
							DrawingFunctions.DrawTrianglePointUp(drawingContext, null, this.TrianglePen, new SPoint(x + totalColWidth / 2 - sortTrianglePadding, y + totalRowHeight / 2 - 4), sortTriangleWidth, sortTriangleHeight);

						}
						else
						{
							DrawingFunctions.DrawTrianglePointDown(drawingContext, null, this.TrianglePen, new SPoint(x + totalColWidth / 2 - sortTrianglePadding, y + totalRowHeight / 2 - 4), sortTriangleWidth, sortTriangleHeight);

						}
					}
				}
				else
				{
					// check padding before drawing
					double textRight = result.pt.X + result.textWidth; // calculate right edge of text to be drawn
					// This splits the leftover space evenly on both sides of the triangle. For
					// example, x=0, width 100, textRight 60 gives (100-60-10)/2 = 15, so the
					// triangle left is 75.
					double totalPadding = (x + totalColWidth - textRight - sortTriangleWidth) / 2.0f; // found padding after text on the right
					double triangleLeft = textRight + totalPadding;
					double triangleTop = result.pt.Y + 4;

					if (sortOption == TableColumn.SortOrder.Ascending)
					{
						DrawingFunctions.DrawTrianglePointUp(drawingContext, null, this.TrianglePen, new SPoint(triangleLeft, triangleTop), sortTriangleWidth, sortTriangleHeight);

					}
					else
					{
						// The downward triangle is raised by 1 to line up visually with the upward
						// one.
						DrawingFunctions.DrawTrianglePointDown(drawingContext, null, this.TrianglePen, new SPoint(triangleLeft, triangleTop - 1), sortTriangleWidth, sortTriangleHeight);

					}
				}
			}

			return result;
		}

		internal void DeHighlightColumn()
		{
			if (this.highlightedColumn == null)
			{
				return;
			}

			// The highlight is found by highlightedColumn, so the field must be cleared with the
			// visual or the next call would try to remove it again.
			this.RemoveVisual(this.headerHighlight);
			this.highlightedColumn = null;
		}

		internal void HighlightColumn(TableColumn column)
		{
			// Only sortable columns react to hover.
			if (!column.Sortable)
			{
				return;
			}

			// Hovering over the same column does not rebuild the visual.
			if (column == this.highlightedColumn)
			{
				return;
			}

			this.DeHighlightColumn();

			this.headerHighlight = new TileVisual(HighlightOverlayZIndex);
			IDrawingContext dc = this.headerHighlight.RenderOpen();
			const int row = 0;
			int col = column.Index;

			double x = this.table.GetXCoord(col);
			double y = this.GetYCoord(row);

			CellContent content = this.GetCellContent(row, col);
			double width = this.GetColumnSpanWidth(col, content.colspan);
			double height = this.GetRowSpanHeight(row, content.rowspan);

			// The last column is made 1 unit narrower so its right border stays visible.
			double drawWidth = (column.Index == this.ColumnCount - 1) ? width - 2 : width - 1;
			SRect rect = new SRect(x + 1, y + 1, drawWidth, height - 2);

			DrawingFunctions.DrawRectangle(dc, this.ColumnHeaderHighlightBackgroundBrush, null, rect);

			// The highlight shows the sort order that a click would apply next, not the current
			// one.
			TableColumn.SortOrder nextSort = ReadOnlyTable.GetNextSort(column.Sorted);

			// This cast assumes the header cell object is a string.
			this.DrawTextAndSortOption(dc, nextSort, x, y, this.ColumnHeaderHighlightForegroundBrush, width, (string)content.Object, column.DefaultHeaderAlignment, !column.ExpandToContentWidth, height);
			dc.Close();

			this.AddVisual(this.headerHighlight);
			this.highlightedColumn = column;
		}

	}
}
