/*
 * Lays out and draws one tool bar button made of an optional image, an optional label and an
 * optional drop-down arrow. Draw measures the total width, centres a button 22 high in the
 * container and aligns it left or right. It stores Bounds for hit-testing and returns false
 * without drawing if the button does not fit.
 */
namespace SimpleFramework.Controls
{
	using SimpleFramework.Media;

	// Summary:
	//     Represents a tool bar button.
	internal class ToolBarButton : ToolBarItem
    {
		internal GeometryImage Image { get; set; }

		internal bool IsChecked;

		internal string Label;

		internal bool ShowMenuDropDownArrow;

		internal double buttonHeight = 22;

		internal double FontSize = 12;

		internal double ImageWidth  {
			get {
				if ((this.Image != null)) {
					return this.Image.Size.Width;
				}
				return 0;
			}
		}

		internal double ImageHeight {
			get {
				if ((this.Image != null)) {
					return this.Image.Size.Height;
				}
				return 0;
			}
		}

		private double menuButtonArrowSpace = 10;

		internal ToolBarButton(ToolBarBase parent)
			: base(parent)
        {
			this.LeftPadding = 4;
			this.RightPadding = 4;
        }

		internal override bool Draw(IDrawingContext drawingContext, SSize containerSize, SPoint origin, bool isMouseOver)
		{
			if (!this.IsVisible)
			{
				return true;
			}


			SBrush fgBrush, bgBrush;
			SPen borderPen;
			// A disabled state wins over hover or checked, and checked buttons use the hover look.
			if (!this.IsEnabled)
			{
				bgBrush = this.parent.BackgroundBrush;
				fgBrush = this.parent.DisabledForegroundBrush;
				borderPen = null;
			}
			else if (isMouseOver || this.IsChecked)
			{
				bgBrush = this.parent.HoverBackgroundBrush;
				fgBrush = this.parent.HoverForegroundBrush;
				borderPen = this.parent.HoverPen;
			}
			else
			{
				bgBrush = this.parent.BackgroundBrush;
				fgBrush = this.parent.ForegroundBrush;
				borderPen = null;
			}

			const double padding = 4f;
			// The width adds up the paddings, then each part present, with a 4 gap between
			// neighbouring parts. For example, image 16, label 30 and arrow give 4+4+16+4+30+4+10
			// = 72.
			double width = this.LeftPadding + this.RightPadding;

			double left = origin.X;
			double top = origin.Y;

			bool hasFirstWritten = false;

			if (this.Image != null)
			{
				width += this.ImageWidth;
				hasFirstWritten = true;
			}

			SimpleFormattedText fText = null;
			double textWidth = 0;
			double textHeight = 0;
			if (this.Label != null)
			{
				fText = new SimpleFormattedText(this.Label, Theme.Current.Culture, Theme.Current.DefaultGlyphTypeface, this.FontSize);
				textWidth = fText.Width;
				textHeight = fText.Height;

				width += textWidth;
				if (hasFirstWritten)
				{
					width += padding;
				}
				else
				{
					hasFirstWritten = true;
				}
			}

			if (this.ShowMenuDropDownArrow)
			{
				if (hasFirstWritten)
				{
					width += padding;
				}

				width += this.menuButtonArrowSpace;
			}

			// The button is centred vertically. In a container 30 high, (30-22)/2 puts it 4 below
			// the origin.
			double contentTop = (containerSize.Height - this.buttonHeight) / 2f;
			top += contentTop;

			if (this.HorizontalAlignment == ColumnHorizontalAlignment.Left)
			{
				left += this.LeftMargin;
			}
			else
			{
				// A right-aligned button ends RightMargin short of the container's right edge.
				left = left + containerSize.Width - width - this.RightMargin;
			}

			// Bounds is set before the fit test, so it holds even when false is returned and
			// nothing is drawn.
			this.Bounds = new SRect(left, top, width, buttonHeight);
		

			// Any overflow on either side reports that the button does not fit, which stops the
			// tool bar's layout loop.
			if (left < origin.X || left + width > origin.X + containerSize.Width)
			{
				return false;
			}

			DrawingFunctions.DrawRectangle(drawingContext, bgBrush, borderPen, this.Bounds);

			left += this.LeftPadding;

			if (this.Image != null)
			{
				// This vertical offset centres the image in the button height.
				double imageOffsetY = (this.Bounds.Height - this.ImageHeight) / 2;
				SPoint imageTopLeft = new SPoint(left, top + imageOffsetY);
				this.Image.DrawImage(drawingContext, imageTopLeft, this.IsEnabled);
				// Each drawn part moves the cursor past itself plus the gap used in the width sum.
				left += this.ImageWidth + padding;
			}

			if (this.Label != null)
			{
				double textOffsetY = (this.Bounds.Height - textHeight) / 2;
				SPoint textTopLeft = new SPoint(left, top + textOffsetY);
				DrawingFunctions.DrawText(drawingContext, fText, fgBrush, textTopLeft);
				left += textWidth + padding;
			}

			if (this.ShowMenuDropDownArrow)
			{
				SBrush arrowBrush;
				if (!IsEnabled)
				{
					arrowBrush = this.parent.DisabledForegroundBrush;
				}
				else
				{
					arrowBrush = this.parent.ForegroundBrush;
				}

				// The arrow is 6 wide and 4 high and is drawn at the cursor, halfway down the
				// button.
				DrawingFunctions.DrawTrianglePointDown(drawingContext, arrowBrush, null,
				   new SPoint(left, top + this.Bounds.Height / 2), 6, 4);
			}

			return true;
		}
	}
}
