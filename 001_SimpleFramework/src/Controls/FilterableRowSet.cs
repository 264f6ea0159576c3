using System;
using System.Collections.Generic;

namespace SimpleFramework.Controls
{
	/// <summary>
	/// Row set whose visible rows are a filtered subset of the underlying rows; the base RowSet
	/// sees only filtered indices, and subclasses supply the unfiltered data.
	/// </summary>
	public abstract class FilterableRowSet : RowSet
	{
		private int hiddenRowCount;  //row count hidden (the difference between SimpleObjectsRowCount and the visible RowCount that appears in the base class
	
		internal abstract int UnfilteredRowCount { get; } // number of all Rows (regardless of how many are hidden due to the filter).  I.e. unfiltered row count.  

		internal abstract CellContent GetCellContentUnfiltered(int row, int column);
		// the content of the cells at the specified unfiltered row, including even rows hidden by the filter.  I.e. the unfiltered row.

		internal abstract CellStyle GetCellStyleUnfiltered(int row, int column); // style of the cells in the unfiltered physical row

		private List<int> unfilteredIndexLookup = new List<int>();  // the indices of the visible rows.  To access the SimpleObjects the index must first be translated from the filtered index used here in the RowSet base class to the unfiltered index into SimpleObjects. 

		protected FilterableRowSet(double defaultRowHeight) : base(defaultRowHeight) { }

		/// <summary>
		/// An empty lookup means no filter is in effect, so the filtered index equals the
		/// unfiltered one.
		/// </summary>
		protected internal int GetUnfilteredRowIndex(int filteredRowIndex)
		{
			if (unfilteredIndexLookup.Count > 0)
				return unfilteredIndexLookup[filteredRowIndex];
			else
				return filteredRowIndex;
		}

		internal sealed override int RowCount
		{
			get
			{
				return UnfilteredRowCount - hiddenRowCount;
			}
		}

		internal sealed override CellContent GetCellContent(int row, int col)
		{
			row = GetUnfilteredRowIndex(row);
			return GetCellContentUnfiltered(row, col);
		}

		internal sealed override CellStyle GetCellStyle(int row, int column)
		{
			row = GetUnfilteredRowIndex(row);
			return GetCellStyleUnfiltered(row, column);
		}

		internal virtual bool IsRowFilterable(int row)
		{
			return true;
		}

		/// <summary>
		/// Rebuilds the visible-row lookup from scratch. A row stays visible only if every filtered
		/// column keeps it, so columns combine as AND.
		/// </summary>
		internal virtual void ApplyFilter(List<TableColumn> filteredCols)
		{
			unfilteredIndexLookup.Clear();
			hiddenRowCount = 0;
			if (filteredCols != null && filteredCols.Count > 0)
			{
				// greater than 0 filtered columns

				bool[] visible = new bool[UnfilteredRowCount];
				for (int i = 0; i < visible.Length; i++)
					visible[i] = true;  // initially all are visible

				for (int i = 0; i < filteredCols.Count; i++)
				{
					TableColumn tc = filteredCols[i];
					if (tc.IsFiltered)
					{
						for (int row = 0; row < visible.Length; row++)
						{
							bool isVisibleNow = false;
							if (visible[row])
							{
								CellContent content = GetCellContentUnfiltered(row, tc.Index);
								// When a value appears in several filter dictionaries of the same
								// column, the last dictionary that holds it decides the result.
								foreach (Dictionary<string, FilterRow> filter in tc.Filters)
								{
									FilterRow r;
									if (filter.TryGetValue(FilterRow.ConvertToLookupKey(content.ToString()), out r))
									{
										isVisibleNow = r.IsChecked;
									}
								}
							}
							// A row whose value is in none of the column's filters is hidden.
							visible[row] = isVisibleNow;
						}
					}
					else
					{
						Console.WriteLine("Warning: Unfiltered column in filtered columns");
					}
				}

				for (int i = 0; i < visible.Length; i++)
				{
					// Rows that are not filterable always stay visible, whatever the column
					// filters say.
					if (!IsRowFilterable(i))
						visible[i] = true;
				}

				for (int i = 0; i < visible.Length; i++)
				{
					if (visible[i])
						unfilteredIndexLookup.Add(i);
				}

				hiddenRowCount = UnfilteredRowCount - unfilteredIndexLookup.Count;
			}

			// Must run after hiddenRowCount is set, since RowCount depends on it.
			TableHeight = DefaultRowHeight * RowCount;
		}
	}
}
