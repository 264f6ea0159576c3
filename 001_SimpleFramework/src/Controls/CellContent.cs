namespace SimpleFramework.Controls
{
	using System;

	// Summary:
	//     Represents the content of a single table cell.
	public class CellContent
	{
		// Summary:
		//     The kind of content held by the cell.
		internal ContentType CellContentType;

		// Summary:
		//     The object displayed in the cell.
		internal object Object;

		// Summary:
		//     The horizontal alignment of the cell content.
		internal ColumnHorizontalAlignment HorizontalAlignment;

		// Summary:
		//     Indicates whether the cell is covered by a spanning neighbour.
		internal SpannedState Spanned;

		// Summary:
		//     The number of columns the cell spans.
		internal int colspan = 1;

		// Summary:
		//     The number of rows the cell spans.
		internal int rowspan = 1;

		// Summary:
		//     Initializes a new instance of the CellContent class.
		//
		// Parameters:
		//   contentType:
		//     The kind of content.
		//
		//   obj:
		//     The object to display.
		internal CellContent(ContentType contentType, object obj)
		{
			// colspan and rowspan keep their field defaults of 1 unless the span constructors are
			// used.
			this.CellContentType = contentType;
			this.Object = obj;
		}

		// Summary:
		//     Initializes a new instance of the CellContent class with span and alignment.
		//
		// Parameters:
		//   contentType:
		//     The kind of content.
		//
		//   content:
		//     The object to display.
		//
		//   colspan:
		//     The number of columns the cell spans.
		//
		//   rowspan:
		//     The number of rows the cell spans.
		//
		//   horizontalAlignment:
		//     The horizontal alignment of the content.
		internal CellContent(ContentType contentType, object content, int colspan, int rowspan, ColumnHorizontalAlignment horizontalAlignment)
			: this(contentType, content)
		{
			this.colspan = colspan;
			this.rowspan = rowspan;
			this.HorizontalAlignment = horizontalAlignment;
		}

		// Summary:
		//     Initializes a new instance of the CellContent class with span, alignment and
		//     spanned state.
		//
		// Parameters:
		//   contentType:
		//     The kind of content.
		//
		//   content:
		//     The object to display.
		//
		//   colspan:
		//     The number of columns the cell spans.
		//
		//   rowspan:
		//     The number of rows the cell spans.
		//
		//   horizontalAlignment:
		//     The horizontal alignment of the content.
		//
		//   spannedType:
		//     Whether the cell is covered by a spanning neighbour.
		internal CellContent(ContentType contentType, object content, int colspan, int rowspan, ColumnHorizontalAlignment horizontalAlignment, SpannedState spannedType)
			: this(contentType, content, colspan, rowspan, horizontalAlignment)
		{
			this.Spanned = spannedType;
		}

		// Summary:
		//     Gets the string representation of the cell content.
		//
		// Returns:
		//     The string representation of the content, or an empty string if there is none.
		public override string ToString()
		{
			if (this.Object == null)
			{
				// A null object gives an empty string, so callers can always use the result as
				// text.
				return "";
			}
			return this.Object.ToString();
		}

		/// <summary>
		/// These shared instances are used by reference from many cells, so changing a field on one
		/// changes it for every cell that uses it.
		/// </summary>
		internal static CellContent LeftSpannedEmpty = new CellContent(ContentType.Empty, null, 1, 1, ColumnHorizontalAlignment.Left, SpannedState.FromLeft);

		internal static CellContent AboveSpannedEmpty = new CellContent(ContentType.Empty, null, 1, 1, ColumnHorizontalAlignment.Left, SpannedState.FromAbove);

		internal static CellContent LeftAndAboveSpannedEmpty = new CellContent(ContentType.Empty, null, 1, 1, ColumnHorizontalAlignment.Left, SpannedState.FromLeft | SpannedState.FromAbove);

		/// <summary>
		/// This is of type Text with a null object, so its ToString returns an empty string.
		/// </summary>
		internal static CellContent EmptyNotSpanned = new CellContent(ContentType.Text, null);

		// Summary:
		//     The kinds of content a cell may hold.
		internal enum ContentType
		{
			Text = 0,
			Header = 1,
			Empty = 2,
			Image = 3,
			ClickableText = 4,
			DynamicImage = 5,
			FrameworkElement = 6,
		}

		// Summary:
		//     The directions from which a cell may be spanned.
		[Flags]
		public enum SpannedState
		{
			NotSpanned = 0,
			FromLeft = 1,
			FromAbove = 2,
		}
	}
}
