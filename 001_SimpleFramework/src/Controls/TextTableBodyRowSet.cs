namespace SimpleFramework.Controls
{
	using System;
	using SimpleFramework.Media;

	// Summary:
	//     Represents the rows in the table body for a text table.
	internal class TextTableBodyRowSet : RowSet
	{
		internal ContentAndStyle[][] tableBodyData;

		// Summary:
		//     Initializes a new instance of the TextTableBodyRowSet class.
		//
		// Parameters:
		//   defaultRowHeight:
		//     The default height of table rows.
		internal TextTableBodyRowSet(double defaultRowHeight) 
			: base(defaultRowHeight)
		{
			// Starts with zero rows and zero height.
			this.tableBodyData = new ContentAndStyle[0][];
			this.TableHeight = defaultRowHeight * this.RowCount;
		}


		//
		// Summary:
		//     Gets the number of rows in the table body.
		//
		// Returns:
		//     The number of rows in the table body.
		internal override int RowCount => tableBodyData.Length;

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
		internal override CellContent GetCellContent(int row, int col)
		{
			// Out-of-range or short rows give a new empty text cell instead of throwing.
			if (row >= 0 && row < this.tableBodyData.Length && col >= 0)
			{
				ContentAndStyle[] rowData = this.tableBodyData[row];
				if (col < rowData.Length)
				{
					return rowData[col].Content;
				}
			}

			return new CellContent(CellContent.ContentType.Text, "");
		}

		//
		// Summary:
		//     Gets the style of the cell at the specified position.
		//
		// Parameters:
		//   row:
		//     The row that the cell is in.
		//
		//   column:
		//     The column that the cell is in.
		//
		// Returns:
		//     The style to apply to the cell.
		internal override CellStyle GetCellStyle(int row, int column)
		{
			// This check matches GetCellContent, so a missing cell has no style.
			if (row < 0 || row >= this.tableBodyData.Length || column < 0 || column >= this.tableBodyData[row].Length)
			{
				return null;
			}

			return this.tableBodyData[row][column].Style;
		}

		// Summary:
		//     Adds a row to the row set.
		//
		// Parameters:
		//   row:
		//     The content to add to the row.
		internal void AddRow(ContentAndStyle[] row)
		{
			// The array grows by one each time, so adding n rows copies O(n²) elements in total.
			Array.Resize(ref this.tableBodyData, this.tableBodyData.Length + 1);
			this.tableBodyData[this.tableBodyData.Length - 1] = row;
			// The height is recalculated after each add, assuming fixed-height rows.
			this.TableHeight = DefaultRowHeight * RowCount;
		}
	}
}
