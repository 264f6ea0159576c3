/*
 * Builds the popup that opens from a table column header, with sort commands, a clear filter
 * command, a search box, the list of column values with check boxes, and OK and Cancel buttons,
 * laid out in an eight-row grid. Sort and clear commands act on the table and close the window at
 * once. The search box drives FilterColumnDataSource.UpdateFilter, and clicks in the value list
 * toggle its FilterRow states through RowMouseUp. OK turns the checked states into a call to
 * table.AddRemoveFilter, or removes the filter when everything is selected.
 */
using System;
using SimpleFramework.Media;
using SimpleFramework.Input;

namespace SimpleFramework.Controls
{
	internal class FilterOptionsWindow : SimpleWindow
	{
		private ScrollableTable filterTable;
		/// <summary>
		/// Stays null when the table has no filterable row set at index 1, so OK then only closes
		/// the window.
		/// </summary>
		private FilterColumnDataSource filterColumnDataSource;

		double iconPadding = 8;
		double iconWidth = 16;
		double iconHeight = 16;
		double rowHeight = 30;
		double separatorRowHeight = 8;
		double buttonHeight = 22;
		double textBoxHeight = 22;

		/// <summary>
		/// Set on the first focus, so the placeholder is cleared and the TextChanged handler is
		/// attached only once.
		/// </summary>
		private bool searchBoxReceivedFocus;

