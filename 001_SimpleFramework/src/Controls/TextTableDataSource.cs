namespace SimpleFramework.Controls
{
	using System;
	using SimpleFramework.Media;

	// Summary:
	//     Represents a table data source for a text-based table.
	internal class TextTableDataSource : TableDataSource
	{
		//
		// Summary:
		//     Represents a list of Rows within a Table.
		RowSet[] rowSets;

		internal TextTableHeaderRowSet headerRowSet;
		internal TextTableBodyRowSet bodyRowSet;

		//
		// Summary:
		//     Represents a list of Rows within a Table.
		internal override RowSet[] RowSets => this.rowSets;

		ColumnSet columnSet;
		//
		// Summary:
		//     Gets a reference to the column set of the table data source.
		internal override ColumnSet ColumnSet => this.columnSet;

		// Summary:
		//     Initializes a new instance of the TextTableDataSource class.
		//
		// Parameters:
		//   colArray:
		//     The columns to create the data source with.
		public TextTableDataSource(TableColumn[] colArray)
		{
			// Heights are rounded to whole device pixels so that row edges stay crisp.
			double headerHeight = SimpleGraphicsInterface.RoundToExactPixelsY(20);
			double rowHeight = SimpleGraphicsInterface.RoundToExactPixelsY(18);
			this.columnSet = new ColumnSet(colArray);
			this.headerRowSet = new TextTableHeaderRowSet(this, headerHeight);
			// The body starts empty, and rows are added later through AddRow.
			this.bodyRowSet = new TextTableBodyRowSet(rowHeight);
			this.rowSets = new RowSet[]
				{
					headerRowSet, 
					bodyRowSet, 
				};
		}

		// Summary:
		//     Sorts the column.
		//
		// Parameters:
		//   columnIndex:
		//     The index of the column to sort.
		//
		//   sortOrder:
		//     The order to sort the column in.
		internal override void SortColumn(int columnIndex, TableColumn.SortOrder sortOrder)
		{
			// Sorts in place, so any later read of the body sees the new row order.
			object[][] data = bodyRowSet.tableBodyData;
			// The bool passed to ColumnComparer is true for Ascending.
			Array.Sort(data, 0, bodyRowSet.tableBodyData.Length, new ColumnComparer(columnIndex, sortOrder == TableColumn.SortOrder.Ascending));
		}
	}
}
