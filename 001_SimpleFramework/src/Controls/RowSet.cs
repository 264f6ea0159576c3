namespace SimpleFramework.Controls
{
	using SimpleFramework.Media;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;

	// Summary:
	//     Provides a base class for representing a set of table rows
	public abstract class RowSet
	{
		/// <summary>
		/// Fixed per row set; GetRowHeight returns it for every row unless a subclass overrides
		/// GetRowHeight.
		/// </summary>
		internal readonly double DefaultRowHeight;

		//
		// Summary:
		//     Gets the number of rows in the row set.
		//
		// Returns:
		//     The number of rows in the row set.
		internal abstract int RowCount { get; }

		// Summary:
		//     Sets the height of the specified row to the specified value.
		//
		// Parameters:
		//   row:
		//     The row to set the height of.
		//
		//   newHeight:
		//     The new height to set the row to.
		internal virtual void SetRowHeight(int row, double newHeight)
		{
		}

		// Summary:
		//     Gets the height of the specified row.
		//
		// Parameters:
		//   row:
		//     The row to get the height of.
		//
		// Returns:
		//     The height of the row.
		internal virtual double GetRowHeight(int row)
		{
			// Ignores the row index, which is consistent with FixedRowHeight returning true.
			return this.DefaultRowHeight;
		}

		//
		// Summary:
		//     Gets a value that indicates whether the row height of the rowset is fixed.  Fixed
		//     height rows are faster to render.
		//
		// Returns:
		//     True if the row height is fixed, false if it is not.
		internal virtual bool FixedRowHeight
		{
			// Subclasses that override GetRowHeight with varying heights should also override this
			// to return false.
			get { return true; }
		}

		//
		// Summary:
		//     Gets a value that indicates whether the rows of the row set may highlight on mouse
		//     over.
		//
		// Parameters:
		//   row:
		//     The row for which mouse over information is desired.
		//
		// Returns:
		//     True if the row may highlight on mouse over, false if not.
		internal virtual bool CanHighlightRowOnMouseOver(int row)
		{
			return true;
		}

		// Summary:
		//     Gets the content of the specified cell.
		//
		// Parameters:
		//   row:
		//     The row that the cell is in.
		//
		//   column:
		//     The column that the cell is in.
		//
		// Returns:
		//     The content in the cell.
		internal abstract CellContent GetCellContent(int row, int column);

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
		internal virtual CellStyle GetCellStyle(int row, int column)
		{
			// Null means the cell has no style of its own.
			return null;
		}

		// Summary:
		//     Initializes a new instance of the RowSet class.
		//
		// Parameters:
		//   defaultRowHeight:
		//     The default height of rows in the row set.
		protected RowSet(double defaultRowHeight)
		{
			// TableHeight is not set here; each subclass sets it in its own constructor.
			this.DefaultRowHeight = defaultRowHeight;
		}

		//
		// Summary:
		//     Gets or sets the height of the table within the specified row set.
		protected internal double TableHeight { get; set; }
	}

	// Summary:
	//     Represents a row set that is not displayed
	internal class HiddenHeaderRowSet : RowSet
	{
		// Summary:
		//     Initializes a new instance of the HiddenHeaderRowSet class.
		internal HiddenHeaderRowSet()
			: base(0d)
		{
			// Zero height and zero rows keep the header from taking any space.
			this.TableHeight = 0d;
		}

		internal override int RowCount => 0;

		// Summary:
		//     Gets the content of the specified cell.
		//
		// Parameters:
		//   row:
		//     The row that the cell is in.
		//
		//   column:
		//     The column that the cell is in.
		//
		// Returns:
		//     An empty header cell.
		internal override CellContent GetCellContent(int row, int column)
		{
			// Every call builds a new header cell with no text, whatever the row and column.
			return new CellContent(CellContent.ContentType.Header, null);
		}
	}
}
