using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
	// Takes the header info from a TableDataSource, created despite it being an extra row because it was a convenient implementation for resize lines as overlay.   
	internal class HeaderRowSet : RowSet
	{
		/// <summary>
		/// Takes its single header row from the data source's column titles.
		/// </summary>
		private TableDataSource tableDataSource;

		internal HeaderRowSet(TableDataSource tableDataSource, double defaultRowHeight) : base(defaultRowHeight)
		{
			this.tableDataSource = tableDataSource;
			this.TableHeight = defaultRowHeight;
		}

		internal override int RowCount
		{
			get
			{
				// Always exactly one row, whose cells are the column header titles.
				return 1;
			}
		}

		internal override CellContent GetCellContent(int row, int column)
		{
			return new CellContent(CellContent.ContentType.Header, tableDataSource.ColumnSet.Columns[column].HeaderTitle);
		}
	}
}
