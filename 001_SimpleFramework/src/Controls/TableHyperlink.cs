namespace SimpleFramework.Controls
{
	using System;
	using SimpleFramework.Input;

	// Summary:
	//     Represents a hyper link within a table.
	internal class TableHyperlink : IClickable
	{
		//
		// Summary:
		//     The string to display in place of the hyper link.
		internal string Text;

		//
		// Summary:
		//     The URI to navigate to.
		internal string Uri;

		// Summary:
		//     Occurs when the hyper link is clicked.
		internal event EventHandler<SimpleRoutedEventArgs> Click;

		// Summary:
		//     Invokes the Click event.
		//
		// Parameters:
		//   args:
		//     The arguments for the event.
		public void OnClick(SimpleRoutedEventArgs args)
		{
			// With no subscribers, a click does nothing.
			if (this.Click != null)
			{
				this.Click(this, args);
			}
		}

		// Summary:
		//     Initializes a new instance of the TableHyperlink class.
		//
		// Parameters:
		//   text:
		//     The text to display in place of the link.
		//
		//   uri:
		//     The URI to navigate to.
		internal TableHyperlink(string text, string uri)
		{
			// Null text becomes an empty string, so ToString never returns null.
			if (text == null)
			{
				text = "";
			}
			this.Text = text;
			this.Uri = uri;
		}

		// Summary:
		//     Gets the string representation of the hyper link.
		//
		// Returns:
		//     The string representation of the hyper link.
		public override string ToString()
		{
			return this.Text;
		}
	}
}