		public FilterOptionsWindow(ReadOnlyTable table, TableColumn column, SRect columnCanvasPos) : base(MainSimpleWindow.Current)
		{
			// Grid rows, top to bottom: sort A to Z, sort Z to A, separator, clear filter,
			// separator, search box, value list, buttons.
			var grid = new SimpleGrid(8, 1);
			grid.SetColWidth(0, 20, new SimpleGridLength(1, SimpleGridUnitType.Star));
			grid.SetRowHeight(0, rowHeight, new SimpleGridLength(rowHeight));
			grid.SetRowHeight(1, rowHeight, new SimpleGridLength(rowHeight));
			grid.SetRowHeight(2, separatorRowHeight, new SimpleGridLength(separatorRowHeight));
			grid.SetRowHeight(3, rowHeight, new SimpleGridLength(rowHeight));
			grid.SetRowHeight(4, separatorRowHeight, new SimpleGridLength(separatorRowHeight));
			grid.SetRowHeight(5, textBoxHeight + 8, new SimpleGridLength(textBoxHeight + 8));
			// The value list row takes the star share, so it absorbs whatever height the fixed
			// rows leave.
			grid.SetRowHeight(6, rowHeight, new SimpleGridLength(1, SimpleGridUnitType.Star));
			grid.SetRowHeight(7, buttonHeight + 16, new SimpleGridLength(buttonHeight + 16));

			//////////////////////////////////////////////////////////////////////////////////

			if (column.Sortable)
			{
				// The selected flag draws a border around the icon of the sort order already in
				// effect.
				var sortAscendingItem = CreateMenuItem(TableImageResources.SortAscending, "Sort A to Z", column.Sorted == TableColumn.SortOrder.Ascending, true);
				sortAscendingItem.MouseUp += delegate
				{
					table.SortColumn(column, TableColumn.SortOrder.Ascending);
					Close(WindowResult.OK);
				};
				grid.SetCellContent(0, 0, sortAscendingItem);

				var sortDescendingItem = CreateMenuItem(TableImageResources.SortDescending, "Sort Z to A", column.Sorted == TableColumn.SortOrder.Descending, true);
				sortDescendingItem.MouseUp += delegate
				{
					table.SortColumn(column, TableColumn.SortOrder.Descending);
					Close(WindowResult.OK);
				};
				grid.SetCellContent(1, 0, sortDescendingItem);
				grid.SetCellContent(2, 0, CreateSeparator());
			}
			else
			{
				// Collapses the sort rows and their separator to zero height, so the clear filter
				// item moves to the top.
				grid.SetRowHeight(0, 0, new SimpleGridLength(0));
				grid.SetRowHeight(1, 0, new SimpleGridLength(0));
				grid.SetRowHeight(2, 0, new SimpleGridLength(0));
			}

			//////////////////////////////////////////////////////////////////////////////////

			if (table.tableDataSource.RowSets.Length > 1)
			{
				FilterableRowSet filterableRowSet = table.tableDataSource.RowSets[1] as FilterableRowSet;
				if (filterableRowSet != null)
				{
					{
						// The item is greyed out unless the column is filtered, and its handler
						// repeats that check, so a click on the greyed item does nothing.
						var clearFilterItem = CreateMenuItem(TableImageResources.DeleteFilter, "Clear Filter From \"" + column.HeaderTitle + "\"", false, column.IsFiltered);
						clearFilterItem.MouseUp += delegate
						{
							if (column.IsFiltered)
							{
								table.AddRemoveFilter(false, column, null, false);
								Close(WindowResult.OK);
							}
						};
						grid.SetCellContent(3, 0, clearFilterItem);
						grid.SetCellContent(4, 0, CreateSeparator());
					}

					// The left margin of 8 + 8 + 16 = 32 lines the box up with the menu labels,
					// which sit just past the icons. The grey "Search" text acts as a placeholder.
					var textBox = new SimpleTextBox
					{
						HorizontalAlignment = SimpleHorizontalAlignment.Stretch,
						Margin = new SimpleThickness(iconPadding + iconPadding + iconWidth, 4, DragFunctions.RectMouseoverEdgeTolerance, 0),
						Height = textBoxHeight,
						VerticalAlignment = SimpleVerticalAlignment.Top,
						Text = "Search",
						Foreground = Theme.Current.DisabledControlForegroundBrush
					};

					textBox.GotKeyboardFocus += (o, e) =>
					{
						if (!searchBoxReceivedFocus)
						{
							searchBoxReceivedFocus = true;
							textBox.Text = "";
							textBox.Foreground = Theme.Current.ForegroundBrush;
							textBox.Refresh();
							// The handler is attached only after the placeholder has been cleared,
							// so setting the text to "" above does not run a search.
							textBox.TextChanged += (c, g) =>
							{
								// Each keystroke rebuilds the list with every match checked, so
								// checks made before typing are not kept. The scroll position is
								// reset to the top because the row count changes.
								filterColumnDataSource.filterRowSet.UpdateFilter(g.NewText);
								filterTable.ScrollViewer.ScrollVerticalTo(0);
								filterTable.Refresh();
							};
						}
					};

					grid.SetCellContent(5, 0, textBox);

					filterColumnDataSource = new FilterColumnDataSource(filterableRowSet, column);
					filterTable = new ScrollableTable(filterColumnDataSource);
					filterTable.HideHeader();
					filterTable.Table.Body.ColumnPen = null;
					filterTable.Table.Body.RowPen = null;
					filterTable.Table.ResizeColumnsToFillContainer = false;
					filterTable.Table.Body.CellXPadding = 2;
					filterTable.Table.Body.CellYPadding = 0;
					filterTable.Table.ColumnsResizable = false;
					// Rows are not selectable. Clicks are handled by CheckBoxTable_MouseUp, which
					// toggles the model and redraws.
					filterTable.Table.Body.SelectionMode = TableSelectionMode.NotSelectable;
					filterTable.ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.AutoCollapse;
					filterTable.ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.AutoCollapse;
					filterTable.Table.Body.MouseUp += CheckBoxTable_MouseUp;

					var filterBorder = new SimpleBorder
					{
						BorderStyle = BorderStyle.Single,
						Thickness = SimpleGraphicsInterface.PixelWidth,
						Padding = new SimpleThickness(0),
						BorderBrush = Theme.Current.BorderBrush,
						HorizontalAlignment = SimpleHorizontalAlignment.Stretch,
						Margin = new SimpleThickness(iconPadding + iconPadding + iconWidth, 4, DragFunctions.RectMouseoverEdgeTolerance, 0),
						Child = filterTable
					};

					grid.SetCellContent(6, 0, filterBorder);
				}
			}

			//////////////////////////////////////////////////////////////////////////////////

			var filterOkCancelButtonGrid = new SimplePanel();

			const double buttonSpacing = 8;
			// cancel button
			var cancelButton = new SimpleButton
			{
				Label = "Cancel",
				HorizontalAlignment = SimpleHorizontalAlignment.Right,
				Width = 60,
				Height = buttonHeight,
				VerticalAlignment = SimpleVerticalAlignment.Center,
				Margin = new SimpleThickness(0, 0, buttonSpacing, 0),
			};
			cancelButton.Click += delegate { Close(WindowResult.Cancel); };

			var okButton = new SimpleButton
			{
				Label = "OK",
				HorizontalAlignment = SimpleHorizontalAlignment.Right,
				Margin = new SimpleThickness(0, 0, cancelButton.Width + buttonSpacing + buttonSpacing, buttonSpacing),
				Width = 60,
				Height = buttonHeight,
				VerticalAlignment = SimpleVerticalAlignment.Center
			};
			okButton.Click += delegate
			{
				// Without a filterable row set there is no value list, so OK only closes the
				// window.
				if (filterColumnDataSource == null)
				{
					Close(WindowResult.OK);
					return;
				}
				// When select all is checked without a search, the filter is removed. Otherwise a
				// filter is applied only if at least one value is checked; with none checked, OK
				// closes without changing the filter.
				if (!filterColumnDataSource.filterRowSet.AllSelected)
				{
					if (filterColumnDataSource.filterRowSet.AtLeastOneChecked())
					{
						bool addToExisting = filterColumnDataSource.filterRowSet.AddCurrentSelectionToFilter;
						// Passes the whole dictionary, unchecked values included, because
						// ApplyFilter reads each entry's IsChecked.
						table.AddRemoveFilter(true, column, filterColumnDataSource.filterRowSet.rowDictionary, addToExisting);
					}
				}
				else
					table.AddRemoveFilter(false, column, null, false);

				Close(WindowResult.OK);
			};
			filterOkCancelButtonGrid.AddChild(okButton);
			filterOkCancelButtonGrid.AddChild(cancelButton);
			grid.SetCellContent(7, 0, filterOkCancelButtonGrid);

			//////////////////////////////////////////////////////////////////////////////////

			var windowWidth = 300d;
			// Height is 270 + 8 + 30 + 22 + 8 + 22 + 16 = 376 at the field values above, with a
			// width of 300.
			WindowSize = new SSize(windowWidth, 270 + 8 + rowHeight + textBoxHeight + 8 + buttonHeight + 16);

			var position = columnCanvasPos.BottomLeft;
			// If the window would run past the bottom of the main window, it opens above the
			// column's bottom-left point instead of below it.
			if (position.y + WindowSize.Height > MainSimpleWindow.Current.WindowSize.Height)
			{
				position.y -= WindowSize.Height;
			}
			// If the window still falls off the top, the left or the right edge, it is centred on
			// the parent.
			if (position.x < 0 || position.y < 0
				|| position.x + WindowSize.Width > MainSimpleWindow.Current.WindowSize.Width)
			{
				CenterOnParent();
			}
			else
			{
				WindowLeft = position.X;
				WindowTop = position.Y;
			}

			AddChild(grid);
		}

