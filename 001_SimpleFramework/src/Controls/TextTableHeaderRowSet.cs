namespace SimpleFramework.Controls
{
	// Summary:
	//     Implements a RowSet that contains a single row for a TextTable.
	internal class TextTableHeaderRowSet : RowSet
	{
		TextTableDataSource tableDataSource;
		//
		// Summary:
		//     Initializes a new instance of the TextTableHeaderRowSet class.
		//
		// Parameters:
		//   defaultRowHeight:
		//     The default height of rows in the row set.
		internal TextTableHeaderRowSet(TextTableDataSource tableDataSource, double defaultRowHeight) 
			: base(defaultRowHeight)
		{
			this.tableDataSource = tableDataSource;
			// Exactly one row, so the table height equals the row height.
			this.TableHeight = defaultRowHeight;
		}

		//
		// Summary:
		//     Gets the number of rows in the header.
		//
		// Returns:
		//     The number of rows in the header.
		internal override int RowCount => 1;

		//
		// Summary:
		//     Gets the string representation of the content of the specified cell.
		//
		// Parameters:
		//   row:
		//     The row that the cell is in.
		//
		//   column:
		//     The column that the cell is in.
		//
		// Returns:
		//     The string representation of the cell contents.
		internal override CellContent GetCellContent(int row, int column)
		{
			// The header text comes live from the column set, so changes to HeaderTitle appear
			// without rebuilding.
			return new CellContent(CellContent.ContentType.Header, this.tableDataSource.ColumnSet.Columns[column].HeaderTitle);
		}
	}
}
