/*
 * Implements a single-line editable text box drawn from three layered drawing visuals: the border
 * on layer 0, the selection highlight on layer 1, and the text and caret sharing layer 2. The text
 * is a plain string with an integer caret index. Each edit replaces Text, moves CaretIndex, then
 * calls TranslateCaret, UpdateTextVisual and TranslateText in that order, because TranslateText
 * reads the caret offset and the measured TextWidth that the first two set. One shared
 * viewportTranslate transform shifts the text, caret and selection visuals, so horizontal
 * scrolling only changes its X. The selection lives in the global SelectionBoxManager, and mouse
 * dragging selects text through an async loop that keeps auto-scrolling while the button is held.
 */
namespace SimpleFramework.Controls
{
	using System;
	using System.Diagnostics;
	using System.Threading.Tasks;
	using SimpleFramework.Input;
	using SimpleFramework.Media;

	internal class SimpleTextBox : ScrollableFrameworkElement, IEditableElement
	{
		internal SimpleFramework.Media.SBrush Foreground;
		/// <summary>
		/// Layout rectangle in container coordinates, recomputed by OnDraw and returned by
		/// BoundingBox.
		/// </summary>
		private SRect boundingBox;
		internal SGlyphTypeface Typeface;
		/// <summary>
		/// Set only by OnDraw from LayoutFunctions; every visual is drawn relative to ActualLeft
		/// and ActualTop, which are the box's origin in the container.
		/// </summary>
		private double actualWidth;
		private double actualHeight;
		private double ActualLeft;
		private double ActualTop;
		internal SimpleHorizontalAlignment TextAlignment;
		/// <summary>
		/// True from StartDrag until EndDrag; while it is set, mouse moves go straight to DoDrag
		/// instead of hit-testing.
		/// </summary>
		private bool dragging;
		/// <summary>
		/// Set while DoDrag waits between auto-scroll steps, so TextBoxMouseMove returns early
		/// instead of starting a second loop alongside the running one.
		/// </summary>
		private bool dragAutoScrolling;
		/// <summary>
		/// Content-space pointer position of the previous drag step; ScrollAndDrawSelectionBox
		/// compares the current point against it to pick the scroll direction on each axis.
		/// </summary>
		private SPoint lastDragPt;
		/// <summary>
		/// Pause in milliseconds between auto-scroll steps in DoDrag.
		/// </summary>
		private const int dragInterval = 5;
		/// <summary>
		/// Content-space point of the last mouse down; it is the fixed anchor of a drag selection
		/// and the origin of the drag-distance threshold.
		/// </summary>
		private SPoint lastClickPt;
		/// <summary>
		/// Number of layers reserved by the base constructor, indexes 0 to 2; the border uses layer
		/// 0 directly.
		/// </summary>
		private const int zIndexCount = 3;
		private const int SelectionBoxZIndex = 1;
		private const int CaretZIndex = 2;
		private const int TextZIndex = 2;
		/// <summary>
		/// Chosen on mouse down: DrawSelectionBox for a left click off the selection,
		/// DragSelectionBoxContent for a left click on it, None for right clicks and after EndDrag.
		/// Only DrawSelectionBox makes DoDrag draw anything.
		/// </summary>
		protected TextDragAction textBoxDragAction = TextDragAction.None;
		private SDrawingVisualWrapper textVisual;
		private SDrawingVisualWrapper caretVisual;
		private SDrawingVisualWrapper boxVisual;
		/// <summary>
		/// Insertion point between characters, from 0 to Text.Length; index i means the caret sits
		/// just before Text[i].
		/// </summary>
		private int CaretIndex;
		/// <summary>
		/// Its X is the caret's offset from the start of the text in content units; it is combined
		/// with viewportTranslate in the caret's transform group, so moving the caret never redraws
		/// the caret line.
		/// </summary>
		private STranslateTransform caretTranslate;
		/// <summary>
		/// Horizontal scroll offset shared by the text, caret and selection visuals. It starts at
		/// leftPadding, and ViewportLeft exposes its negation.
		/// </summary>
		private STranslateTransform viewportTranslate;
		/// <summary>
		/// Records whether caretVisual is currently added to layer 2, so adds and removes stay
		/// paired.
		/// </summary>
		private bool IsCaretVisible;
		/// <summary>
		/// Sum of the character advance widths, set by UpdateTextVisual and 0 for empty text;
		/// TranslateText and ScrollHorizontal use it to decide whether the text fits.
		/// </summary>
		private double TextWidth;
		private double TextHeight;
		/// <summary>
		/// Gap kept before the first character when the text is left-aligned or scrolled fully
		/// left.
		/// </summary>
		private double leftPadding = 3.0;
		/// <summary>
		/// Gap kept between the text end or the caret and the right edge of the box.
		/// </summary>
		private double edgeSpace = 5.0;
		/// <summary>
		/// When false, OnDraw clips drawing to the box plus one unit on each side.
		/// </summary>
		private bool NoClip;
		private string text = "";
		internal string Text
		{
			get { return text; }
			set
			{
				// The equality check means TextChanged fires only on a real change. The setter
				// does not redraw, so callers must follow it with UpdateTextVisual.
				if (text == value) return;
				text = value;
				TextChanged?.Invoke(this, new SimpleTextChangedEventArgs(value));
			}
		}

		/// <summary>
		/// Raised whenever Text takes a new value.
		/// </summary>
		internal event EventHandler<SimpleTextChangedEventArgs> TextChanged;

		internal SimpleThickness Margin = new SimpleThickness(1.0);

		/// <summary>
		/// Multiplies the typeface metrics (advance widths, caps height, line height), which are
		/// per unit of font size.
		/// </summary>
		internal double FontSize = 12;

		/// <summary>
		/// Requested size handed to LayoutFunctions; ActualWidth and ActualHeight hold the result
		/// after alignment and margin.
		/// </summary>
		public double Height = 22;
		public double Width = 40;

		/// <summary>
		/// Gets the actual width the text box at runtime.
		/// </summary>
		public double ActualWidth
		{
			get { return actualWidth; }
			protected set
			{
				// Stores the value only; nothing is notified when the size changes.
				if (actualWidth != value)
				{
					actualWidth = value;
				}
			}
		}

		/// <summary>
		/// Gets the actual height the text box at runtime.
		/// </summary>
		public double ActualHeight
		{
			get { return actualHeight; }
			protected set
			{
				if (actualHeight != value)
				{
					actualHeight = value;
				}
			}
		}

		internal SimpleHorizontalAlignment HorizontalAlignment { get; set; }
		internal SimpleVerticalAlignment VerticalAlignment { get; set; }

		/// <summary>
		/// Gets the bounding box located in the container's coordinate space.
		/// </summary>
		public override SRect BoundingBox
		{
			get { return boundingBox; }
		}

		/// <summary>
		/// Set by the mouse enter and leave handlers; UpdateBorderVisual uses it to choose the
		/// highlight pen.
		/// </summary>
		public bool IsMouseOver { get; protected set; }

		/// <summary>
		/// The base constructor reserves zIndexCount layers. viewportTranslate starts at
		/// leftPadding so the text begins 3 units in. The caret line is created on the first
		/// OnDraw, when ActualHeight first changes from 0.
		/// </summary>
		internal SimpleTextBox() : base(zIndexCount)
		{
			this.Foreground = Theme.Current.ForegroundBrush;
			this.Typeface = Theme.Current.DefaultGlyphTypeface;

			this.caretTranslate = GraphicsInterface.Current.CreateTranslateTransform();
			this.viewportTranslate = GraphicsInterface.Current.CreateTranslateTransform();
			this.viewportTranslate.X = this.leftPadding;
		}

		protected override void OnMouseLeave(object sender, SimpleMouseEventArgs e)
		{
			this.IsMouseOver = false;
			// Resets the I-beam cursor that TextBoxMouseMove may have set, then redraws the border
			// without the hover highlight.
			this.Cursor = SCursorType.Default;
			this.UpdateBorderVisual();
		}

