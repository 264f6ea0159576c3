/*
 * Supplies the rows and columns of the value list in a column's filter popup: a narrow check box
 * column and a text column. The constructor builds two row sets, an invisible header set followed
 * by FilterRowSet. FilterRowSet scans every unfiltered row of the source FilterableRowSet for the
 * chosen column and keeps one FilterRow per case-insensitive distinct value. Fixed entries such as
 * select all sit in a separate list ahead of the value rows. Check state lives only in the
 * FilterRow objects: clicks and check box events change it, and the owning window reads
 * rowDictionary, AllSelected and AddCurrentSelectionToFilter to build the column filter.
 */
using System;
using System.Collections.Generic;
using SimpleFramework.Media;
using SimpleFramework.Input;

namespace SimpleFramework.Controls
{
	internal class FilterColumnDataSource : TableDataSource
	{
		private ColumnSet columnSet;
		internal FilterRowSet filterRowSet;
		private RowSet[] rowSets;

		internal override RowSet[] RowSets
		{
			get { return rowSets; }
		}

		internal override ColumnSet ColumnSet
		{
			get { return columnSet; }
		}

		internal FilterColumnDataSource(FilterableRowSet rowSet, TableColumn column)
		{
			double defaultRowHeight = SimpleGraphicsInterface.RoundToExactPixelsY(18);
			// The check box column does not grow, while the text column widens to fit the longest
			// value.
			var columns = new TableColumn[]
			{
#pragma warning disable IDE0017 // Simplify object initialization
				new TableColumn("CheckBox", 20, 0) { ExpandToContentWidth = false },
				new TableColumn("Text", 100, 1) { ExpandToContentWidth = true }
#pragma warning restore IDE0017
			};

			columnSet = new ColumnSet(columns);
			// the row set (will be at index One in rowSets, since the first RowSet is invisible)
			filterRowSet = new FilterRowSet(rowSet, column, defaultRowHeight);

			// The order matters: callers reach the value list as rowSets[1], behind the hidden
			// header set.
			rowSets = new RowSet[] {
				// the top row set is invisible
				new HiddenHeaderRowSet()
				, filterRowSet
			};
		}

		internal class FilterRowSet : RowSet
		{
			TableColumn column;
			FilterableRowSet rowSet;
			CellStyle LeftColumnStyle;
			/// <summary>
			/// Value rows hold the same FilterRow objects that rowDictionary holds under their
			/// upper-case keys, so a check toggled through either one is seen by both.
			/// </summary>
			internal List<FilterRow> rowList = new List<FilterRow>();
			internal Dictionary<string, FilterRow> rowDictionary
				= new();
			/// <summary>
			/// Fixed entries that precede the value rows, so table row indexes below
			/// topRowList.Count address this list.
			/// </summary>
			List<FilterRow> topRowList = new List<FilterRow>();

			internal FilterRowSet(FilterableRowSet rowSet, TableColumn column, double defaultRowHeight) : base(defaultRowHeight)
			{
				this.column = column;
				this.rowSet = rowSet;

				LeftColumnStyle = new CellStyle()
				{
					LeftPadding = 4,
					BackgroundColor = Theme.Current.BackgroundBrushColor
				};

				// Builds the unsearched list with every value checked, then copies the stored
				// check states from the column's existing filters.
				UpdateFilter("");
				UpdateCheckBoxes();
			}

			private void UpdateCheckBoxes()
			{
				// When the column is not filtered, every value row keeps the checked state that
				// UpdateFilter gave it.
				if (column.IsFiltered)
				{
					for (int i = 0; i < rowList.Count; i++)
						rowList[i].IsChecked = false;

					// Each stored filter dictionary is applied in turn, so a value found in a
					// later dictionary overrides an earlier one. Values missing from all of them
					// stay unchecked.
					foreach (Dictionary<string, FilterRow> filterList in column.Filters)
					{
						for (int i = 0; i < rowList.Count; i++)
						{
							FilterRow r = rowList[i];
							FilterRow storedRow;
							if (filterList.TryGetValue(FilterRow.ConvertToLookupKey(r.Text), out storedRow))
								r.IsChecked = storedRow.IsChecked;
						}
					}
				}
			}

			internal bool AddCurrentSelectionToFilter
			{
				get
				{
					// The second fixed row exists only while search text is present.
					return topRowList.Count > 1 && topRowList[1].IsChecked;
				}
			}

