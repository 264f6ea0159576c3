namespace SimpleFramework.Controls
{
	using SimpleFramework.Media;

	// Summary:
	//     Represents a piece of content to display with its style.
	internal class ContentAndStyle
	{ 
		// Summary:
		//     Represents the style of a cell content.
		internal CellStyle Style;

		// Summary:
		//     Represents the content of a cell.
		internal CellContent Content;

		// Summary:
		//     Initializes a new instance of the ContentAndStyle class.
		//
		// Parameters:
		//   str:
		//     The string to put into the content section of the new content and style object.
		internal ContentAndStyle(string str)
		{
			// This delegates to CellContent, so a null str later reads back as an empty string.
			this.Content = new CellContent(CellContent.ContentType.Text, str);
			this.Style = null;
		}

		// Summary:
		//     Initializes a new instance of the ContentAndStyle class.
		//
		// Parameters:
		//   str:
		//     The string to put into the content section of the new content and style object.
		//
		//   style:
		//     The style to put into the style section of the new content and style object.
		internal ContentAndStyle(string str, CellStyle style)
		{
			this.Content = new CellContent(CellContent.ContentType.Text, str);
			this.Style = style;
		}

		// Summary:
		//     Initializes a new instance of the ContentAndStyle class.
		//
		// Parameters:
		//   content:
		//     The cell content to put into the content section of the new content and style
		//     object.
		//
		//   style:
		//     The style to put into the style section of the new content and style object.
		internal ContentAndStyle(CellContent content, CellStyle style)
		{
			this.Content = content;
			this.Style = style;
		}

		// Summary:
		//     Gets the string representation of the cell content.
		//
		// Returns:
		//     The string representation of the cell content.
		public override string ToString()
		{
			// Throws if Content is null. The constructor that takes a CellContent does not check
			// it.
			return this.Content.ToString();
		}
	}
}
