namespace SimpleFramework.Controls
{
	using System;
	using SimpleFramework.Media;

	// Summary:
	//     Provides data source for a text file table.
	internal class TextFileTableDataSource : TableDataSource
	{
		// Summary:
		//     The lines of text from the file.
		string[] lines;

		//
		// Summary:
		//     Represents a list of Rows within a Table.
		internal override RowSet[] RowSets { get; }

		//
		// Summary:
		//     Gets a reference to the column set of the table data source.
		internal override ColumnSet ColumnSet { get; }

		// Summary:
		//     Initializes a new instance of the TextFileTableDataSource class.
		//
		// Parameters:
		//   text:
		//     The text to put into the created table.
		//
		//   defaultRowHeight:
		//     The default height of table rows.
		internal TextFileTableDataSource(string text, double defaultRowHeight)
		{
			// file text is split into lines by newline characters (\r\n, \r or \n)
			this.lines = text == null ? new string[0] : text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
			// A single expanding column holds one line of text per row.
			TableColumn col = new TableColumn("Header", 10, true, ColumnHorizontalAlignment.Center, ColumnHorizontalAlignment.Left, 0);
			col.ExpandToContentWidth = true;
			this.ColumnSet = new ColumnSet(new TableColumn[] { col });
			// The header row set is hidden, so only the body lines are shown.
			this.RowSets = new RowSet[]
				{
					new HiddenHeaderRowSet(),
					new TextTableBodyRowSet(this, defaultRowHeight)
				};
		}

		// Summary:
		//     Represents the rows in the table body for a text file table.
		internal class TextTableBodyRowSet : RowSet
		{
			TextFileTableDataSource tableDataSource;

			//
			// Summary:
			//     Initializes a new instance of the TextTableBodyRowSet class.
			//
			// Parameters:
			//   defaultRowHeight:
			//     The default height of table rows.
			internal TextTableBodyRowSet(TextFileTableDataSource tableDataSource, double defaultRowHeight)
				: base(defaultRowHeight)
			{
				this.tableDataSource = tableDataSource;
				// RowCount depends on tableDataSource, which is why it must be assigned first.
				// Because of that, `lines` must be set before this row set is built.
				this.TableHeight = defaultRowHeight * this.RowCount;
			}

			//
			// Summary:
			//     Gets the number of rows in the table body.
			//
			// Returns:
			//     The number of rows in the table body.
			internal override int RowCount => this.tableDataSource.lines.Length;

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
				// There is no bounds check, so a row outside 0..lines.Length-1 throws. The column
				// is ignored.
				return new CellContent(CellContent.ContentType.Text, this.tableDataSource.lines[row]);
			}
		}
	}
}