		protected override void OnMouseEnter(object sender, SimpleMouseEventArgs e)
		{
			this.IsMouseOver = true;
			this.UpdateBorderVisual();
		}

		protected override void OnKeyDown(object sender, SimpleKeyEventArgs e)
		{
			if (this.IsEnabled)
			{
				// All key handling goes through SimpleInputManager, with this box passed as the
				// editable element.
				SimpleInputManager.ProcessEditableElementKeyDown(this, e);
			}
		}

		protected override void OnTextInput(object sender, SimpleTextCompositionEventArgs e)
		{
			if (!this.IsEnabled)
			{
				return;
			}

			if (String.IsNullOrEmpty(e.Text))
			{
				return;
			}

			// If any character is a control character, the whole composition is dropped, so input
			// carrying, say, a tab or carriage return inserts nothing at all rather than a partial
			// string.
			for (int i = 0; i < e.Text.Length; i++)
			{
				if (Char.IsControl(e.Text[i]))
				{
					return;
				}
			}

			// Typed text replaces a selection owned by this box. For example, with Text "hello"
			// and selection 1..4, typing "X" first gives "ho" with the caret at 1, then "hXo" with
			// the caret at 2.
			var selectionBox = this.GetSelectionBox();
			if (selectionBox != null)
			{
				this.Text = this.Text.Remove(selectionBox.LeftIndex, selectionBox.RightIndex - selectionBox.LeftIndex);
				this.CaretIndex = selectionBox.LeftIndex;

				this.RemoveSelectionBox();
			}

			this.Text = this.Text.Insert(this.CaretIndex, e.Text);
			this.CaretIndex += e.Text.Length;

			// The caret offset must be updated first and TextWidth second, because TranslateText
			// reads both to keep the caret in view.
			this.TranslateCaret(true);
			this.UpdateTextVisual();
			this.TranslateText(this.CaretPos);
		}

		protected override void OnLostKeyboardFocus(object sender, SimpleKeyboardFocusChangedEventArgs e)
		{
			// Leaving the box drops the selection and caret, then calls Refresh.
			this.RemoveSelectionBox();
			this.HideCaret();
			this.Refresh();
		}

		bool isEnabled = true;

		/// <summary>
		/// Gets or sets a value which indicates whether the control can respond to mouse and keyboard events.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return isEnabled;
			}

