namespace SimpleFramework.Controls
{
	using System;
	using SimpleFramework.Input;
	using SimpleFramework.Media;

	// Summary:
	//     Represents an item within a tool bar.
	internal abstract class ToolBarItem {
		//
		// Summary:
		//     Gets or sets a value indicating whether the menu item visible.
		//
		// Returns:
		//     true if the menu item visible; otherwise, false.
		internal bool IsVisible { get; set; } = true;

		//
		// Summary:
		//     Gets or sets a value that indicates whether the menu item is enabled.
		//
		// Returns:
		//     true if the menu item is enabled; otherwise, false.
		internal bool IsEnabled { get; set; } = true;

		protected ToolBarItem(ToolBarBase parent) {
			this.parent = parent;
		}

		/// <summary>
		/// Draw sets this. Until the first draw it is the default empty rectangle.
		/// </summary>
		internal virtual SRect Bounds { get; set; }

		internal ToolBarBase parent;

		public double LeftMargin { get; internal set; } = 1;

		public double LeftPadding { get; internal set; } = 2;

		public double RightPadding { get; internal set; } = 2;

		/// <summary>
		/// The default is 0, while LeftMargin defaults to 1.
		/// </summary>
		public double RightMargin { get; internal set; }

		internal ColumnHorizontalAlignment HorizontalAlignment;

		/// <summary>
		/// The base item draws nothing and always reports that it fits.
		/// </summary>
		internal virtual bool Draw(IDrawingContext drawingContext, SSize containerSize, SPoint origin, bool isMouseOver) {
			return true;
		}

		internal event EventHandler<SimpleRoutedEventArgs> Click;

		public void OnClick(SimpleRoutedEventArgs args) {
			if ((this.Click != null)) {
				this.Click(this, args);
			}
		}
	}

	// Summary:
	//     Represents a tool bar separator.
	internal class ToolBarSeparator : ToolBarItem
    {
		internal double TopPadding { get; set; } = 5;

		internal double BottomPadding { get; set; } = 5;

		internal ToolBarSeparator(ToolBarBase parent)
            : base(parent)
        {
        }

		internal override bool Draw(IDrawingContext drawingContext, SSize containerSize, SPoint origin, bool isMouseOver)
		{
			// The line sits 4 units into the separator's fixed 7-unit width.
			double left = origin.X + 4;
			double top = origin.Y + this.TopPadding;
			// The separator spans the container height minus the top and bottom padding. For
			// example, 30 - 10 gives 20.
			double length = containerSize.Height - (this.TopPadding + this.BottomPadding);

			var brush = new SSolidColorBrush(SColor.FromRgb(120, 120, 120));
			DrawingFunctions.DrawLine(drawingContext, new SPen(brush, 0.5), new SPoint(left, top), new SPoint(left, top + length));

			// The width is always 7, and the separator never returns false even when space runs
			// out.
			this.Bounds = new SRect(origin.X, origin.Y, 7, length);

			return true;
		}
	}
}