			/// <summary>
			/// Rebuilds both lists from scratch and creates every value row checked, without
			/// reapplying stored filter states. For example, one fixed row plus five distinct
			/// values sets TableHeight to 6 × DefaultRowHeight.
			/// </summary>
			internal void UpdateFilter(string filterStr)
			{
				topRowList.Clear();
				rowList.Clear();
				rowDictionary.Clear();

				if (string.IsNullOrEmpty(filterStr))
				{
					topRowList.Add(new FilterRow("(Select All)", !column.IsFiltered));
				}
				else
				{
					topRowList.Add(new FilterRow("(Select All Search Results)", true));
					topRowList.Add(new FilterRow("Add current selection to filter", false));
				}
				for (int r = 0; r < rowSet.UnfilteredRowCount; r++)
				{
					if (rowSet.IsRowFilterable(r))
					{
						string str = rowSet.GetCellContentUnfiltered(r, column.Index).ToString();
						if (MatchFilter(str, filterStr))
						{
							string key = FilterRow.ConvertToLookupKey(str);
							// The first spelling seen wins: "Apple" and later "APPLE" share the
							// key "APPLE", so only "Apple" is listed.
							if (!rowDictionary.ContainsKey(key))
							{
								FilterRow filterRow = new FilterRow(str, true);
								rowList.Add(filterRow);
								rowDictionary.Add(key, filterRow);
							}
						}
					}
				}

				// refresh the base class row constants
				TableHeight = (rowList.Count + topRowList.Count) * DefaultRowHeight;
			}

			static bool MatchFilter(string rowText, string filterStr)
			{
				// Case-insensitive substring match; an empty search string matches every row.
				return rowText.Contains(filterStr, StringComparison.OrdinalIgnoreCase);
			}

			internal override int RowCount
			{
				get
				{
					return rowList.Count + topRowList.Count;
				}
			}

			internal bool AllSelected
			{
				get
				{
					// False whenever search text is present, because a search adds a second fixed
					// row.
					return topRowList.Count == 1 && topRowList[0].IsChecked == true;
				}
			}

			internal bool AtLeastOneChecked()
			{
				for (int i = 0; i < rowList.Count; i++)
				{
					if (rowList[i].IsChecked)
						return true;
				}
				return false;
			}

			internal override CellContent GetCellContent(int row, int column)
			{
				if (column == 0)
				{
					// A new check box is built on every call, so its state always mirrors the
					// FilterRow model.
					var checkBox = new SimpleCheckBox() { VerticalAlignment = SimpleVerticalAlignment.Center, Height = 12, Width = 12 };
					if (row < topRowList.Count)
					{
						checkBox.IsChecked = topRowList[row].IsChecked;
						if (row == 0)
						{
							checkBox.CheckChanged += delegate (object o, SimpleRoutedEventArgs e)
							{
								SetAllRows(((SimpleCheckBox)o).IsChecked);
							};
						}
					}
					else
					{
						checkBox.CheckChanged += delegate (object o, SimpleRoutedEventArgs e)
							{
								UpdateSelectAllChecked(((SimpleCheckBox)o).IsChecked);
							};
						// Table rows past the fixed entries are shifted by their count. With two
						// fixed rows, table row 5 maps to rowList[3].
						checkBox.IsChecked = rowList[row - topRowList.Count].IsChecked;
					}
					return new CellContent(CellContent.ContentType.FrameworkElement, checkBox);
				}
				
				string content;
				if (row < topRowList.Count)
				{
					content = topRowList[row].Text;
				}
				else
				{
					content = rowList[row - topRowList.Count].Text;
					// Trimming changes only what is displayed; the stored Text and its lookup key
					// stay whole.
					content = SimpleFormattedText.TrimMultiLines(content);
				}
				return new CellContent(CellContent.ContentType.Text, content);
			}

			private void UpdateSelectAllChecked(bool isChecked)
			{
				// Unchecking any value clears the select-all row, but checking a value never sets
				// it back.
				if (!isChecked)
					topRowList[0].IsChecked = false;
			}


			internal override CellStyle GetCellStyle(int row, int column)
			{
				return column == 0 ? LeftColumnStyle : null;
			}

			internal void RowMouseUp(int row)
			{
				if (row >= 0 && row < this.RowCount)
				{
					if (row < topRowList.Count)
					{
						FilterRow fr = topRowList[row];
						fr.IsChecked = !fr.IsChecked;
						if (row == 0)
							SetAllRows(fr.IsChecked);
					}
					else
					{
						int valueRowIndex = row - topRowList.Count;
						FilterRow fr = rowList[valueRowIndex];
						fr.IsChecked = !fr.IsChecked;
						UpdateSelectAllChecked(fr.IsChecked);
					}
				}
			}

			private void SetAllRows(bool isChecked)
			{
				for (int i = 0; i < rowList.Count; i++)
					rowList[i].IsChecked = isChecked;
			}
		}
	}

	internal class FilterRow
	{
		internal string Text;
		internal bool IsChecked;

		public FilterRow(string text, bool isChecked)
		{
			this.Text = text;
			this.IsChecked = isChecked;
		}

		internal static string ConvertToLookupKey(string text)
		{
			// Upper-casing with the invariant culture makes keys compare case-insensitively.
			// ApplyFilter and UpdateCheckBoxes build their keys through this same method, so they
			// match these entries.
			return text.ToUpperInvariant();
		}
	}
}