			// Disabling drops the selection and hides the caret. The disabled border and text
			// colours appear only when those visuals are next rebuilt, for example on the next
			// OnDraw.
			internal set
			{
				if (this.isEnabled != value)
				{
					this.isEnabled = value;
					if (!this.isEnabled)
					{
						this.RemoveSelectionBox();
						this.HideCaret();
					}
				}
			}
		}

		#region Layout Functions

		/// <summary>
		/// Recomputes the layout rectangle from the margin and alignment, then redraws the border
		/// and text and re-clamps scrolling. The caret line is rebuilt only when the box moved or
		/// its height changed, because it is drawn at ActualLeft and ActualTop with a length from
		/// ActualHeight.
		/// </summary>
		protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
		{
			double oldHeight = this.ActualHeight;
			double oldLeft = this.ActualLeft;
			double oldTop = this.ActualTop;

			// Margin and alignment place the requested Width and Height inside the container; the
			// result becomes the origin and size used by all drawing.
			var (offset, size) = LayoutFunctions.CalculateOffsetAndSize(this.Margin, this.HorizontalAlignment, this.Width, this.Container.Width, this.VerticalAlignment, this.Height, this.Container.Height);
			this.ActualLeft = offset.X;
			this.ActualTop = offset.Y;
			this.ActualWidth = size.Width;
			this.ActualHeight = size.Height;

			if (!this.NoClip)
			{
				// The clip is one unit larger on every side than the layout rectangle, so the part
				// of the border stroke lying outside the rectangle is not cut off.
				this.Clip = new SRect(this.ActualLeft - 1, this.ActualTop - 1, this.ActualWidth + 2, this.ActualHeight + 2);
			}
			this.boundingBox = new SRect(this.ActualLeft, this.ActualTop, this.ActualWidth, this.ActualHeight);

			this.UpdateBorderVisual();
			this.UpdateTextVisual();
			// Re-clamps the scroll against the new ActualWidth; for example, text that now fits
			// snaps back to its alignment position.
			this.TranslateText(this.CaretPos);

			if (Cmp.NE(oldHeight, this.ActualHeight) || Cmp.NE(oldLeft, this.ActualLeft) || Cmp.NE(oldTop, this.ActualTop))
			{
				this.CreateCaretVisual();
			}
		}

		private void UpdateBorderVisual()
		{
			// The previous border is removed first, so layer 0 holds only one border at a time.
			if (this.boxVisual != null)
			{
				this.RemoveDrawingVisual(this.boxVisual, 0);
			}
			this.boxVisual = new SDrawingVisualWrapper();

			var rc = this.boxVisual.RenderOpen();

			var theme = Theme.Current;

			// Pen priority: disabled first, then hover or keyboard focus, then the normal border.
			SPen borderPen;
			if (!this.IsEnabled)
			{
				borderPen = theme.DisabledControlBorderPen;
			}
			else if (this.IsMouseOver || this.IsKeyboardFocussed())
			{
				borderPen = theme.HighlightBorderPen;
			}
			else
			{
				borderPen = theme.TblInternalBorderPen;
			}
			var fillBrush = theme.BackgroundBrush;
			DrawingFunctions.DrawRoundedRectangle(rc, fillBrush, borderPen
				, new SRect(this.ActualLeft, this.ActualTop, this.ActualWidth, this.ActualHeight)
				, theme.RectangleCornerRadiusX, theme.RectangleCornerRadiusY);

			rc.Close();
			this.AddDrawingVisual(this.boxVisual, 0);
		}

		/// <summary>
		/// Rebuilds the text visual from scratch. Each character's advance width comes from the
		/// theme's default typeface and is scaled by FontSize, then one glyph run is drawn at the
		/// box origin.
		/// </summary>
		private void UpdateTextVisual()
		{
			if (this.textVisual != null)
			{
				this.RemoveDrawingVisual(this.textVisual, TextZIndex);
			}

			var glyphs = Theme.Current.DefaultGlyphTypeface;
			// TextHeight is set even when the text is empty, because ContentHeight reports it.
			this.TextHeight = glyphs.CapsHeight * this.FontSize;

			if (this.Text != null && this.Text.Length > 0)
			{
				var theme = Theme.Current;

				double dx = 0;
				double x = this.ActualLeft;
				double y = this.ActualTop;

				this.textVisual = new SDrawingVisualWrapper();
				var rc = this.textVisual.RenderOpen();

				ushort[] glyphIndexes = new ushort[this.Text.Length];
				double[] advanceWidths = new double[this.Text.Length];
				double totalTextWidth = 0;

				// Collects glyph indexes and scaled advance widths per character, and their sum
				// becomes TextWidth.
				for (int i = 0; i < this.Text.Length; i++)
				{
					var advanceWidthDetails = glyphs.GetAdvanceWidth(this.Text[i]);
					glyphIndexes[i] = advanceWidthDetails.GlyphIndex;
					double advanceWidth = advanceWidthDetails.Width * this.FontSize;
					advanceWidths[i] = advanceWidth;
					totalTextWidth += advanceWidth;
				}

				this.TextWidth = totalTextWidth;

				// The baseline sits TextHeight plus half the spare height below the top, which
				// centres the caps height vertically. For example, FontSize 12 and CapsHeight 0.7
				// give TextHeight 8.4; with ActualHeight 20, dy = 8.4 + 5.8 = 14.2.
				var dy = this.TextHeight + (this.ActualHeight - TextHeight) / 2;

				var baselineStart = new SPoint(x + dx, y + dy);

				SBrush foregroundBrush;
				if (this.IsEnabled)
				{
					foregroundBrush = theme.ForegroundBrush;
				}
				else
				{
					foregroundBrush = theme.DisabledControlForegroundBrush;
				}
				DrawingFunctions.DrawGlyphRun(rc, foregroundBrush, glyphs,
					0, false, this.FontSize, glyphIndexes, baselineStart, advanceWidths);

				rc.Close();

				// Assigning the shared translate lets scrolling move the drawn text without
				// redrawing it.
				this.textVisual.Transform = this.viewportTranslate;

				this.AddDrawingVisual(this.textVisual, TextZIndex);
			}
			else
			{
				// With empty text there is no visual, and a TextWidth of 0 makes TranslateText
				// treat the text as fitting.
				this.TextWidth = 0;
				this.textVisual = null;
			}
		}

		#endregion

		#region Caret Functions

		private void CreateCaretVisual()
		{
			// A hidden caret is not in the layer, so the old visual is removed only when visible.
			if (this.IsCaretVisible && this.caretVisual != null)
			{
				this.RemoveDrawingVisual(this.caretVisual, CaretZIndex);
			}

			this.caretVisual = new SDrawingVisualWrapper();
			var rc = this.caretVisual.RenderOpen();

			var theme = Theme.Current;
			var yInset = 3.0;
			var yDiff = yInset;
			// The caret is a vertical line inset 3 units at top and bottom, at least 1 unit tall.
			// For example, ActualHeight 22 gives a 16-unit line from top + 3 to top + 19.
			var height = Math.Max(1, this.ActualHeight - (yInset + yDiff));
			var dx = 0.0;

			var left = this.ActualLeft;
			var top = this.ActualTop;

			var xOffset = 0.0;

			DrawingFunctions.DrawLine(rc, theme.ThinDarkPen
				, new SPoint(left + dx + xOffset, top + yDiff)
				, new SPoint(left + dx + xOffset, top + yDiff + height));

			rc.Close();

			// The line is drawn at the box origin; viewportTranslate adds the scroll and
			// caretTranslate adds the caret offset. Later caret moves only change
			// caretTranslate.X.
			var transformGroup = GraphicsInterface.Current.CreateTransformGroup();
			transformGroup.AddChild(this.viewportTranslate);
			transformGroup.AddChild(this.caretTranslate);

			this.caretVisual.Transform = transformGroup;

			// Created hidden when the caret is hidden; ShowCaret adds it later.
			if (this.IsCaretVisible)
			{
				this.AddDrawingVisual(this.caretVisual, CaretZIndex);
			}
		}

		#endregion

		#region Mouse and Keyboard

		protected override async void OnMouseMove(object sender, SimpleMouseEventArgs e)
		{
			await this.TextBoxMouseMove(sender, e);
			e.Handled = true;
		}

		/// <summary>
		/// Checks run in a fixed order: disabled, an auto-scroll loop already waiting, then an
		/// active drag, which goes to DoDrag. Otherwise, with the left button down and a pending
		/// action other than None, a drag starts once the pointer has moved beyond the platform's
		/// minimum drag distance from lastClickPt on either axis. With no button down, only the
		/// cursor is updated: an arrow over a selection, an I-beam elsewhere.
		/// </summary>
		protected async Task TextBoxMouseMove(object sender, SimpleMouseEventArgs e)
		{
			if (!this.IsEnabled)
			{
				return;
			}

			if (this.dragAutoScrolling)
			{
				return;
			}

			if (this.dragging)
			{
				await this.DoDrag();
				return;
			}

			var ctlMousePt = e.GetPosition((SimpleFrameworkElement)sender);
			var myMousePt = this.ConvertContainerPointToContentPoint(ctlMousePt);

			if (e.LeftButton == SimpleMouseButtonState.Pressed)
			{
				if (this.textBoxDragAction != TextDragAction.None)
				{
					if (Math.Abs(myMousePt.X - this.lastClickPt.X) > WindowInterface.Current.MinimumHorizontalDragDistance
						|| Math.Abs(myMousePt.Y - this.lastClickPt.Y) > WindowInterface.Current.MinimumVerticalDragDistance)
					{
						await this.StartDrag(myMousePt);
					}
				}
			}
			else
			{
				if (this.IsOnSelectionBox(myMousePt))
				{
					this.Cursor = SCursorType.Default;
				}
				else
				{
					this.Cursor = SCursorType.IBeam;
				}
			}
		}

		/// <summary>
		/// Captures the mouse so moves and the release still arrive when the pointer leaves the
		/// box; the caret stays hidden while selecting.
		/// </summary>
		private async Task StartDrag(SPoint contentPt)
		{
			this.dragging = true;
			this.CaptureMouse();
			this.lastDragPt = contentPt;

			this.HideCaret();

			await this.DoDrag();
		}

		private void HideCaret()
		{
			// Guarded by the flag, so the visual is never added twice or removed when absent.
			if (this.IsCaretVisible)
			{
				this.IsCaretVisible = false;
				if (this.caretVisual != null)
				{
					this.RemoveDrawingVisual(this.caretVisual, CaretZIndex);
				}
			}
		}

		private void ShowCaret()
		{
			if (!this.IsCaretVisible)
			{
				this.IsCaretVisible = true;
				if (this.caretVisual != null)
				{
					this.AddDrawingVisual(this.caretVisual, CaretZIndex);
				}
			}
		}

		/// <summary>
		/// Clears all drag state, including the auto-scroll flag, and releases capture;
		/// TextBoxMouseUp calls it when a drag ends.
		/// </summary>
		private void EndDrag()
		{
			this.dragging = false;
			this.dragAutoScrolling = false;
			this.textBoxDragAction = TextDragAction.None;
			this.ReleaseMouseCapture();
		}

		/// <summary>
		/// Each pass reads the current pointer position, redraws the selection from lastClickPt to
		/// the pointer, and remembers the pointer as lastDragPt. If that scrolled the view, it
		/// renders, waits dragInterval and repeats, so holding the pointer still past an edge keeps
		/// scrolling. The loop ends on the first pass without a scroll or when the left button is
		/// up.
		/// </summary>
		private async Task DoDrag()
		{
			while (true)
			{
				if (InputInterface.Current.MouseLeftButtonState != SimpleMouseButtonState.Pressed)
				{
					return;
				}

				bool autoScroll = false;

				var ctlMousePt = this.GetRelativeMousePosition();
				var myMousePt = this.ConvertContainerPointToContentPoint(ctlMousePt);

				if (this.textBoxDragAction == TextDragAction.DrawSelectionBox)
				{
					// A scroll that changes viewportTranslate makes the same pointer position
					// convert to a different content point on the next pass, so the comparison
					// with lastDragPt still yields a direction.
					autoScroll = this.ScrollAndDrawSelectionBox(this.lastClickPt, myMousePt, myMousePt);
				}
				this.lastDragPt = myMousePt;

				if (!autoScroll)
				{
					break;
				}

				SimpleGraphicsManager.Current.Render();

				this.dragAutoScrolling = true;
				await Task.Delay(dragInterval);
			}

			this.dragAutoScrolling = false;
		}

		#endregion

		#region Selection

		/// <summary>
		/// While dragging, the scroll target is placed 10 units past the pointer on each axis in
		/// the direction it moved since the last step. For example, a last X of 100 and a pointer X
		/// of 130 give a target X of 140. A nonzero scroll delta returned by ScrollTowardsPoint is
		/// reported as true so DoDrag loops again.
		/// </summary>
		private bool ScrollAndDrawSelectionBox(SPoint contentPt1, SPoint contentPt2, SPoint contentMousePoint)
		{
			bool autoScroll = false;

			if (this.dragging)
			{
				SPoint scrollPoint = new SPoint();
				if (contentMousePoint.X < this.lastDragPt.X)
				{
					scrollPoint.X = contentMousePoint.X - 10;
				}
				else if (contentMousePoint.X > this.lastDragPt.X)
				{
					scrollPoint.X = contentMousePoint.X + 10;
				}
				else
				{
					scrollPoint.X = contentMousePoint.X;
				}
				if (contentMousePoint.Y < this.lastDragPt.Y)
				{
					scrollPoint.Y = contentMousePoint.Y - 10;
				}
				else if (contentMousePoint.Y > this.lastDragPt.Y)
				{
					scrollPoint.Y = contentMousePoint.Y + 10;
				}
				else
				{
					scrollPoint.Y = contentMousePoint.Y;
				}
				var effectiveDelta = this.ScrollTowardsPoint(scrollPoint, true);
				autoScroll = effectiveDelta.X != 0 || effectiveDelta.Y != 0;
			}

			this.DrawSelectionBox(contentPt1, contentPt2, contentMousePoint);

			return autoScroll;
		}

		/// <summary>
		/// Turns a drag rectangle into a character range. Its top-left and bottom-right corners,
		/// taken from DragFunctions.GetRectSides, are hit-tested into caret indexes and snapped X
		/// positions. The rows come from the single-line helpers, so the vertical extent is always
		/// the centred text row. The caret end of the selection is the index under the pointer.
		/// </summary>
		protected virtual void DrawSelectionBox(SPoint contentPt1, SPoint contentPt2, SPoint contentMousePoint)
		{
			var (top, bottom, left, right) = DragFunctions.GetRectSides(contentPt1, contentPt2);

			var leftResult = this.GetCaretPosition(new SPoint(left, top));
			int leftCaretIndex = leftResult.Caret;
			double leftX = leftResult.X;

			var rightResult = this.GetCaretPosition(new SPoint(right, bottom));
			int rightCaretIndex = rightResult.Caret;
			double rightX = rightResult.X;

			// Determine Y coordinates...

			var startRow = this.GetLinePosition(top);
			int startRowIndex = startRow.Line;
			double startY = startRow.Y;

			var endRow = this.GetLinePosition(bottom);
			int endRowIndex = endRow.Line;
			double endY = endRow.Y;

			// Extends the bottom by one row height, so the highlight covers the whole row rather
			// than ending at its top.
			endY += this.GetRowHeight(endRowIndex);

			// Determine actual and draw rects

			var realRect = new SRect(contentPt1, contentPt2);
			// realRect keeps the raw drag rectangle, while drawRect is snapped to character
			// boundaries and the row; the highlight is drawn from drawRect.
			var drawRect = new SRect(new SPoint(leftX, startY), new SPoint(rightX, endY));

			// Build rows array

			var rows = new int[endRowIndex - startRowIndex + 1];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = startRowIndex + i;
			}

			var caretResult = this.GetCaretPosition(contentMousePoint);
			var mouseCaretIndex = caretResult.Caret;

			this.DrawSelectionBox(realRect, drawRect, leftCaretIndex, rightCaretIndex, rows, mouseCaretIndex);
		}

		/// <summary>
		/// Index-based variant used by keyboard selection and SelectAll: X comes from GetCaretPos
		/// and Y from the row helpers, and since there is no drag rectangle, realRect is just a
		/// copy of drawRect.
		/// </summary>
		private void DrawSelectionBox(int leftCaretIndex, int rightCaretIndex, int caretIndex, int[] rows)
		{
			// Determine Y coordinates...

			int firstRow = rows[0];
			int lastRow = rows[rows.Length - 1];

			double drawingStartY = this.GetLinePosition(firstRow);

			double endY = this.GetLinePosition(lastRow);
			endY += this.GetRowHeight(lastRow);

			// Determine X coordinates...

			double startX = this.GetCaretPos(leftCaretIndex);
			double endX = this.GetCaretPos(rightCaretIndex);

			// Determine actual and draw rects

			var drawRect = new SRect(new SPoint(startX, drawingStartY), new SPoint(endX, endY));

			// Copies the corners so realRect and drawRect are separate rectangles with the same
			// bounds.
			var realRect = new SRect(drawRect.TopLeft, drawRect.BottomRight);

			this.DrawSelectionBox(realRect, drawRect, leftCaretIndex, rightCaretIndex, rows, caretIndex);
		}

		private void DrawSelectionBox(SRect realRect, SRect drawRect, int leftCaretIndex, int rightCaretIndex, int[] rows, int caretIndex)
		{
			// Any box the manager shows is removed first. An empty range then draws nothing, so a
			// selection shrunk to zero width simply disappears.
			this.RemoveSelectionBox();

			if (leftCaretIndex == rightCaretIndex)
			{
				return;
			}

			var selectionBox = new TextSelectionBox(realRect, drawRect, leftCaretIndex, rightCaretIndex, SelectionBoxZIndex, this, caretIndex);
			var rc = selectionBox.RenderOpen();
			{
				// The box's Rows are kept so later keyboard extensions can pass them back through
				// CaretMoved.
				selectionBox.Rows = rows;

				// Only the box origin is added here; the scroll offset comes from the
				// viewportTranslate transform set just below, as it does for the text.
				var topLeft = this.ConvertElementPointToContainerPoint(drawRect.TopLeft);
				var actual = new SRect(topLeft, drawRect.Size);
				DrawingFunctions.DrawRectangle(rc, Theme.Current.TextHighlightBrush, null, actual);
			}
			rc.Close();
			selectionBox.Visual.Transform = this.viewportTranslate;

			SelectionBoxManager.Current.ShowSelectionBox(selectionBox);
		}

		#endregion

		#region Caret Functions

		/// <summary>
		/// Row height is the typeface line height times FontSize; the row argument does not change
		/// it, since there is only one row.
		/// </summary>
		private double GetRowHeight(int row)
		{
			var glyphs = Theme.Current.DefaultGlyphTypeface;
			return glyphs.Height * this.FontSize;
		}

		private (int Line, double Y) GetLinePosition(double top)
		{
			int line = 0;
			double rowHeight = this.GetRowHeight(0);
			double y = (this.ActualHeight - rowHeight) / 2;
			return (line, y);
		}

		private double GetLinePosition(int row)
		{
			double rowHeight = this.GetRowHeight(row);
			double y = (this.ActualHeight - rowHeight) / 2;
			return y;
		}

		/// <summary>
		/// Example: with ActualLeft 10 and a viewport X of 3, container X 40 becomes content X 27.
		/// </summary>
		private SPoint ConvertContainerPointToContentPoint(SPoint containerPoint)
		{
			// Convert screen coordinate to a text box client coordinate

			return new SPoint(
				containerPoint.X - this.ActualLeft - this.viewportTranslate.X,
				containerPoint.Y - this.ActualTop - this.viewportTranslate.Y);
		}

		/// <summary>
		/// Adds only the box origin; the scroll is applied later by the visual's transform.
		/// </summary>
		private SPoint ConvertElementPointToContainerPoint(SPoint elementPoint)
		{
			// Convert element point to screen point.

			return new SPoint(elementPoint.X + this.ActualLeft, elementPoint.Y + this.ActualTop);
		}

		private SPoint ConvertContentPointToElementPoint(SPoint contentPoint)
		{
			return new SPoint(contentPoint.X + this.viewportTranslate.X, contentPoint.Y + this.viewportTranslate.Y);
		}

		#endregion

		protected enum TextDragAction
		{
			DrawSelectionBox,
			DragSelectionBoxContent,
			None
		}

		protected override void OnMouseDown(object sender, SimpleMouseButtonEventArgs e)
		{
			this.TextBoxMouseDown(sender, e);
		}

		/// <summary>
		/// Takes keyboard focus first and stores the click in content coordinates as the drag
		/// anchor. With the right button held, no drag is armed. A left click on an existing
		/// selection keeps it and arms a content drag; any other left click removes the selection
		/// and places the caret.
		/// </summary>
		protected void TextBoxMouseDown(object sender, SimpleMouseButtonEventArgs e)
		{
			if (!this.IsEnabled)
			{
				return;
			}

			this.SetKeyboardFocus();

			var ctlMousePt = e.GetPosition((SimpleFrameworkElement)sender);
			var myMousePt = this.ConvertContainerPointToContentPoint(ctlMousePt);
			this.lastClickPt = myMousePt;

			if (e.RightButton == SimpleMouseButtonState.Pressed)
			{
				this.textBoxDragAction = TextDragAction.None;
			}
			else if (e.ChangedButton == SMouseButton.Left)
			{
				this.textBoxDragAction = TextDragAction.DrawSelectionBox;

				bool isOnSelectionBox = false;
				if (SelectionBoxManager.Current.IsVisible)
				{
					isOnSelectionBox = this.IsOnSelectionBox(myMousePt);
					if (!isOnSelectionBox)
					{
						this.RemoveSelectionBox();
					}
				}

				if (!isOnSelectionBox)
				{
					this.SetCaretPosition(myMousePt);
				}
				else
				{
					this.textBoxDragAction = TextDragAction.DragSelectionBoxContent;
				}
			}
		}

		protected override void OnMouseUp(object sender, SimpleMouseButtonEventArgs e)
		{
			this.TextBoxMouseUp(sender, e);
		}

		/// <summary>
		/// Events already handled are ignored. A release that ends a drag is consumed, so the
		/// selection just drawn survives. A right release opens the context menu, moving the caret
		/// unless the click is on the selection. A plain left click, with no drag, on a visible
		/// selection collapses it and places the caret at the click point.
		/// </summary>
		protected void TextBoxMouseUp(object sender, SimpleMouseButtonEventArgs e)
		{
			if (!this.IsEnabled)
			{
				return;
			}

			if (e.Handled)
			{
				return;
			}

			if (this.dragging)
			{
				this.EndDrag();
				e.Handled = true;
				return;
			}

			var ctlMousePt = e.GetPosition((SimpleFrameworkElement)sender);
			SPoint myMousePt = this.ConvertContainerPointToContentPoint(ctlMousePt);

			if (e.ChangedButton == SMouseButton.Right)
			{
				if (!SelectionBoxManager.Current.IsVisible)
				{
					// Reposition the caret and show the context menu

					this.SetCaretPosition(myMousePt);

					// false means the menu offers only Paste.
					this.ShowMouseDownContextMenu(false);
				}
				else
				{
					if (!this.IsOnSelectionBox(myMousePt))
					{
						// Reposition the caret and show the context menu

						this.RemoveSelectionBox();
						this.SetCaretPosition(myMousePt);

						this.ShowMouseDownContextMenu(false);
					}
					else
					{
						// Show the context menu

						var box = SelectionBoxManager.Current.Box;

						// true adds Cut and Copy when the input manager allows them.
						this.ShowMouseDownContextMenu(true);

						// Redisplay the selection box since the editing cursor overrwrote it.

						if (box != null)
						{
							SelectionBoxManager.Current.ShowSelectionBox(box);
						}
					}

				}

				e.Handled = true;
			}
			else if (e.ChangedButton == SMouseButton.Left)
			{
				if (SelectionBoxManager.Current.IsVisible)
				{
					this.RemoveSelectionBox();
					this.SetCaretPosition(myMousePt);
				}
			}
		}

		/// <summary>
		/// Hit-tests the point, stores both the index and the snapped X, then scrolls so the caret
		/// stays within the visible area.
		/// </summary>
		private void SetCaretPosition(SPoint contentPt)
		{
			var caretResult = this.GetCaretPosition(contentPt);
			var caretIndex = caretResult.Caret;
			var caretX = caretResult.X;

			this.CaretIndex = caretIndex;
			this.caretTranslate.X = caretX;

			this.ShowCaret();
			this.TranslateText(this.CaretPos);
		}

		/// <summary>
		/// Walks the advance widths from x = -2 and stops at the first character whose right edge
		/// minus 2 passes the target; the returned X, x + 2, is the sum of the widths before that
		/// index. With widths 6 and 6, target 3 gives (0, 0) and target 5 gives (1, 6); a target
		/// past the end gives (Text.Length, TextWidth), and empty text gives (0, 0).
		/// </summary>
		private (int Caret, double X) GetCaretPosition(SPoint contentPt)
		{
			int line = this.GetLine(contentPt);

			double targetX = contentPt.X;
			int index = 0;

			double x = -2;

			if (this.Text != null && this.Text.Length > 0)
			{
				var glyphs = Theme.Current.DefaultGlyphTypeface;

				while (true)
				{
					var width = glyphs.GetAdvanceWidth(this.Text[index]).Width * this.FontSize;

					x += width;

					if (x > targetX)
					{
						x -= width;
						break;
					}

					index += 1;

					if (index >= this.Text.Length)
					{
						break;
					}
				}
			}

			return (index, x + 2);
		}

		/// <summary>
		/// Sums the advance widths of the characters before caretIndex, so caretIndex must not
		/// exceed Text.Length.
		/// </summary>
		private double GetCaretPos(int caretIndex)
		{
			double x = 0;

			if (this.Text != null && this.Text.Length > 0)
			{
				var glyphs = Theme.Current.DefaultGlyphTypeface;

				for (int i = 0; i < caretIndex; i++)
				{
					var width = glyphs.GetAdvanceWidth(this.Text[i]).Width * this.FontSize;

					x += width;
				}
			}

			return x;
		}

		/// <summary>
		/// Recomputes the caret offset from CaretIndex, then shows or hides the caret. Callers pass
		/// false while a selection is shown, so the caret and the highlight are not visible
		/// together.
		/// </summary>
		private void TranslateCaret(bool showCaret)
		{
			double x = 0;

			if (this.Text != null && this.Text.Length > 0)
			{
				var glyphs = Theme.Current.DefaultGlyphTypeface;

				for (int i = 0, n = this.Text.Length; i < n; i++)
				{
					var width = glyphs.GetAdvanceWidth(this.Text[i]).Width * this.FontSize;

					if (this.CaretIndex <= i)
					{
						break;
					}

					x += width;
				}
			}

			this.caretTranslate.X = x;

			if (showCaret)
			{
				this.ShowCaret();
			}
			else
			{
				this.HideCaret();
			}
		}

		/// <summary>
		/// When the text fits in the box (TextWidth + 3 + 5 &lt;= ActualWidth), it is pinned by
		/// alignment: left at leftPadding, right ending edgeSpace from the right edge. Any other
		/// alignment asserts in debug builds and is treated as Left. Otherwise the current scroll
		/// is kept, and only shifted when the focus point comes within 5 units of an edge.
		/// </summary>
		private void TranslateText(SPoint focusPoint)
		{
			double xTranslate = this.viewportTranslate.X;
			var point = this.ConvertContentPointToElementPoint(focusPoint);
			double adjustment = 5;

			if (this.TextWidth + this.leftPadding + this.edgeSpace <= this.ActualWidth)
			{
				if (this.TextAlignment == SimpleHorizontalAlignment.Left)
				{
					xTranslate = this.leftPadding;
				}
				else if (this.TextAlignment == SimpleHorizontalAlignment.Right)
				{
					xTranslate = this.ActualWidth - (this.TextWidth + this.edgeSpace);
				}
				else
				{
					Debug.Assert(false);
					xTranslate = this.leftPadding;
				}
			}
			else
			{
				// Example: ActualWidth 100, TextWidth 150, viewport X 3 and caret X 120 give an
				// element X of 123. Since 128 > 100, the viewport shifts by 100 - 5 - 123 = -28 to
				// -25, and the caret shows at 95.
				if (point.X + adjustment > this.ActualWidth)
				{
					double diff = this.ActualWidth - this.edgeSpace - point.X;
					xTranslate += diff;
				}
				else if (point.X - adjustment < 0)
				{
					// At index 0 the caret returns to leftPadding; otherwise it stops edgeSpace
					// from the left edge.
					var d = this.CaretIndex == 0 ? this.leftPadding : this.edgeSpace;
					double diff = d - point.X;
					xTranslate += diff;
				}

				// After text shrinks while scrolled, this pulls it right so its end sits edgeSpace
				// from the right edge. For example, TextWidth 110 at xTranslate -40 ends at 70,
				// which is below 95, so xTranslate becomes -15.
				if (xTranslate < 0 && this.TextWidth + xTranslate < this.ActualWidth - this.edgeSpace)
				{
					xTranslate = this.ActualWidth - this.edgeSpace - this.TextWidth;
				}
			}

			// For performance reasons only update the viewport's translation only if
			// its value actually changed.

			if (Cmp.NE(this.viewportTranslate.X, xTranslate))
			{
				this.viewportTranslate.X = xTranslate;
			}
		}

		/// <summary>
		/// Only X is assigned in this class, so the point carries the caret's horizontal offset.
		/// </summary>
		private SPoint CaretPos
		{
			get { return new SPoint(this.caretTranslate.X, this.caretTranslate.Y); }
		}

		#region Utility Functions

		private int GetLine(SPoint contentPt)
		{
			int line = 0;
			return line;
		}

		internal int GetLineCount()
		{
			return 1;
		}

		/// <summary>
		/// Tests the content point against the drawn rectangle of whichever text selection box the
		/// manager is showing.
		/// </summary>
		internal bool IsOnSelectionBox(SPoint contentPt)
		{
			if (SelectionBoxManager.Current.IsVisible)
			{
				if (SelectionBoxManager.Current.Box != null)
				{
					var selBox = SelectionBoxManager.Current.Box as TextSelectionBox;
					if (selBox != null)
					{
						return DragFunctions.IsOnRectangle(selBox.DrawnRect, contentPt);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Removes whatever box the manager currently shows.
		/// </summary>
		protected virtual void RemoveSelectionBox()
		{
			if (SelectionBoxManager.Current.IsVisible)
			{
				SelectionBoxManager.Current.RemoveSelectionBox();
			}
		}

		#endregion

		#region Context menu functions

		/// <summary>
		/// Cut and Copy are offered only when the click was on the selection and the input manager
		/// allows them; Paste is offered whenever it allows it. The menu opens only if it has at
		/// least one item.
		/// </summary>
		protected virtual void ShowMouseDownContextMenu(bool onSelectionBox)
		{
			var contextMenu = new SimpleContextMenu(this);

			if (onSelectionBox)
			{
				if (SimpleInputManager.CanCut)
				{
					var menuItem = new SimpleMenuItem() { Header = "Cut" };
					menuItem.Click += (o, e) => SimpleInputManager.Cut();
					menuItem.InputGestureText = "Ctrl+X";
					contextMenu.Items.Add(menuItem);
				}

				if (SimpleInputManager.CanCopy)
				{
					var menuItem = new SimpleMenuItem() { Header = "Copy" };
					menuItem.Click += (o, e) => SimpleInputManager.Copy();
					menuItem.InputGestureText = "Ctrl+C";
					contextMenu.Items.Add(menuItem);
				}
			}

			if (SimpleInputManager.CanPaste)
			{
				var menuItem = new SimpleMenuItem() { Header = "Paste" };
				menuItem.Click += (o, e) => SimpleInputManager.Paste();
				menuItem.InputGestureText = "Ctrl+V";
				contextMenu.Items.Add(menuItem);
			}

			if (contextMenu.Items.Count > 0)
			{
				contextMenu.Open();
			}
		}

		#endregion

		#region Clipboard

		/// <summary>
		/// Returns the manager's visible box only if it is a TextSelectionBox whose Parent is this
		/// text box; otherwise null, so edits here act only on this box's own selection.
		/// </summary>
		private TextSelectionBox GetSelectionBox()
		{
			if (SelectionBoxManager.Current.IsVisible)
			{
				if (SelectionBoxManager.Current.Box != null)
				{
					var textSelBox = SelectionBoxManager.Current.Box as TextSelectionBox;
					if (textSelBox != null)
					{
						if (textSelBox.Parent == this)
						{
							return textSelBox;
						}
					}
				}
			}

			return null;
		}

		public void Undo()
		{
		}

		public void Redo()
		{
		}

		public bool CanCut
		{
			get { return this.GetSelectionBox() != null; }
		}

		public bool CanCopy
		{
			get { return this.GetSelectionBox() != null; }
		}

		public bool CanPaste
		{
			// True whenever this box has keyboard focus, whatever the clipboard holds; Paste
			// checks for text itself.
			get { return SimpleInputManager.Current.KeyboardFocusElement == this; }
		}

		public void Copy()
		{
			var selectionBox = this.GetSelectionBox();
			if (selectionBox != null)
			{
				// The selection covers the half-open range from LeftIndex to RightIndex, so its
				// length is RightIndex - LeftIndex.
				string text = this.Text.Substring(selectionBox.LeftIndex, selectionBox.RightIndex - selectionBox.LeftIndex);
				WindowInterface.Current.ClipboardSetDataObject(text, true);
			}
		}

		public void Cut()
		{
			var selectionBox = this.GetSelectionBox();
			if (selectionBox != null)
			{
				// Copying must come first, because deleting removes the selection box the copy
				// reads from.
				this.Copy();
				this.DeleteSelectedText(selectionBox);
			}
		}

		public async void Paste()
		{
			var iData = WindowInterface.Current.ClipboardGetDataObject();
			if (await iData.GetTextDataPresentAsync())
			{
				var data = await iData.GetTextDataAsync();
				var txtPasteBuffer = new System.IO.StringReader(data);

				// Only the first line of the clipboard text is pasted, since the box holds a
				// single line. An empty clipboard string makes ReadLine return null, which pastes
				// nothing.
				var line = txtPasteBuffer.ReadLine() ?? "";

				// The selection is read only after the clipboard awaits finish, so it reflects the
				// state at paste time, and the pasted line replaces it the same way typed text
				// does.
				var selectionBox = this.GetSelectionBox();
				if (selectionBox != null)
				{
					this.Text = this.Text.Remove(selectionBox.LeftIndex, selectionBox.RightIndex - selectionBox.LeftIndex);
					this.CaretIndex = selectionBox.LeftIndex;

					this.RemoveSelectionBox();
				}

				this.Text = this.Text.Insert(this.CaretIndex, line);
				this.CaretIndex += line.Length;

				this.TranslateCaret(true);
				this.UpdateTextVisual();
				this.TranslateText(this.CaretPos);
			}
		}

		#endregion

		#region Navigation

		public void MoveUpByParagraph(bool select)
		{
		}

		public void MoveUpByLine(bool select)
		{
		}

		public void MoveDownByParagraph(bool select)
		{
		}

		public void MoveDownByLine(bool select)
		{
		}

		public void MoveLeftByCharacter(bool select)
		{
			// Left and right moves share MoveLeft and MoveRight, with the move size as a CaretMove
			// value; line start and end use StartEnd.
			this.MoveLeft(select, CaretMove.Character);
		}

		public void MoveLeftByWord(bool select)
		{
			this.MoveLeft(select, CaretMove.Word);
		}

		public void MoveRightByCharacter(bool select)
		{
			this.MoveRight(select, CaretMove.Character);
		}

		public void MoveRightByWord(bool select)
		{
			this.MoveRight(select, CaretMove.Word);
		}

		public void MoveToWindowTop(bool select)
		{
		}

		public void MoveToColumnStart(bool select)
		{
		}

		public void MoveUpByPage(bool select)
		{
		}

		public void MoveToWindowBottom(bool select)
		{
		}

		public void MoveToColumnEnd(bool select)
		{
		}

		public void MoveDownByPage(bool select)
		{
		}

		public void MoveToDocumentEnd(bool select)
		{
		}

		public void MoveToLineEnd(bool select)
		{
			this.MoveRight(select, CaretMove.StartEnd);
		}

		public void MoveToDocumentStart(bool select)
		{
		}

		public void MoveToLineStart(bool select)
		{
			this.MoveLeft(select, CaretMove.StartEnd);
		}

		/// <summary>
		/// Selects the range 0 to Text.Length on the single row, with the caret end at the text
		/// end, and hides the caret. With empty text the range is empty, so no box is drawn, but
		/// the caret is still hidden.
		/// </summary>
		public void SelectAll()
		{
			if (this.Text == null)
			{
				return;
			}

			int lineCount = this.GetLineCount();
			var rows = new int[lineCount];

			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = i;
			}

			this.DrawSelectionBox(0, this.Text.Length, this.Text.Length, rows);
			this.HideCaret();
		}

		#endregion

		#region Text Manipulation

		public void InputShiftBackspace()
		{
			this.InputBackspace();
		}

		/// <summary>
		/// Deletes the selection if this box owns one; otherwise it deletes the character before
		/// the caret, and at index 0 nothing happens.
		/// </summary>
		public void InputBackspace()
		{
			var selectionBox = this.GetSelectionBox();

			if (selectionBox != null)
			{
				this.DeleteSelectedText(selectionBox);
			}
			else
			{
				if (this.CaretIndex > 0 && this.Text != null && this.Text.Length > 0)
				{
					this.Text = this.Text.Remove(this.CaretIndex - 1, 1);
					this.CaretIndex -= 1;
					this.TranslateCaret(true);
					this.UpdateTextVisual();
					this.TranslateText(this.CaretPos);
				}
			}
		}

		/// <summary>
		/// Deletes from the start of the previous word to the caret. For example, "foo bar" with
		/// the caret at 7 becomes "foo " with the caret at 4.
		/// </summary>
		public void InputDeletePreviousWord()
		{
			if (this.Text == null)
			{
				return;
			}

			var box = this.GetSelectionBox();

			if (box != null)
			{
				this.DeleteSelectedText(box);
			}
			else
			{
				int prevWord = GetLeftNextWordStartIndex(this.Text, this.CaretIndex);
				if (prevWord != this.CaretIndex)
				{
					this.Text = this.Text.Remove(prevWord, this.CaretIndex - prevWord);
					this.CaretIndex = prevWord;
					this.TranslateCaret(true);
					this.UpdateTextVisual();
					this.TranslateText(this.CaretPos);
				}
			}
		}

		public void InputDeleteNextWord()     // ctrl-delete
		{
			if (this.Text == null)
			{
				return;
			}

			var box = this.GetSelectionBox();

			if (box != null)
			{
				this.DeleteSelectedText(box);
			}
			else
			{
				// Deletes from the caret to the start of the next word, leaving the caret in
				// place. For example, "foo bar" with the caret at 2 becomes "fobar".
				int nextWord = GetRightNextWordStartIndex(this.Text, this.CaretIndex);
				if (nextWord != this.CaretIndex)
				{
					this.Text = this.Text.Remove(this.CaretIndex, nextWord - this.CaretIndex);
					this.TranslateCaret(true);
					this.UpdateTextVisual();
					this.TranslateText(this.CaretPos);
				}
			}
		}

		public void InputDelete()
		{
			var selectionBox = this.GetSelectionBox();

			if (selectionBox != null)
			{
				this.DeleteSelectedText(selectionBox);
			}
			else
			{
				// The caret stays where it is; only the character after it is removed.
				if (this.Text != null && this.CaretIndex < this.Text.Length)
				{
					this.Text = this.Text.Remove(this.CaretIndex, 1);
					this.TranslateCaret(true);
					this.UpdateTextVisual();
					this.TranslateText(this.CaretPos);
				}
			}
		}

		public void InputEnterLineBreak()
		{
		}

		public void InputEnterParagraphBreak()
		{
		}

		public void InputShiftSpace()
		{
		}

		public void InputSpace()
		{
		}

		public void InputTabBackward()
		{
		}

		public void InputTabForward()
		{
		}

		public void InputToggleInsert()
		{
		}

		#endregion

		#region Caret Movement

		/// <summary>
		/// Common ending for every caret move. With select, it draws the box between the given
		/// ordered indexes and hides the caret, or removes an existing box when the range has
		/// collapsed and shows the caret. Without select, it drops any selection and shows the
		/// caret. Every path ends by scrolling the caret into view.
		/// </summary>
		private void CaretMoved(bool select, TextSelectionBox box, int boxLeftIndex, int boxRightIndex, int[] boxRows)
		{
			if (select)
			{
				if (box != null)
				{
					if (boxLeftIndex == boxRightIndex)
					{
						this.RemoveSelectionBox();
						this.TranslateCaret(true);
						this.TranslateText(this.CaretPos);
					}
					else
					{
						this.DrawSelectionBox(boxLeftIndex, boxRightIndex, this.CaretIndex, boxRows);
						this.TranslateCaret(false);
						this.TranslateText(this.CaretPos);
					}
				}
				else
				{
					this.DrawSelectionBox(boxLeftIndex, boxRightIndex, this.CaretIndex, boxRows);
					this.TranslateCaret(false);
					this.TranslateText(this.CaretPos);
				}
			}
			else
			{
				if (box != null)
				{
					this.RemoveSelectionBox();
				}

				this.TranslateCaret(true);
				this.TranslateText(this.CaretPos);
			}
		}

		/// <summary>
		/// How far a horizontal move goes: one character, to a word start, or to the line start or
		/// end.
		/// </summary>
		private enum CaretMove
		{
			Character,
			Word,
			StartEnd
		}

		/// <summary>
		/// Handles three cases. When extending a selection, the end opposite the box's caret end
		/// stays fixed and the caret end moves left, clamped at 0. When starting a selection, the
		/// old caret becomes the fixed end. A plain move with a selection lands on its left edge
		/// rather than stepping past it.
		/// </summary>
		void MoveLeft(bool select, CaretMove moveType)          // left arrow key
		{
			if (this.Text == null)
			{
				return;
			}

			var selectionBox = this.GetSelectionBox();

			if (select)
			{
				// Extending an existing selection

				if (selectionBox != null)
				{
					// Example: box 2..5 with its caret at 5 and shift+left keeps 2 fixed and gives
					// 2..4; repeating from 2..3 collapses to 2..2, which removes the box.
					int fixedPoint = selectionBox.caretIndex == selectionBox.LeftIndex ? selectionBox.RightIndex : selectionBox.LeftIndex;

					int newCaretIndex;
					if (moveType == CaretMove.Character)
					{
						newCaretIndex = Math.Max(0, selectionBox.caretIndex - 1);
					}
					else if (moveType == CaretMove.Word)
					{
						newCaretIndex = GetLeftNextWordStartIndex(this.Text, selectionBox.caretIndex);
					}
					else
					{
						newCaretIndex = 0;
					}
					this.CaretIndex = newCaretIndex;

					if (newCaretIndex < fixedPoint)
					{
						this.CaretMoved(select, selectionBox, newCaretIndex, fixedPoint, selectionBox.Rows);
					}
					else
					{
						this.CaretMoved(select, selectionBox, fixedPoint, newCaretIndex, selectionBox.Rows);
					}
				}
				else
				{
					// Starting a new selection

					int fixedPoint = this.CaretIndex;

					int newCaretIndex;
					if (moveType == CaretMove.Character)
					{
						newCaretIndex = this.CaretIndex - 1;
					}
					else if (moveType == CaretMove.Word)
					{
						newCaretIndex = GetLeftNextWordStartIndex(this.Text, this.CaretIndex);
					}
					else
					{
						newCaretIndex = 0;
					}

					// A character move from index 0 yields -1, so nothing changes.
					if (newCaretIndex >= 0)
					{
						this.CaretIndex = newCaretIndex;
						this.CaretMoved(select, selectionBox, newCaretIndex, fixedPoint, new int[] { this.GetLine(this.CaretPos) });
					}
				}
			}
			else
			{
				// Not extending an existing selection

				int newCaretIndex;
				if (moveType == CaretMove.Character)
				{
					// With a selection, a character move collapses to the left edge; a word move
					// starts from that edge.
					newCaretIndex = selectionBox == null ? this.CaretIndex - 1 : selectionBox.LeftIndex;
				}
				else if (moveType == CaretMove.Word)
				{
					newCaretIndex = GetLeftNextWordStartIndex(this.Text, selectionBox == null ? this.CaretIndex : selectionBox.LeftIndex);
				}
				else
				{
					newCaretIndex = 0;
				}

				if (newCaretIndex >= 0)
				{
					this.CaretIndex = newCaretIndex;
					this.CaretMoved(select, selectionBox, 0, 0, null);
				}
			}
		}

		/// <summary>
		/// Mirror of MoveLeft: extended moves clamp at Text.Length, and a plain character move with
		/// a selection collapses to its right edge.
		/// </summary>
		void MoveRight(bool select, CaretMove caretMove)     // right arrow key
		{
			if (this.Text == null)
			{
				return;
			}

			var selectionBox = this.GetSelectionBox();

			if (select)
			{
				// Extending an existing selection

				if (selectionBox != null)
				{
					int fixedPoint = selectionBox.caretIndex == selectionBox.LeftIndex ? selectionBox.RightIndex : selectionBox.LeftIndex;

					int newCaretIndex;
					if (caretMove == CaretMove.Character)
					{
						newCaretIndex = Math.Min(this.Text.Length, selectionBox.caretIndex + 1);
					}
					else if (caretMove == CaretMove.Word)
					{
						newCaretIndex = GetRightNextWordStartIndex(this.Text, selectionBox.caretIndex);
					}
					else
					{
						newCaretIndex = this.Text.Length;
					}
					this.CaretIndex = newCaretIndex;

					if (newCaretIndex < fixedPoint)
					{
						this.CaretMoved(select, selectionBox, newCaretIndex, fixedPoint, selectionBox.Rows);
					}
					else
					{
						this.CaretMoved(select, selectionBox, fixedPoint, newCaretIndex, selectionBox.Rows);
					}
				}
				else
				{
					// Starting a new selection

					int fixedPoint = this.CaretIndex;

					int newCaretIndex;
					if (caretMove == CaretMove.Character)
					{
						newCaretIndex = this.CaretIndex + 1;
					}
					else if (caretMove == CaretMove.Word)
					{
						newCaretIndex = GetRightNextWordStartIndex(this.Text, this.CaretIndex);
					}
					else
					{
						newCaretIndex = this.Text.Length;
					}

					// A character move from the end yields Text.Length + 1, so nothing changes.
					if (newCaretIndex <= this.Text.Length)
					{
						this.CaretIndex = newCaretIndex;
						this.CaretMoved(select, selectionBox, fixedPoint, newCaretIndex, new int[] { this.GetLine(this.CaretPos) });
					}
				}
			}
			else
			{
				// Not extending an existing selection

				int newCaretIndex;
				if (caretMove == CaretMove.Character)
				{
					newCaretIndex = selectionBox == null ? this.CaretIndex + 1 : selectionBox.RightIndex;
				}
				else if (caretMove == CaretMove.Word)
				{
					newCaretIndex = GetRightNextWordStartIndex(this.Text, selectionBox == null ? this.CaretIndex : selectionBox.RightIndex);
				}
				else
				{
					newCaretIndex = this.Text.Length;
				}

				if (newCaretIndex <= this.Text.Length)
				{
					this.CaretIndex = newCaretIndex;
					this.CaretMoved(select, selectionBox, 0, 0, null);
				}
			}
		}

		#endregion

		#region Utility Functions

		/// <summary>
		/// Skips whitespace leftward from i - 1, then the word before it, and returns the index
		/// after the whitespace found, or 0. For "foo  bar", i = 8 gives 5, and i = 5 gives 0.
		/// </summary>
		private static int GetLeftNextWordStartIndex(string text, int i)
		{
			for (i--; i >= 0; i--)
			{
				if (!Char.IsWhiteSpace(text[i]))
				{
					break;
				}
			}

			for (; i >= 0; i--)
			{
				if (Char.IsWhiteSpace(text[i]))
				{
					break;
				}
			}

			return i + 1;
		}

		/// <summary>
		/// Skips the rest of the current word, then the whitespace after it, and returns the next
		/// word's start or Text.Length. For "foo  bar", i = 0 gives 5.
		/// </summary>
		private static int GetRightNextWordStartIndex(string text, int i)
		{
			int n = text.Length;

			for (; i < n; i++)
			{
				if (Char.IsWhiteSpace(text[i]))
				{
					break;
				}
			}

			for (; i < n; i++)
			{
				if (!Char.IsWhiteSpace(text[i]))
				{
					break;
				}
			}

			return i;
		}

		private void DeleteSelectedText(TextSelectionBox box)
		{
			// Removes the half-open range and collapses the caret to its left edge before the box
			// is removed.
			this.Text = this.Text.Remove(box.LeftIndex, box.RightIndex - box.LeftIndex);
			this.CaretIndex = box.LeftIndex;
			this.RemoveSelectionBox();

			this.TranslateCaret(true);
			this.UpdateTextVisual();
			this.TranslateText(this.CaretPos);
		}

		#endregion

		#region Scroll Data

		/// <summary>
		/// The scrolling base sees the measured text extent as the content size.
		/// </summary>
		public override double ContentHeight
		{
			get { return this.TextHeight; }
		}

		public override double ContentWidth
		{
			get { return this.TextWidth; }
		}

		public override SSize ViewportSize
		{
			get
			{
				return new SSize(this.ActualWidth, this.ActualHeight);
			}
			// Assignments are ignored; the viewport size always follows the layout size.
			set
			{ }
		}

		public override double ViewportWidth
		{
			get { return this.ViewportSize.Width; }
		}

		public override double ViewportHeight
		{
			get { return this.ViewportSize.Height; }
		}

		/// <summary>
		/// ViewportLeft is the negation of the translate, so a positive value means the text is
		/// scrolled left. Unscrolled text has ViewportLeft equal to -leftPadding, that is -3.
		/// </summary>
		public override double ViewportLeft
		{
			get { return -this.viewportTranslate.X; }
			set
			{
				if (this.viewportTranslate.X != -value)
				{
					this.viewportTranslate.X = -value;
				}
			}
		}

		public override double ViewportTop
		{
			get { return -this.viewportTranslate.Y; }
			set
			{
				if (this.viewportTranslate.Y != -value)
				{
					this.viewportTranslate.Y = -value;
				}
			}
		}

		/// <summary>
		/// Only horizontal scrolls move the view. All scroll events are marked handled, so
		/// none reach the parent.
		/// </summary>
		protected override void OnScroll(object sender, ScrollableElementEventArgs e)
		{
			if (e.ScrollEventType == ScrollableElementEventType.Horizontal)
			{
				this.ScrollHorizontal(e.Delta);
			}
			e.Handled = true;
		}

		/// <summary>
		/// Text that fits snaps to its alignment whatever the distance; the Right value is the
		/// negation of TranslateText's right-aligned translate. Otherwise ViewportLeft + distance
		/// is clamped between -leftPadding and TextWidth - ViewportWidth + edgeSpace. For example,
		/// TextWidth 150 and width 100 give a maximum of 55, so 50 + 10 becomes 55.
		/// </summary>
		private void ScrollHorizontal(double distance)
		{
			if (Cmp.EQ(distance, 0))
			{
				return;
			}

			if (this.TextWidth + this.leftPadding + this.edgeSpace <= this.ActualWidth)
			{
				if (this.TextAlignment == SimpleHorizontalAlignment.Left)
				{
					this.ViewportLeft = -this.leftPadding;
					return;
				}
				else if (this.TextAlignment == SimpleHorizontalAlignment.Right)
				{
					this.ViewportLeft = this.TextWidth + this.edgeSpace - this.ActualWidth;
					return;
				}
				else
				{
					Debug.Assert(false);
					this.ViewportLeft = -this.leftPadding;
					return;
				}
			}

			double max = Math.Max(0, this.TextWidth - this.ViewportWidth + this.edgeSpace);

			if (this.ViewportLeft + distance > max)
			{
				this.ViewportLeft = max;
			}
			else if (this.ViewportLeft + distance < -leftPadding)
			{
				this.ViewportLeft = -leftPadding;
			}
			else
			{
				this.ViewportLeft += distance;
			}
		}

		#endregion
	}
}