		private void CheckBoxTable_MouseUp(object sender, SimpleMouseButtonEventArgs e)
		{
			FilterColumnDataSource.FilterRowSet frs = filterColumnDataSource.filterRowSet;
			SPoint p = e.GetPosition((SimpleFrameworkElement)sender);

			// Maps the click's Y position in the table body to a row index and ignores positions
			// outside the list.
			int row = filterTable.Table.Body.ConvertYCoordToRowIndexAndTopEdge(p.Y).Item1;
			if (row >= 0 && row < frs.RowCount)
			{
				frs.RowMouseUp(row);
				filterTable.Refresh();
			}
		}

		private SimpleFrameworkElement CreateSeparator()
		{
			return new SimplePanel()
			{
				Background = SBrushes.LightGray,
				VerticalAlignment = SimpleVerticalAlignment.Center,
				Height = SimpleGraphicsInterface.PixelHeight,
				Margin = new SimpleThickness(iconPadding + iconPadding + iconWidth, 0, 0, 0)
			};
		}

		private SimplePanel CreateMenuItem(GeometryImage geoImage, string text, bool selected, bool enabled)
		{
			var panel = new SimplePanel();

			var image = new SimpleImage
			{
				Image = geoImage,
				Enabled = enabled
			};
			var border = new SimpleBorder
			{
				Child = image,
				HorizontalAlignment = SimpleHorizontalAlignment.Left,
				VerticalAlignment = SimpleVerticalAlignment.Center,
				Margin = new SimpleThickness(iconPadding, 0, 0, 0),
				Height = iconHeight + 2,
				Width = iconWidth + 2,
				BorderStyle = BorderStyle.Single,
				Background = SBrushes.Transparent
			};
			// A visible border marks the selected item; a transparent one keeps the icon in the
			// same place.
			if (selected)
				border.BorderBrush = Theme.Current.ForegroundBrush;
			else
				border.BorderBrush = SBrushes.Transparent;

			panel.AddChild(border);

			panel.AddChild(new SimpleLabel
			{
				Text = text,
				HorizontalAlignment = SimpleHorizontalAlignment.Left,
				VerticalAlignment = SimpleVerticalAlignment.Center,
				Margin = new SimpleThickness(iconPadding + iconPadding + iconWidth, 0, 0, 0),
				Foreground = enabled ? Theme.Current.ForegroundBrush : Theme.Current.DisabledControlForegroundBrush
			});

			// Disabled items get no hover highlight, and their labels use the disabled foreground.
			if (enabled)
			{
				panel.MouseEnter += (o, e) =>
				{
					panel.Background = Theme.Current.ColumnHeaderHighlightBackgroundBrush;
					panel.Refresh();
				};
				panel.MouseLeave += (o, e) =>
				{
					panel.Background = Theme.Current.BackgroundBrush;
					panel.Refresh();
				};
			}

			return panel;
		}
	}
}
