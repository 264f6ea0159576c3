/*
 * Draws a popup at Left/Top holding an optional title at size 13 and an optional body at size 11,
 * then sizes a rounded, shadowed background to the measured text. The text visual is built first
 * because its measured widths and heights decide the background rectangle. That rectangle also
 * becomes the bounding box and the actual width and height.
 */
#nullable disable
namespace SimpleFramework.Controls
{
	internal class SimplePopup : SimpleFrameworkElement
	{
		public string Body { get; internal set; }
		public string Title { get; internal set; }

		private SRect boundingBox;

		public double Left;
		public double Top;

		public override SRect BoundingBox
		{
			get => boundingBox;
		}

		public double ActualWidth { get; protected set; }
		public double ActualHeight { get; protected set; }

		protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
		{
			ClearDrawingVisuals();
			DefaultTheme theme = Theme.Current;

			SimpleFramework.Media.SDrawingVisualWrapper textDrawingVisual = new();
			SimpleFramework.Media.IDrawingContext textDrawingContext = textDrawingVisual.RenderOpen();

			// The 3-unit inset matches the padding added to the width and height below.
			double textLeft = Left + 3;
			double textTop = Top + 3;
			double textAreaHeight = 0;
			double textAreaWidth = 0;

			if (Title != null)
			{
				SimpleFramework.Media.SimpleFormattedText titleText = new(Title, theme.Culture, theme.DefaultGlyphTypeface, 13);
				textAreaHeight += titleText.Height;
				textAreaWidth = titleText.Width;
				DrawingFunctions.DrawText(textDrawingContext, titleText, theme.PopUpForeground, new SPoint(textLeft, textTop));
				textTop += titleText.Height;
			}

			if (Body != null)
			{
				// The 2-unit gap separates body from title and is skipped when there is no title.
				double offset = 2;
				if (Title != null)
				{
					textTop += offset;
					textAreaHeight += offset;
				}
				SimpleFramework.Media.SimpleFormattedText bodyText = new(Body, theme.Culture, theme.DefaultGlyphTypeface, 11);
				textAreaHeight += bodyText.Height;
				if (bodyText.Width > textAreaWidth)
				{
					textAreaWidth = bodyText.Width;
				}
				DrawingFunctions.DrawText(textDrawingContext, bodyText, theme.PopUpForeground, new SPoint(textLeft, textTop));
			}

			textDrawingContext.Close();

			SimpleFramework.Media.SDrawingVisualWrapper popupDrawingVisual = new();
			SimpleFramework.Media.IDrawingContext popupDrawingContext = popupDrawingVisual.RenderOpen();

			// Padding is 3 above, 5 below and 3 on each side: a title 16 high, the gap of 2 and a
			// body 14 high give a height of 40, and with no text at all the box is 6 wide and 8
			// high.
			double height = textAreaHeight + 3 + 5;
			double width = textAreaWidth + 3 + 3;
			SRect rect = new(Left, Top, width, height);
			boundingBox = rect;
			ActualHeight = height;
			ActualWidth = width;
			DrawingFunctions.SetDropshadowEffect(popupDrawingVisual, SimpleFramework.Media.SColors.Black, 3, 0.5);
			DrawingFunctions.DrawRoundedRectangle(popupDrawingContext, Theme.Current.PopupBackgroundBrush, null, rect, 5, 5);
			popupDrawingContext.Close();

			AddDrawingVisual(popupDrawingVisual, 0);
			AddDrawingVisual(textDrawingVisual, 0);
		}
	}
}
