/*
 * Shows a virtualizing table built from two child tables: a header fed by the data source's first
 * row set and a body fed by its second, with the body placed directly below the header. Mouse
 * events from both children come here, where a press near a column boundary starts a width drag, a
 * press on a sortable header sorts, and a press on a clickable cell item invokes it. Column x
 * positions come from a one-entry cache that lets nearby lookups walk only a few columns, so every
 * width change must reset or adjust it. Redraw and the Update methods rebuild the children's tiles
 * and raise TableBodySizeChanged when the body's size differs afterwards.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using SimpleFramework.Input;
using SimpleFramework.Media;

namespace SimpleFramework.Controls {
	//Virtualizing table (header and body tables also virtualize)
	//precondition: ReadOnlyTable must have a non-zero size!
	internal class ReadOnlyTable : ScrollableFrameworkElement {
		/// <summary>
		/// Draws the row set at index 0 on a light gray background, with silver one-pixel column
		/// lines and 2 units of cell padding.
		/// </summary>
		internal readonly TableHeader Header;
		internal readonly TableBodyBase Body;
		/// <summary>
		/// Assigned from the data source in the constructor, and TableWidth reads and writes
		/// through it, so width changes made here are seen by both child tables.
		/// </summary>
		internal ColumnSet ColumnSet;

		/// <summary>
		/// Becomes true in TableMouseMove once the pointer moves past the window's minimum drag
		/// distance after a press on a resize zone, and EndDrag clears it.
		/// </summary>
		internal bool dragging { get; private set; }
		/// <summary>
		/// The left-button press position, relative to the element that was pressed; it is used for
		/// the drag threshold and as the origin of the resizing line's distance.
		/// </summary>
		private SPoint lastClickPt;
		/// <summary>
		/// Set on a left press from GetResizeColumn; it is null when the press was not within a
		/// column boundary zone.
		/// </summary>
		private TableColumn currentResizeColumn;
		/// <summary>
		/// The x reference for the next DoDrag delta; it is moved back by the sub-pixel part that
		/// was not applied, so no movement is lost.
		/// </summary>
		private SPoint lastDragPt;

		/// <summary>
		/// The element that captured the mouse on the last left press; the next mouse up releases
		/// it.
		/// </summary>
		private SimpleFrameworkElement mouseCaptureElement;
		/// <summary>
		/// Set when a mouse down already sorted a column or clicked an item, so that the matching
		/// mouse up is marked handled and the flag is reset.
		/// </summary>
		private bool mouseUpHandled;
		/// <summary>
		/// Static, so the oversized-font warning is written at most once per process, shared by all
		/// tables.
		/// </summary>
		private static bool LoggedCellSizeWarning = false;

		internal readonly TableDataSource tableDataSource;

		internal bool HighlightRowsOnMouseOver;

		/// <summary>
		/// Holds one known pair (column index, left x). GetXCoord starts its walk from it and
		/// updates it; ConvertXCoordToColumnIndex starts from it but leaves it unchanged.
		/// </summary>
		private ColumnCoordCache colXCoordCache;

		//per-column cache of column positions
		private class ColumnCoordCache {
			internal int col; internal double colX;
			internal ColumnCoordCache(int col, double colX) { this.col = col; this.colX = colX; }
			/// <summary>
			/// Column 0 always starts at x 0, so this pair stays correct whatever the widths are.
			/// </summary>
			internal void Reset() { Update(0, 0); }
			internal void Update(int col, double colX) { this.col = col; this.colX = colX; }
		}

		#region public members
		internal event EventHandler<ColumnUpdatedEventArgs> ColumnSorted;
		internal event EventHandler<ColumnUpdatedEventArgs> ColumnResized;
		internal event EventHandler<SizeChangedEventArgs> TableBodySizeChanged;
		internal event EventHandler<HighlightedRowChangedEventArgs> HighlightedRowChanged;

		/// <summary>
		/// When false, a drag changes widths without redrawing and only moves a resizing line, and
		/// EndDrag then redraws once and raises ColumnResized.
		/// </summary>
		private bool RedrawAsResizingColumns = true;
		/// <summary>
		/// When true, a viewport width change stretches or shrinks the visible columns to the
		/// rounded width, and a drag trades width with the columns to its right so the total stays
		/// the same.
		/// </summary>
		internal bool ResizeColumnsToFillContainer = true;
		internal bool ColumnsResizable = true;

		internal double TableWidth { //total width of all tiles
			get { return ColumnSet.TableWidth; } set { ColumnSet.TableWidth = value; }
		}
		// will remain query-only.
		internal double TableHeight => Header.TableHeight + Body.TableHeight;

		/// <summary>
		/// Requires the data source to have at least two row sets.
		/// </summary>
		internal ReadOnlyTable(TableDataSource tableDataSource) : base() {
			// Snaps the container origin to whole pixels.
			ContainerVisual.SnapOriginToPixels = true;
			this.tableDataSource = tableDataSource;
			ColumnSet = tableDataSource.ColumnSet;

			Header = new TableHeader(this, tableDataSource.RowSets[0]);
			Header.BackgroundInternalBrush = new SSolidColorBrush(SKnownColor.LightGray);
			Header.ColumnPen = new SPen(new SSolidColorBrush(SKnownColor.Silver), SimpleGraphicsInterface.PixelWidth);
			Header.CellXPadding = 2;

			Body = new TableBodyBase(this, tableDataSource.RowSets[1]);

			AddChild(Header);
			AddChild(Body);

			colXCoordCache = new ColumnCoordCache(0, 0);
		}

		/// <summary>
		/// Each dimension is the smaller of the children's bounding boxes and the table's full
		/// content size, so a table smaller than its viewport reports its own size.
		/// </summary>
		public override SRect BoundingBox {
			get {
				return new SRect(0, 0, Math.Min(Body.BoundingBox.Width, TableWidth), Math.Min(Header.BoundingBox.Height + Body.BoundingBox.Height, TableHeight));
			}
		}
		#endregion

		protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize,
			SPoint newOrigin, SSize newContainerSize) {
			// The body gets whatever height is left below the header, clamped at 0 when the
			// container is shorter than the header.
			var newBodyHeight = Math.Max(0, newContainerSize.Height - Header.TableHeight);
			Header.Redraw(newOrigin, new SSize(newContainerSize.Width, Header.TableHeight));
			Body.Redraw(new SPoint(newOrigin.X, newOrigin.Y + Header.TableHeight), new SSize(newContainerSize.Width, newBodyHeight));
			Cmp.NE(oldContainerSize.Width, newContainerSize.Width);
			Cmp.NE(oldContainerSize.Height, newContainerSize.Height);
			// Both flags are passed as true, so ViewportSizeChanged always takes its width branch
			// here: it refits the columns, sets both viewports and redraws.
			ViewportSizeChanged(true, newContainerSize.Width, true, newBodyHeight);
			// Clips drawing to the container's current size.
			Clip = new SRect(Container.Size);
		}

		/// <summary>
		/// An index outside the columns returns (0, 0). A hidden column returns a zero-width span
		/// at its x position.
		/// </summary>
		internal (double left, double right) GetColumnContentBounds(int col) {
			if (col < 0 || col >= ColumnSet.Columns.Length) {
				return (0, 0);
			}

			var column = ColumnSet.Columns[col];
			var width = column.Visible ? column.Width : 0;
			var x = GetXCoord(col);
			return (x, x + width);
		}

		/// <summary>
		/// Walks column by column from the cached pair, adding or subtracting visible widths, and
		/// stores the result back. Example with visible widths 50, 60, 40 and a cache of (3, 150):
		/// GetXCoord(1) subtracts 40 and 60 to return 50 and caches (1, 50), and then GetXCoord(3)
		/// adds 60 and 40 to return 150. An index equal to Columns.Length gives the right edge of
		/// the last column.
		/// </summary>
		internal double GetXCoord(int colIndex) {
			// colIndex can be from 0 to this.ColumnSet.Length
			var col = colXCoordCache.col;
			var cCoord = colXCoordCache.colX;

			// we want to calculate GetXCoord(colIndex)
			// we expect colIndex to often be highly correlated with colIndexOfLastRequestedColumn
			// search linearly for GetXCoord(colIndex) starting from col
			// return the value and store it in the cache
			if (colIndex < col) {
				do {
					col--;
					var column = ColumnSet.Columns[col];
					if (column.Visible) {
						cCoord -= column.Width;
					}
				} while (colIndex != col);
				// A subtraction that ends below zero is clamped to 0.
				if (cCoord < 0) { cCoord = 0; }
				colXCoordCache.Update(colIndex, cCoord);
				return cCoord;
			}
			while (colIndex != col) {
				var column = ColumnSet.Columns[col];
				if (column.Visible) {
					cCoord += column.Width;
				}
				col++;
			}
			colXCoordCache.Update(colIndex, cCoord);
			return cCoord;
		}

		/// <summary>
		/// Returns the visible column that contains x and that column's left edge, walking from the
		/// cached pair without updating it. An x past the last column returns (Columns.Length,
		/// total width). The backward walk has no lower bound, so x must not be negative; every
		/// caller shown checks x &gt;= 0 first. Example with widths 50, 60, 40 and a cache of (0,
		/// 0): x = 115 passes 50 and 110, then stops in column 2 and returns (2, 110).
		/// </summary>
		internal (int colIndex, double leftEdge) ConvertXCoordToColumnIndex(double x) {
			var col = colXCoordCache.col;
			var cCoord = colXCoordCache.colX;

			if (Cmp.LT(x, cCoord)) {
				do {
					col--;
					var column = ColumnSet.Columns[col];
					if (column.Visible) {
						cCoord -= column.Width;
						if (Cmp.GE(x, cCoord)) { break; }
					}
				} while (true);
				return (col, cCoord);
			}
			while (col < ColumnSet.Columns.Length) {
				var column = ColumnSet.Columns[col];
				if (column.Visible) {
					var nextCCoord = cCoord + column.Width;
					if (Cmp.LT(x, nextCCoord)) {
						return (col, cCoord);
					}
					cCoord = nextCCoord;
				}
				col++;
			}
			return (col, cCoord);
		}

		//callback for when the size of the table view just changed
		internal void ViewportSizeChanged(bool widthChanged, double newWidth, bool heightChanged, double newBodyHeight) {
			if (widthChanged) {
				if (ResizeColumnsToFillContainer) {
					var pixelWidth = SimpleGraphicsInterface.PixelWidth;
					// Floors the new width to whole device pixels, and that floored width becomes
					// TableWidth. The column shares below are counted in pixels and then
					// multiplied by PixelWidth, so the widths stay on pixel boundaries.
					var roundedWidth = SimpleGraphicsInterface.FloorToExactPixelsX(newWidth);
					var defaultWidth = 0.0;
					var visible = 0;
					var numResizable = 0;
					foreach (var column in ColumnSet.Columns) {
						if (column.Visible) {
							defaultWidth += column.Width;
							// Only visible columns wider than their minimum can give up width when
							// the table shrinks.
							if (column.Width > column.MinWidth) {
								numResizable++;
							}
							visible++;
						}
					}
					var extraWidthF = roundedWidth - defaultWidth;
					var extraWidth = (int)Math.Round(extraWidthF / pixelWidth, MidpointRounding.AwayFromZero);
					// Example with PixelWidth 1, a rounded width of 203 and visible widths 50, 60,
					// 40: the extra width is 53 pixels, which is 17 for each column with 2 left
					// over, so the first two columns get 18 each, giving 68, 78, 57 for a total of
					// 203.
					if (extraWidthF > 0 && visible > 0) {
						//give all columns an even share of the extra width, and the remaining pixels one by one
						(var extraPerColumn, var leftoverPixels) = Math.DivRem(extraWidth, visible);

						int done = 0;
						foreach (var column in ColumnSet.Columns) {
							if (column.Visible) {
								var extraPixels = (done++ < leftoverPixels ? extraPerColumn + 1
										   : extraPerColumn) * pixelWidth;
								column.Width += extraPixels;
							}
						}
					} else if (extraWidthF < 0 && numResizable > 0) {
						//The provided new width is not enough to fit columns with their current widths, so distribute
						//the missing width, clipping columns to their minimum width.
						(var extraPerColumn, var leftoverPixels) = Math.DivRem(-extraWidth, numResizable);

						int done = 0;
						foreach (var column in ColumnSet.Columns) {
							if (column.Visible && column.Width > column.MinWidth) {
								var extraPixels = (done < leftoverPixels ? extraPerColumn + 1
										   : extraPerColumn) * pixelWidth;

								if (column.Width - column.MinWidth < extraPixels) {
									column.Width = column.MinWidth;
								} else {
									done++;
									column.Width -= extraPixels;
								}
							}
						}
					}
					// The widths may have changed, so the cached column position is discarded
					// before TableWidth is updated.
					ResetColumnPositionCache();
					TableWidth = roundedWidth;
				}
				// The header viewport keeps the header's own height and takes only the new width.
				Body.ViewportSize = new SSize(newWidth, newBodyHeight);
				Header.ViewportSize = new SSize(newWidth, Header.TableHeight);
				Redraw(true);
			} else if (heightChanged) {
				// A height-only change keeps the body's width and adds or removes body tiles
				// without touching the columns.
				Body.ViewportSize = new SSize(Body.ViewportWidth, newBodyHeight);
				//don't have to change viewport size or column widths or resize header if height changed
				UpdateBody();
			}
		}

		/// <summary>
		/// Must be called after any width change that UpdateColumnPositionCache does not account
		/// for.
		/// </summary>
		internal void ResetColumnPositionCache() { colXCoordCache.Reset(); }

		#region mouse callbacks
		/// <summary>
		/// With live redraw off, DoDrag only moved a line, so the line is removed here, both tables
		/// are redrawn once and the resize is reported.
		/// </summary>
		private void EndDrag() {
			if (!RedrawAsResizingColumns) {
				Header.RemoveResizingLine();
				Body.RemoveResizingLine();
				Redraw(true);
				OnColumnResized(new ColumnUpdatedEventArgs { Column = currentResizeColumn });
			}
			currentResizeColumn = null;
			dragging = false;
		}

		/// <summary>
		/// Cycles the column's order: None goes to Ascending, Ascending to Descending, and
		/// Descending back to Ascending.
		/// </summary>
		void SortColumn(TableColumn column) {
			if (column == null || !column.Sortable) {
				return;
			}
			SortColumn(column, GetNextSort(column.Sorted));
		}

		/// <summary>
		/// Clears the sort flag on every column, asks the data source to sort by the column's
		/// index, and then sets the new flag. Any visible selection box is removed, whichever
		/// element it belongs to, and then both canvases are redrawn and ColumnSorted is raised.
		/// </summary>
		internal void SortColumn(TableColumn column, TableColumn.SortOrder newSort) {
			for (int c = 0; c < ColumnSet.Columns.Length; c++) {
				var col = ColumnSet.Columns[c];
				if (col.Sorted != TableColumn.SortOrder.None) {
					col.Sorted = TableColumn.SortOrder.None;
				}
			}
			tableDataSource.SortColumn(column.Index, newSort);
			//then turn on new one
			column.Sorted = newSort;

			if (SelectionBoxManager.Current.IsVisible) {
				SelectionBoxManager.Current.RemoveSelectionBox();
			}
			Header.DeHighlightColumn();
			Header.RedrawCanvas();
			Body.RedrawCanvas();
			OnColumnSorted(new ColumnUpdatedEventArgs { Column = column });
		}

		/// <summary>
		/// Sets (add) or clears the column's value filter, then re-applies the filters of every
		/// column to the table's filterable row sets and redraws. With addToExisting the filter is
		/// added beside the column's earlier ones instead of replacing them.
		/// </summary>
		internal void AddRemoveFilter(bool add, TableColumn column, Dictionary<string, FilterRow> filter, bool addToExisting) {
			// Removing a filter, or adding one without addToExisting, first discards all of the
			// column's earlier filters.
			if (!add || !addToExisting)
				column.Filters.Clear();
			// Stores a copy of the dictionary, so later changes the caller makes to filter do not
			// affect the column.
			if (add)
				column.Filters.Add(new Dictionary<string, FilterRow>(filter));
			// Every filterable row set is refiltered with all filtered columns together, while
			// other row sets are skipped by the as cast.
			var filteredColumns = new List<TableColumn>();
			foreach (var col in ColumnSet.Columns)
				if (col.IsFiltered)
					filteredColumns.Add(col);
			// The filter changes the body height before Redraw looks at it, so the change is told
			// here, before the tiles are rebuilt for the viewport the listeners leave.
			var prevTableHeight = Body.TableHeight;
			foreach (var rowSet in tableDataSource.RowSets)
				(rowSet as FilterableRowSet)?.ApplyFilter(filteredColumns);
			if (Cmp.NE(prevTableHeight, Body.TableHeight))
				OnTableBodySizeChanged(new SizeChangedEventArgs { PreviousWidth = Body.TableWidth, NewWidth = Body.TableWidth, PreviousHeight = prevTableHeight, NewHeight = Body.TableHeight });
			Redraw(true);
		}

		internal virtual void OnHighlightedRowChanged(HighlightedRowChangedEventArgs e) {
			HighlightedRowChanged?.Invoke(this, e);
		}
		internal virtual void OnTableBodySizeChanged(SizeChangedEventArgs e) {
			TableBodySizeChanged?.Invoke(this, e);
		}
		protected virtual void OnColumnSorted(ColumnUpdatedEventArgs e) {
			ColumnSorted?.Invoke(this, e);
		}
		protected virtual void OnColumnResized(ColumnUpdatedEventArgs e) {
			ColumnResized?.Invoke(this, e);
		}

		/// <summary>
		/// For example, GetNextSort(None) returns Ascending and GetNextSort(Ascending) returns
		/// Descending.
		/// </summary>
		internal static TableColumn.SortOrder GetNextSort(TableColumn.SortOrder sorted) {
			if (sorted == TableColumn.SortOrder.None) {
				return TableColumn.SortOrder.Ascending;
			} else if (sorted == TableColumn.SortOrder.Descending) {
				return TableColumn.SortOrder.Ascending;
			} else {
				return TableColumn.SortOrder.Descending;
			}
		}

		/// <summary>
		/// Capture is released on every mouse up, before the handled checks.
		/// </summary>
		internal void TableMouseUp(object sender, SimpleMouseButtonEventArgs e) {
			if (mouseCaptureElement != null) {
				mouseCaptureElement.ReleaseMouseCapture();
			}
			if (mouseUpHandled) {
				mouseUpHandled = false;
				e.Handled = true;
				return;
			}
			if (dragging) {
				EndDrag();
				e.Handled = true;
				return;
			}
		}
		/// <summary>
		/// Checks run in priority order: a boundary zone (when resizing is allowed), then a
		/// sortable header, then a clickable item in a body cell. Only the left button does
		/// anything after keyboard focus is taken, and the sender captures the mouse so drags
		/// continue outside it.
		/// </summary>
		internal void TableMouseDown(object sender, SimpleMouseButtonEventArgs e) {
			SetKeyboardFocus();
			if (e.ChangedButton != SMouseButton.Left) {
				return;
			}
			var senderElement = (SimpleFrameworkElement)sender;
			lastClickPt = e.GetPosition(senderElement);
			mouseCaptureElement = senderElement;
			mouseCaptureElement.CaptureMouse();

			if (ColumnsResizable) {
				// A press in a resize zone only records the column; dragging starts later in
				// TableMouseMove.
				currentResizeColumn = GetResizeColumn(lastClickPt);
				if (currentResizeColumn != null) {
					e.Handled = true;
					return;
				}
			}

			// if mouse is over a sortable header, sort by that column
			var colHeader = GetHighlightColumnHeader(sender, lastClickPt);
			if (colHeader != null && colHeader.Sortable) {
				SortColumn(colHeader);
				mouseUpHandled = true;
				e.Handled = true;
				return;
			}

			// if mouse is over a cell, call OnClick
			var items = GetCellContent(sender, lastClickPt);
			// The first cached TableItemVisual whose rectangle contains the press and whose Item
			// is IClickable receives the click; items that are not clickable are passed over.
			if (items != null) {
				for (int c = 0; c < items.Count; c++) {
					if (items[c] is TableItemVisual visual) {
						if (visual.Rect.Contains(lastClickPt)) {
							if (visual.Item is IClickable clicker) {
								clicker.OnClick(new SimpleRoutedEventArgs());
								mouseUpHandled = true;
								e.Handled = true;
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Leaving the table clears any hover highlight and reports NewRow as -1.
		/// </summary>
		internal void TableMouseLeave(object sender, SimpleMouseEventArgs e) {
			if (Body.lastMouseOverRow != -1) {
				var oldRow = Body.lastMouseOverRow;
				Body.DeHighlightRow();
				OnHighlightedRowChanged(new HighlightedRowChangedEventArgs { OldRow = oldRow, NewRow = -1 });
			}
		}
		/// <summary>
		/// An active drag takes precedence over everything else. Otherwise the hover row is updated
		/// from the pointer's position relative to Body, whichever child sent the event, and then
		/// either a drag is started or the cursor is set.
		/// </summary>
		internal void TableMouseMove(object sender, SimpleMouseEventArgs e) {
			var senderElement = (SimpleFrameworkElement)sender;
			var pt = e.GetPosition(senderElement);
			if (dragging) {
				DoDrag(pt);
				e.Handled = true;
				return;
			}
			if (HighlightRowsOnMouseOver) {
				var mousePos = e.GetPosition(Body);
				(var mouseOverRow, _) = Body.ConvertYCoordToRowIndexAndTopEdge(mousePos.Y);
				UpdateRowHighlight(mouseOverRow);
			}
			if (e.LeftButton == SimpleMouseButtonState.Pressed) {
				if (!ColumnsResizable) { return; }
				if (currentResizeColumn != null) {
					if (Math.Abs(pt.X - lastClickPt.X) > WindowInterface.Current.MinimumHorizontalDragDistance ||
					    Math.Abs(pt.Y - lastClickPt.Y) > WindowInterface.Current.MinimumVerticalDragDistance) {
						// The drag reference starts at the press point, so the first DoDrag
						// applies all of the movement since the press.
						lastDragPt = lastClickPt;
						if (!RedrawAsResizingColumns) {
							//get X position of right side of currentResizeColumn
							double x = 0;
							for (int c = 0; c <= currentResizeColumn.Index; c++) {
								if (ColumnSet.Columns[c].Visible) { x += ColumnSet.Columns[c].Width; }
							}
							Header.AddResizingLine(x);
							Body.AddResizingLine(x);
						}
						dragging = true;
						DoDrag(pt);
						e.Handled = true;
						return;
					}
				}
			} else {
				// Over a boundary zone the header highlight is cleared and the method returns, but
				// the resize cursor is shown only when columns are resizable.
				if (GetResizeColumn(pt) != null) {
					Header.DeHighlightColumn(); if (ColumnsResizable) {
						Cursor = SCursorType.SizeWE;
						e.Handled = true;
					}
					return;
				}

				// if mouse is over a header, show the column as "up"
				var mouseOverColumn = GetHighlightColumnHeader(sender, pt);
				if (mouseOverColumn != null && mouseOverColumn.Sortable) {
					Header.HighlightColumn(mouseOverColumn);
					Cursor = SCursorType.Hand;
					e.Handled = true;
					return;
				}
				Header.DeHighlightColumn();

				var items = GetCellContent(sender, pt);

				// if mouse is over a cell, show it as a hand
				if (items != null) {
					for (int c = 0; c < items.Count; c++) {
						if (items[c] is TableItemVisual visual) {
							if (visual.Rect.Contains(pt)) {
								Cursor = SCursorType.Hand;
								e.Handled = true;
								return;
							}
						}
					}
				}

				Cursor = SCursorType.Default;
			}
		}

		/// <summary>
		/// Any index outside the body's rows becomes -1; with 10 rows, a pointer below the last row
		/// gives a row past the end and so becomes -1. The event fires only when the highlighted
		/// row actually changes.
		/// </summary>
		void UpdateRowHighlight(int mouseOverRow) {
			if (mouseOverRow >= Body.rowSet.RowCount || mouseOverRow < 0) {
				mouseOverRow = -1;
			}
			if (Body.lastMouseOverRow != mouseOverRow) {
				var oldRow = Body.lastMouseOverRow;
				Body.DeHighlightRow();
				if (mouseOverRow != -1) {
					Body.HighlightRow(mouseOverRow);
				}
				OnHighlightedRowChanged(new HighlightedRowChangedEventArgs { OldRow = oldRow, NewRow = mouseOverRow });
			}
		}

		/// <summary>
		/// Only the body answers. Points outside the body's table size give null, and otherwise the
		/// cached visuals of the cell under the point are returned.
		/// </summary>
		List<TableCellVisual> GetCellContent(object sender, SPoint pt) {
			if (sender is TableBodyBase rowListHandler) {
				if (pt.Y < 0 || pt.Y > Body.TableHeight) {
					return null;
				}
				if (pt.X < 0 || pt.X > Body.TableWidth) {
					return null;
				}
				var colIndex = ConvertXCoordToColumnIndex(pt.X).colIndex;
				(var rowIndex, _) = rowListHandler.ConvertYCoordToRowIndexAndTopEdge(pt.Y);
				return rowListHandler.GetCachedVisuals(rowIndex, colIndex);
			}
			return null;
		}
		#endregion

		#region internal  updates
		/// <summary>
		/// The change flags are cleared so that AddRemoveTiles can set them. A column width change
		/// in the body needs a full Redraw of both tables, while header or row-height changes need
		/// only a canvas redraw. Redraw is called with false because the size event is raised
		/// below.
		/// </summary>
		internal void UpdateBodyAndHeader() {
			Header.columnWidthChanged = false;
			Header.rowHeightChanged = false;
			Body.columnWidthChanged = false;
			Body.rowHeightChanged = false;

			var prevTableWidth = Body.TableWidth;
			var prevTableHeight = Body.TableHeight;
			Header.AddRemoveTiles();
			Body.AddRemoveTiles();

			if (Body.columnWidthChanged) {
				Redraw(false);
			} else {
				if (Header.columnWidthChanged || Header.rowHeightChanged) {
					Header.RedrawCanvas();
				}
				if (Body.rowHeightChanged) {
					Body.RedrawCanvas();
				}
			}

			if (Cmp.NE(prevTableWidth, Body.TableWidth) || Cmp.NE(prevTableHeight, Body.TableHeight)) {
				OnTableBodySizeChanged(new SizeChangedEventArgs {
					PreviousWidth = prevTableWidth,
					NewWidth = Body.TableWidth,
					PreviousHeight = prevTableHeight,
					NewHeight = Body.TableHeight
				});
			}
		} //add/remove tiles; if column widths changed, must redraw tables
		/// <summary>
		/// Handles vertical scrolling and height changes by touching only the body's tiles.
		/// </summary>
		internal void UpdateBody() {
			Body.columnWidthChanged = false;
			Body.rowHeightChanged = false;

			var prevTableWidth = Body.TableWidth;
			var prevTableHeight = Body.TableHeight;
			Body.AddRemoveTiles();

			if (Body.columnWidthChanged || Body.rowHeightChanged) {
				Redraw(false);
			}

			if (Cmp.NE(prevTableWidth, Body.TableWidth) || Cmp.NE(prevTableHeight, Body.TableHeight)) {
				OnTableBodySizeChanged(new SizeChangedEventArgs {
					PreviousWidth = prevTableWidth,
					NewWidth = Body.TableWidth,
					PreviousHeight = prevTableHeight,
					NewHeight = Body.TableHeight
				});
			}
		}

		/// <summary>
		/// A width change in a column left of the cached column shifts the cached x by the same
		/// delta; changes at or right of it do not move it. Example: with a cache of (3, 150),
		/// column 1 growing by 10 makes it (3, 160).
		/// </summary>
		internal void UpdateColumnPositionCache(int col, double delta) {
			if (col < colXCoordCache.col) { colXCoordCache.colX += delta; }
		}
		#endregion

		#region private helpers
		/// <summary>
		/// Only the header sender yields a column. ConvertXCoordToColumnIndex skips hidden columns,
		/// and an x exactly at the table's right edge returns Columns.Length and so gives null.
		/// </summary>
		TableColumn GetHighlightColumnHeader(object sender, SPoint pt) {
			if (!(sender is TableHeader)) {
				return null;
			}
			if (pt.X < 0 || pt.X > Body.TableWidth) {
				return null;
			}
			var col = ConvertXCoordToColumnIndex(pt.X).colIndex;
			if (col < 0 || col >= ColumnSet.Columns.Length) {
				return null;
			}
			return ColumnSet.Columns[col];
		}

		//pt.x increasing means dragging right -> column gets wider
		void DoDrag(SPoint pt) {
			var ptDelta = pt.X - lastDragPt.X;
			var ptDeltaInPixels = SimpleGraphicsInterface.FloorToExactPixelsX(ptDelta);
			double pixelWidth = SimpleGraphicsInterface.PixelWidth;
			if (Math.Abs(ptDeltaInPixels) < pixelWidth) {
				return;
			}

			var columnsChanged = false;
			// The sub-pixel remainder is kept for the next call. Example with PixelWidth 1: a
			// delta of 3.6 applies 3 and leaves 0.6, so lastDragPt becomes pt.X - 0.6.
			var unappliedDelta = ptDelta - ptDeltaInPixels;
			if (ResizeColumnsToFillContainer) {
				var newWidth = currentResizeColumn.Width + ptDeltaInPixels;
				// Refusing to shrink below the minimum also leaves lastDragPt unchanged, so the
				// pending movement is not dropped.
				if (newWidth < currentResizeColumn.MinWidth) { return; }

				if (ptDeltaInPixels > 0) { // was drag-resizing column to right
					int cols = 0, resizeable = 0;
					double spareWidth = 0;

					for (int c = currentResizeColumn.Index + 1; c < ColumnSet.Columns.Length; c++) { //count number of columns to the right of currentResizeColumn
						var column = ColumnSet.Columns[c];
						if (column.Visible) {
							cols++;
							if (column.Width > column.MinWidth) {
								resizeable++;
								spareWidth += column.Width - column.MinWidth;
							}
						}
					}
					// Growth is allowed only if the visible columns to the right have enough total
					// slack above their minimums to give it up.
					if (resizeable == 0 || spareWidth < ptDeltaInPixels) { return; } //right columns are not wide enough to absorb change
					double spareUsed = 0;
					(int currentResizeEachColsPixels, int currentResizeMod) = Math.DivRem(
						(int)Math.Round(ptDeltaInPixels / pixelWidth, MidpointRounding.AwayFromZero), resizeable);
					int modColumnsAlong = 0;
					for (int c = currentResizeColumn.Index + 1; c < ColumnSet.Columns.Length; c++) {
						var column = ColumnSet.Columns[c];
						if (!column.Visible || column.Width <= column.MinWidth) continue;

						double extraPixels = (modColumnsAlong < currentResizeMod ? currentResizeEachColsPixels + 1 : currentResizeEachColsPixels) * pixelWidth;
						double colSpareWidth = column.Width - column.MinWidth;
						// A column with less slack than its share drops to its minimum and gives
						// only that slack, and it takes no leftover pixel.
						if (colSpareWidth < extraPixels) {
							if (column.Width != column.MinWidth) {
								columnsChanged = true;
							}
							column.Width = column.MinWidth;
							spareUsed += colSpareWidth;
						} else {
							modColumnsAlong++;
							if (extraPixels != 0) {
								columnsChanged = true;
								column.Width -= extraPixels;
								spareUsed += extraPixels;
							}
						}
					}

					// The dragged column grows by exactly what the right columns gave up, so the
					// total width stays the same.
					if (spareUsed != 0) {
						columnsChanged = true;
						currentResizeColumn.Width += spareUsed;
					}

				} else if (ptDeltaInPixels < 0) { // was drag-resizing column to left
					int cols = 0;
					for (int c = currentResizeColumn.Index + 1; c < ColumnSet.Columns.Length; c++) { //count number of columns to the right of currentResizeColumn
						if (ColumnSet.Columns[c].Visible) { cols++; }
					}
					if (cols == 0) { return; }

					(int currentResizeEachColsPixels, int currentResizeMod) = Math.DivRem(
						(int)Math.Round(-ptDeltaInPixels / pixelWidth, MidpointRounding.AwayFromZero), cols);
					int modColumnsAlong = 0;
					for (int c = currentResizeColumn.Index + 1; c < ColumnSet.Columns.Length; c++) {
						var column = ColumnSet.Columns[c];
						if (!column.Visible) { continue; }

						double extraPixels = (modColumnsAlong++ < currentResizeMod ? currentResizeEachColsPixels + 1
								   : currentResizeEachColsPixels) * pixelWidth;
						if (extraPixels != 0) {
							columnsChanged = true;
							column.Width += extraPixels;
						}
					}
					if (currentResizeColumn.Width != newWidth) {
						columnsChanged = true;
						currentResizeColumn.Width = newWidth;
					}
				}
				ResetColumnPositionCache();
			} else {
				// Without fill, dragging right grows both the column and TableWidth.
				if (ptDeltaInPixels > 0) {
					currentResizeColumn.Width += ptDeltaInPixels;
					TableWidth += ptDeltaInPixels;
					columnsChanged = true;
				} else if (ptDeltaInPixels < 0) {
					var remainder = -ptDeltaInPixels; // use absolute for calc ease
					// Shrinks the dragged column first, then the visible columns to its left, each
					// only down to its minimum, and TableWidth drops by the same amount taken.
					for (int c = currentResizeColumn.Index; c >= 0; c--) { //change last/left columns first
						var column = ColumnSet.Columns[c];
						if (!column.Visible) {
							continue;
						}

						// if remainder=3.4 and sparePixels=5 then it is safe just to subtract most of remainder
						var sparePixels = column.Width - column.MinWidth;
						var minPixels = remainder < sparePixels ? remainder : sparePixels;
						column.Width -= minPixels;
						remainder -= minPixels;
						TableWidth -= minPixels;
						if (minPixels != 0) {
							columnsChanged = true;
						}
						if (Cmp.LE(remainder, 0.0)) {
							break;
						}
                    }
                }
				ResetColumnPositionCache();
			}

            Log.LogMessage("currentResizeColumn.Width = " + currentResizeColumn.Width.ToString() + "(px=" +
                (SimpleGraphicsInterface.RoundToExactPixelsX(currentResizeColumn.Width) / SimpleGraphicsInterface.PixelWidth).ToString() + ")");
			// With live redraw on, both tables are rebuilt and ColumnResized is raised only when
			// some width changed; otherwise only the resizing line moves, to the total distance
			// from the press.
			if (RedrawAsResizingColumns) {
				if (columnsChanged) {
					Redraw(true); // The columns are redrawn here.
					OnColumnResized(new ColumnUpdatedEventArgs { Column = currentResizeColumn });
				}
			} else {
				var dragDist = pt.X - lastClickPt.X;

				Header.MoveResizingLine(dragDist);
				Body.MoveResizingLine(dragDist);
			}

			//We need to keep decimals in the resizing section of the program, else artifacts
			//and round-off errors accumulate.
			lastDragPt = new SPoint(pt.X - unappliedDelta, pt.Y);
		}

		// There exists a 5 pixel zone around the boundary between columns where a column
		// can be resized by clicking within that zone.
		TableColumn GetResizeColumn(SPoint pt) {
			if (pt.X < 0 || pt.X > Body.TableWidth) {
				return null;
			}
			if (ResizeColumnsToFillContainer && pt.X > Body.TableWidth - 5) {
				return null;
			}

			var cc = ConvertXCoordToColumnIndex(pt.X);
			int colIndex = cc.colIndex;
			var leftEdge = cc.leftEdge;
			if (colIndex < 0 || colIndex >= ColumnSet.Columns.Length) {
				return null;
			}
			if (pt.X <= leftEdge + 5) {
				//hitting within +5 pixel of row LHS edge, check LHS column
				while ((colIndex = colIndex - 1) >= 0) {
					var column = ColumnSet.Columns[colIndex];
					if (column.Visible) {
						return column;
					}
				}
				return null;
			}
			leftEdge += ColumnSet.Columns[colIndex].Width;
			if (pt.X >= leftEdge - 5) {
				//hitting within 5 pixel of row RHS edge, check RHS column
				return ColumnSet.Columns[colIndex];
			}
			//no relevant colum found
			return null;
		}
		#endregion

		#region redraw
		/// <summary>
		/// Discards and rebuilds every tile of both tables. If the rebuild reports a width or
		/// height change, a second rebuild follows: a body column change rebuilds both tables,
		/// while other changes rebuild only the affected one. Flags still set after that pass
		/// produce a console warning.
		/// </summary>
		internal void Redraw(bool notifyListenersIfResize) {
			Header.columnWidthChanged = false;
			Header.rowHeightChanged = false;
			Body.columnWidthChanged = false;
			Body.rowHeightChanged = false;

			var prevTableWidth = Body.TableWidth;
			var prevTableHeight = Body.TableHeight;
			// Only a selection box attached to this table's header or body is removed, because its
			// tiles are about to be replaced.
			if (SelectionBoxManager.Current.IsVisible && SelectionBoxManager.Current.Box != null && SelectionBoxManager.Current.Box is TableSelectionBox tsb) {
				//remove if selection box is attached to this table
				if (tsb.parent == Header || tsb.parent == Body) {
					SelectionBoxManager.Current.RemoveSelectionBox();
				}
			}
			Header.RemoveAllTiles();
			Header.AddRemoveTiles();
			Body.RemoveAllTiles();
			Body.AddRemoveTiles();

			if (Body.columnWidthChanged) {
				Header.columnWidthChanged = false;
				Header.rowHeightChanged = false;
				Body.columnWidthChanged = false;
				Body.rowHeightChanged = false;
				Header.RemoveAllTiles();
				Header.AddRemoveTiles();
				Body.RemoveAllTiles();
				Body.AddRemoveTiles();
			} else {
				if (Header.columnWidthChanged || Header.rowHeightChanged) {
					Header.columnWidthChanged = false;
					Header.rowHeightChanged = false;
					Header.RemoveAllTiles();
					Header.AddRemoveTiles();
				}
				if (Body.rowHeightChanged) {
					Body.rowHeightChanged = false;
					Body.RemoveAllTiles();
					Body.AddRemoveTiles();
				}
			}
			// The hover overlay was lost with the old tiles, so it is created again for the row
			// that is still highlighted.
			if (Body.lastMouseOverRow >= 0) {
				Body.CreateRowHighlightOverlay(Body.lastMouseOverRow, 0);
			}

			if (notifyListenersIfResize) {
				if (Cmp.NE(prevTableWidth, Body.TableWidth) || Cmp.NE(prevTableHeight, Body.TableHeight)) {
					OnTableBodySizeChanged(new SizeChangedEventArgs {
						PreviousWidth = prevTableWidth,
						NewWidth = Body.TableWidth,
						PreviousHeight = prevTableHeight,
						NewHeight = Body.TableHeight
					});
				}
			}
			if (Header.columnWidthChanged || Header.rowHeightChanged ||
			    Body.columnWidthChanged || Body.rowHeightChanged) {
				Console.WriteLine("Warning: RedrawNeeded");
			}
		}

		/// <summary>
		/// Lays out text in a cell and draws it unless measureOnly is set. The result's first
		/// argument tells whether the content fit inside the cell with its padding; when it does
		/// not fit, nothing is drawn and only the sizes are returned.
		/// </summary>
		internal static DrawingResult CreateCellTextVisual(
			IDrawingContext drawingContext, string str, double xPos, double yPos,
			double cellWidth, ColumnHorizontalAlignment horizontalAlignment, double cellHeight, double leftPadding, double rightPadding,
			SGlyphTypeface typeface, CultureInfo culture, int fontSize, SBrush foreground, bool trim, bool measureOnly,
			double topPadding, double bottomPadding) {

			if (str == null) {
				return new DrawingResult(false, default, 0, 0, 0, 0);
			}

			int maxLines;
			double maxWidth;
			// Trimmed text is limited to one line and to the cell width minus padding.
			// Right-aligned text drops the left padding from this limit and left-aligned text
			// drops the right padding.
			if (trim) {
				if (horizontalAlignment == ColumnHorizontalAlignment.Right) {
					leftPadding = 0;
				} else if (horizontalAlignment == ColumnHorizontalAlignment.Left) {
					rightPadding = 0;
				}
				maxWidth = cellWidth - (leftPadding + rightPadding);
				if (maxWidth < 0) {
					maxWidth = 0;
				}
				maxLines = 1;
			} else {
				maxLines = Int32.MaxValue; //user may want to customize this in the future
				maxWidth = 0;
			}

			var formattedText = new SimpleFormattedText(str, culture, typeface, fontSize, maxWidth,
				SimpleTextTrimming.CharacterEllipsis, maxLines, maxWidth != 0 && maxLines > 1);
			double contentWidth = formattedText.Width;
			double leftRightPadsWidth = contentWidth + leftPadding + rightPadding;
			double contentHeight = formattedText.Height;
			double topBottomPadsHeights = contentHeight + topPadding + bottomPadding;
			if (leftRightPadsWidth > cellWidth || topBottomPadsHeights > cellHeight) {
				// Only a height overflow is logged, and only the first time across all tables.
				if (!LoggedCellSizeWarning && topBottomPadsHeights > cellHeight) {
					Console.Write("Warning: May not be displaying cell text because font is too large (warning will not be repeated) : ");
					Console.WriteLine(" contentHeight=" + topBottomPadsHeights + " cellHeight=" + cellHeight);
					LoggedCellSizeWarning = true;
				}
				return new DrawingResult(false, new SPoint(), contentWidth, leftRightPadsWidth, contentHeight,
				topBottomPadsHeights);
			}

			double xMargin;
			// Centering uses the whole cell width and ignores padding. Right alignment leaves
			// rightPadding at the right, so a 40-wide text in a 100-wide cell with right padding 4
			// gets an x margin of 56.
			if (horizontalAlignment == ColumnHorizontalAlignment.Center) {
				xMargin = (cellWidth - contentWidth) / 2;
			} else if (horizontalAlignment == ColumnHorizontalAlignment.Right) {
				xMargin = cellWidth - (contentWidth + rightPadding);
			} else {
				xMargin = leftPadding;
			}
			// Vertical centering also ignores the top and bottom padding, which only affect the
			// fit test.
			var yMargin = (cellHeight - contentHeight) / 2;
			var pos = new SPoint(xPos + xMargin, yPos + yMargin);
			if (!measureOnly) {
				DrawingFunctions.DrawText(drawingContext, formattedText, foreground, pos);
			}
			return new DrawingResult(true, pos, contentWidth, leftRightPadsWidth, contentHeight, topBottomPadsHeights);
		}

		/// <summary>
		/// Same layout and fit rules as the text version, for an image. The image keeps its own
		/// height, and its width either stays its own or, with FillHorizontal, stretches to the
		/// cell width minus padding.
		/// </summary>
		internal static DrawingResult CreateImageVisual(
			IDrawingContext drawingContext, GeometryImage imageSource, double xPos, double yPos,
			double cellWidth, ColumnHorizontalAlignment horizontalAlignment, double cellHeight, double leftPadding, double rightPadding,
			bool measureOnly, double topPadding, double bottomPadding, CellStyle cellStyle
		) {
			if (imageSource == null) {
				return new DrawingResult(false, new SPoint(), 0, 0, 0, 0);
			}
			var contentHeight = imageSource.Size.Height;

			double contentWidth;
			if (cellStyle != null && cellStyle.FillHorizontal) {
				contentWidth = cellWidth - (leftPadding + rightPadding);
			} else {
				contentWidth = imageSource.Size.Width;
            }

            var widthIncludingPads = contentWidth + leftPadding + rightPadding;
			var heightIncludingPads = contentHeight + topPadding + bottomPadding;
			if (widthIncludingPads > cellWidth || heightIncludingPads > cellHeight) {
				return new DrawingResult(false, new SPoint(), contentWidth, widthIncludingPads, contentHeight, heightIncludingPads);
			}

			double xMargin;
			if (horizontalAlignment == ColumnHorizontalAlignment.Center) {
				xMargin = (cellWidth - contentWidth) / 2;
			} else if (horizontalAlignment == ColumnHorizontalAlignment.Right) {
				xMargin = cellWidth - (contentWidth + rightPadding);
			} else {
				xMargin = leftPadding;
			}
			// the image is centered vertically in the cell
			var yMargin = (cellHeight - contentHeight) / 2;
			var pos = new SPoint(xPos + xMargin, yPos + yMargin);
			if (!measureOnly) {
				imageSource.DrawImage(drawingContext, pos, true, contentWidth, contentHeight);
			}
			return new DrawingResult(true, pos, contentWidth, widthIncludingPads, contentHeight, heightIncludingPads);
		}
		#endregion

		#region scrolling
		/// <summary>
		/// The body's viewport begins directly below the header.
		/// </summary>
		public override SPoint ViewportPosition => new SPoint(0, Header.TableHeight);

		/// <summary>
		/// Horizontal scrolling is applied to both children so the header columns stay aligned with
		/// the body.
		/// </summary>
		public override double ViewportLeft {
			get { return Body.ViewportLeft; }
			set {
				Body.ViewportLeft = value;
				Header.ViewportLeft = value;
			}
		}

		/// <summary>
		/// Vertical scrolling moves only the body, so the header stays in place.
		/// </summary>
		public override double ViewportTop {
			get { return Body.ViewportTop; }
			set { Body.ViewportTop = value; }
		}

		public override double ContentHeight => Body.TableHeight;
		public override double ContentWidth => Body.TableWidth;
		public override double ViewportHeight => ViewportSize.Height;
		public override double ViewportWidth => ViewportSize.Width;

		public override SSize ViewportSize {
			get { return Body.ViewportSize; }
			set { Body.ViewportSize = value; }
		}

		/// <summary>
		/// Vertical scrolling updates only the body, while any other scroll type updates both
		/// tables.
		/// </summary>
		protected override void OnScroll(object sender, ScrollableElementEventArgs e) {
			if (e.ScrollEventType == ScrollableElementEventType.Vertical) {
				UpdateBody();
			} else {
				UpdateBodyAndHeader();
			}
			e.Handled = true;
		}
		#endregion
	}

	//used by tile content wrappers to keep column in ReadOnlyTable object
	internal class TableItemVisual : TableCellVisual {
		/// <summary>
		/// TableMouseDown checks whether this is IClickable, and Rect, in body coordinates, is the
		/// area used for the click and hand-cursor hit tests.
		/// </summary>
		internal object Item;
		internal SRect Rect;
		internal double Left => Rect.Left;
		internal double Top => Rect.Top;
		internal double Width => Rect.Width;
		internal double Height => Rect.Height;

		internal TableItemVisual(object item, int rowIndex, int colIndex, int zIndex) : base(rowIndex, colIndex, zIndex) {
			Item = item;
		}
	}
}
