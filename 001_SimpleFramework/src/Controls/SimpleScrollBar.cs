/*
 * Draws a scroll bar as a track, an arrow button at each end and a thumb whose length shows
 * ViewportSize against the range and whose offset follows Value through one shared translate
 * transform. Hovering highlights a button or the thumb. Pressing a button or the bare track picks
 * a small or large step, applies it at once and lets a 30 ms timer repeat it until mouse up or
 * leave. Pressing the thumb arms a drag that starts once the pointer passes the system drag
 * distance. Each step clamps Value to Minimum..Maximum and raises Scroll only when the value
 * actually changes.
 */
#nullable disable
using System;
using SimpleFramework.Input;
using SimpleFramework.Media;
using SimpleFramework.Threading;

namespace SimpleFramework.Controls
{
	internal class SimpleScrollBar : SimpleFrameworkElement
	{
		internal bool IsVisible { get; set; }

		/// <summary>
		/// Chooses whether the buttons sit at the left and right or at the top and bottom ends, and
		/// which axis the thumb moves along.
		/// </summary>
		internal bool IsHorizontal = true;
		/// <summary>
		/// Length of each button along the bar; the track the thumb moves in excludes both buttons.
		/// </summary>
		private double buttonLength = 16;
		/// <summary>
		/// Not read in this class; the scroll viewer uses it to reserve room for the bar.
		/// </summary>
		internal double TrackThickness = 18;
		private SDrawingVisualWrapper track;
		private SDrawingVisualWrapper thumbVisual;
		private SDrawingVisualWrapper currentHighlightVisual;
		/// <summary>
		/// Created once and reattached to each new thumb visual, so the thumb offset survives
		/// redraws.
		/// </summary>
		private STranslateTransform thumbTranslate;

		/// <summary>
		/// canDrag is armed by a thumb press, dragging turns on once the pointer passes the drag
		/// threshold, and lastClickPos moves with each drag step so deltas stay incremental.
		/// </summary>
		private bool canDrag;
		private bool dragging;
		private SPoint lastClickPos;

		private double tracklength;
		private double thumblength;

		/// <summary>
		/// Button and thumb rectangles are local to the bar; thumbrect is the untranslated thumb
		/// sitting at the start of the track.
		/// </summary>
		private SRect b1rect; //button1
		private SRect b2rect; //button2
		private SRect thumbrect;

		/// <summary>
		/// At most one flag is set at a time, because each highlight call clears the others first;
		/// OnMouseDown reads them to choose its action.
		/// </summary>
		private bool b1Highlighted;
		private bool b2Highlighted;
		private bool thumbHighlighted;

		/// <summary>
		/// The step that ProcessNextEvent replays on every timer tick.
		/// </summary>
		private SimpleScrollbarEventType currentScrollEventType;

		private SimpleDispatcherTimer dispatcherTimer;

		private const double thumbOpacity = 0.7;

		internal event EventHandler<SimpleScrollbarEventArgs> Scroll;

		/// <summary>
		/// Maximum is the largest Value, not the content length; ViewportSize only affects the
		/// thumb length.
		/// </summary>
		internal double LargeChange;
		internal double SmallChange;
		internal double Minimum;
		internal double ViewportSize;

		private double _value;

		private double _maximum;

		internal SimpleScrollBar()
		{
			thumbTranslate = GraphicsInterface.Current.CreateTranslateTransform();
			dispatcherTimer = new SimpleDispatcherTimer();
			// Each tick repeats the step chosen by the last press.
			dispatcherTimer.Tick += (object o, EventArgs e) => ProcessNextEvent();
			dispatcherTimer.Interval = TimeSpan.FromMilliseconds(30);
		}

		protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
		{
			ClearDrawingVisuals();
			// ClearDrawingVisuals already dropped the highlight overlay, so the reference is
			// forgotten rather than removed a second time.
			currentHighlightVisual = null;

			if (thumbVisual != null)
			{
				// The shared transform is taken off the discarded thumb before it is given to the
				// new one.
				thumbVisual.Transform = null;
			}

			thumbVisual = null;

			SSize size = Container.Size;
			double buttonWidth;
			double buttonHeight;

			if (IsHorizontal)
			{
				buttonHeight = size.Height;
				buttonWidth = buttonLength;
			}
			else
			{
				buttonHeight = buttonLength;
				buttonWidth = size.Width;
			}

			b1rect = new SRect(0, 0, buttonWidth, buttonHeight);
			// The second button goes to the far end, held at 0 when the bar is smaller than a
			// button; a horizontal bar 200 by 18 puts it at (184, 0).
			b2rect = new SRect(Math.Max(0, size.Width - buttonWidth), Math.Max(0, size.Height - buttonHeight), buttonWidth, buttonHeight);

			track = new SDrawingVisualWrapper();
			IDrawingContext dc = track.RenderOpen();

			//Draw track
			DrawingFunctions.DrawRectangle(dc, SBrushes.WhiteSmoke, null, new SRect(0d, 0d, size.Width, size.Height));

			//Draw buttons
			DrawButton(dc, true, SBrushes.WhiteSmoke, SBrushes.DarkGray);
			DrawButton(dc, false, SBrushes.WhiteSmoke, SBrushes.DarkGray);
			dc.Close();

			AddDrawingVisual(track, 0);

			// Space between the buttons: 200 - 2 × 16 = 168 for that bar.
			tracklength = (IsHorizontal ? size.Width : size.Height) - buttonLength * 2;
			thumblength = GetThumbLength(tracklength);

			//Now let's draw the thumb
			if (Cmp.LT(thumblength, tracklength))
			{
				if (IsHorizontal)
				{
					thumbrect = new SRect(buttonLength, 0d, thumblength, size.Height);
				}
				else
				{
					thumbrect = new SRect(0d, buttonLength, size.Width, thumblength);
				}
				thumbVisual = new SDrawingVisualWrapper();
				IDrawingContext thumbContext = thumbVisual.RenderOpen();
				DrawingFunctions.DrawRectangle(thumbContext, SBrushes.LightGray, null, thumbrect);
				thumbContext.Close();
				thumbVisual.Opacity = thumbOpacity;
				thumbVisual.Transform = thumbTranslate;

				AddDrawingVisual(thumbVisual, 0);
			}
			else
			{
				thumbrect = new SRect(new SSize(0d, 0d));
			}

			// Track and thumb lengths may have changed, so the offset is recomputed.
			UpdateThumbPosition();

			Clip = new SRect(size);
		}

		internal double Maximum
		{
			get => _maximum;
			// Changing the range moves the thumb immediately but raises no Scroll event.
			set
			{
				if (_maximum != value)
				{
					_maximum = value;
					UpdateThumbPosition();
				}
			}
		}

		internal double Value
		{
			get => _value;
			// Setting Value directly raises no Scroll either, so the viewer's range checks can
			// assign it without re-entering its handlers.
			set
			{
				if (_value != value)
				{
					_value = value;
					UpdateThumbPosition();
				}
			}
		}

		protected override void OnMouseLeave(object sender, SimpleMouseEventArgs e)
		{
			// Leaving the bar stops the repeat; an active drag is not ended here.
			DehighlightAll();
			dispatcherTimer.Stop();
		}

		/// <summary>
		/// Draws one button's background and centred arrow; b1 sits at the origin, so only b2 adds
		/// its rectangle's position to the arrow point.
		/// </summary>
		private void DrawButton(IDrawingContext drawingContext, bool isB1, SBrush backgroundBrush, SBrush foregroundBrush)
		{
			SRect buttonRect = isB1 ? b1rect : b2rect;
			DrawingFunctions.DrawRectangle(drawingContext, backgroundBrush, null, buttonRect);

			if (IsHorizontal)
			{
				double arrowWidth = 6;
				double arrowHeight = 8;
				double arrowX = (buttonRect.Width - arrowWidth) / 2;
				double arrowY = (buttonRect.Height + arrowHeight) / 2;
				if (isB1)
				{
					DrawingFunctions.DrawTrianglePointLeft(drawingContext, foregroundBrush, null, new SPoint(arrowX, arrowY), arrowWidth, arrowHeight);
				}
				else
				{
					DrawingFunctions.DrawTrianglePointRight(drawingContext, foregroundBrush, null, new SPoint(buttonRect.X + arrowX, buttonRect.Y + arrowY), arrowWidth, arrowHeight);
				}
			}
			else
			{
				double arrowWidth = 8;
				double arrowHeight = 6;
				double arrowX = (buttonRect.Width - arrowWidth) / 2;
				double arrowY = (buttonRect.Height - arrowHeight) / 2;
				if (isB1)
				{
					DrawingFunctions.DrawTrianglePointUp(drawingContext, foregroundBrush, null, new SPoint(arrowX, arrowY), arrowWidth, arrowHeight);
				}
				else
				{
					DrawingFunctions.DrawTrianglePointDown(drawingContext, foregroundBrush, null, new SPoint(buttonRect.X + arrowX, buttonRect.Y + arrowY), arrowWidth, arrowHeight);
				}
			}
		}

		/// <summary>
		/// Thumb length is the viewport's share of the whole content, at least 8: viewport 100 with
		/// a range of 0 to 300 on a 168 track gives 168 × 100 / 400 = 42, leaving 126 free.
		/// </summary>
		private double GetThumbLength(double tracklength)
		{
			int thumbSizeMin = 8;
			double contentsize = ViewportSize + Maximum - Minimum;
			return Math.Max(thumbSizeMin, tracklength * (ViewportSize / contentsize));
		}

		internal void UpdateThumbPosition()
		{
			// Maps Value's distance from Minimum onto the free track; Value 150 of range 0 to 300
			// with a free length of 126 puts the thumb at 63.
			double thumbPosition = ((Value - Minimum) / (Maximum - Minimum)) * (tracklength - thumblength);
			if (IsHorizontal)
			{
				thumbTranslate.X = thumbPosition;
			}
			else
			{
				thumbTranslate.Y = thumbPosition;
			}
		}

		/// <summary>
		/// The action follows the highlight flags from the last hover, so whatever was under the
		/// pointer when it stopped moving decides it. Each repeating action runs one step at once
		/// and then starts the timer.
		/// </summary>
		protected override async void OnMouseDown(object sender, SimpleMouseButtonEventArgs e)
		{
			if (b1Highlighted)
			{
				currentScrollEventType = SimpleScrollbarEventType.SmallDecrement;
				ProcessNextEvent();
				await dispatcherTimer.Start();
			}
			else if (b2Highlighted)
			{
				currentScrollEventType = SimpleScrollbarEventType.SmallIncrement;
				ProcessNextEvent();
				await dispatcherTimer.Start();
			}
			else if (thumbHighlighted)
			{
				// The press position is kept for the threshold check and the first drag delta;
				// capturing keeps move events arriving while the pointer is outside the bar.
				SPoint position = e.GetPosition((SimpleFrameworkElement)sender);
				lastClickPos = position;
				canDrag = true;
				CaptureMouse();
			}
			else if (thumbrect.Width != 0d)
			{
				SPoint pos = e.GetPosition((SimpleFrameworkElement)sender);
				if (IsHorizontal)
				{
					// A press before the thumb's current start pages back; a press anywhere after
					// it pages forward.
					if (pos.X < thumbrect.X + thumbTranslate.X)
					{
						currentScrollEventType = SimpleScrollbarEventType.LargeDecrement;
					}
					else
					{
						currentScrollEventType = SimpleScrollbarEventType.LargeIncrement;
					}
				}
				else if (pos.Y < thumbrect.Y + thumbTranslate.Y)
				{
					currentScrollEventType = SimpleScrollbarEventType.LargeDecrement;
				}
				else
				{
					currentScrollEventType = SimpleScrollbarEventType.LargeIncrement;
				}
				ProcessNextEvent();
				await dispatcherTimer.Start();
			}
			e.Handled = true;
		}

		private void ProcessNextEvent()
		{
			// Types other than the four steps do nothing, but the thumb position is still
			// refreshed.
			if (currentScrollEventType == SimpleScrollbarEventType.SmallDecrement)
			{
				SmallDecrement();
			}
			else if (currentScrollEventType == SimpleScrollbarEventType.SmallIncrement)
			{
				SmallIncrement();
			}
			else if (currentScrollEventType == SimpleScrollbarEventType.LargeDecrement)
			{
				LargeDecrement();
			}
			else if (currentScrollEventType == SimpleScrollbarEventType.LargeIncrement)
			{
				LargeIncrement();
			}
			UpdateThumbPosition();
		}

		protected override void OnMouseMove(object sender, SimpleMouseEventArgs e)
		{
			SPoint pos = e.GetPosition((SimpleFrameworkElement)sender);
			// Three cases: an active drag follows the pointer; a pressed button with an armed
			// thumb starts the drag past the system threshold; with no button pressed, hover
			// highlights update. While a button repeats, highlights stay fixed.
			if (dragging)
			{
				DragThumb(pos);
				e.Handled = true;
			}
			else if (e.LeftButton == SimpleMouseButtonState.Pressed)
			{
				if (canDrag)
				{
					if (IsHorizontal)
					{
						if (Math.Abs(pos.X - lastClickPos.X) > WindowInterface.Current.MinimumHorizontalDragDistance)
						{
							StartDrag(pos);
							e.Handled = true;
						}
					}
					else
					{
						if (Math.Abs(pos.Y - lastClickPos.Y) > WindowInterface.Current.MinimumVerticalDragDistance)
						{
							StartDrag(pos);
							e.Handled = true;
						}
					}
				}
			}
			else
			{
				UpdateHighlights(pos);
			}
		}

		protected override void OnMouseUp(object sender, SimpleMouseButtonEventArgs e)
		{
			// Ends any repeat and the capture taken by a thumb press.
			dispatcherTimer.Stop();
			ReleaseMouseCapture();
			// A thumb press that never passed the drag distance is disarmed too, so a later press
			// elsewhere cannot start a drag from its stale click position.
			canDrag = false;
			if (dragging)
			{
				EndDrag();
			}
		}

		private void EndDrag()
		{
			dragging = false;
			canDrag = false;
		}

		private void StartDrag(SPoint pos)
		{
			// The first step applies the whole distance moved since the press, so the threshold
			// travel is not lost.
			dragging = true;
			DragThumb(pos);
		}

		private void HighlightButton(bool isB1)
		{
			// Re-hovering the same button returns early, so moves within it don't rebuild the
			// overlay.
			if (isB1 == true && b1Highlighted == true) return;
			if (isB1 == false && b2Highlighted == true) return;

			DehighlightAll();

			currentHighlightVisual = new SDrawingVisualWrapper();
			IDrawingContext dc = currentHighlightVisual.RenderOpen();
			// The overlay is a separate visual, so DehighlightAll can remove it without redrawing
			// the track.
			DrawButton(dc, isB1, SBrushes.Gainsboro, SBrushes.Gray);
			dc.Close();
			AddDrawingVisual(currentHighlightVisual, 0);
			b1Highlighted = isB1;
			b2Highlighted = !isB1;
		}

		private void DehighlightAll()
		{
			b1Highlighted = false;
			b2Highlighted = false;
			thumbHighlighted = false;
			if (currentHighlightVisual != null)
			{
				RemoveDrawingVisual(currentHighlightVisual, 0);
			}
			currentHighlightVisual = null;

			if (thumbVisual != null)
			{
				// Returns the thumb to its resting 0.7 opacity; HighlightThumb raises it to full.
				thumbVisual.Opacity = thumbOpacity;
			}
			return;
		}

		private void HighlightThumb()
		{
			if (thumbHighlighted == true) return;
			DehighlightAll();
			thumbVisual!.Opacity = 1d;
			thumbHighlighted = true;
		}

		private void UpdateHighlights(SPoint pos)
		{
			// Buttons are tested before the thumb; the thumb rectangle is shifted by the current
			// translation because thumbrect is stored at the track start.
			if (b1rect.Contains(pos))
			{
				HighlightButton(true);
				return;
			}
			if (b2rect.Contains(pos))
			{
				HighlightButton(false);
				return;
			}
			var translatedThumbRect = new SRect(thumbrect.X + thumbTranslate.X, thumbrect.Y + thumbTranslate.Y, thumbrect.Width, thumbrect.Height);
			if (translatedThumbRect.Contains(pos))
			{
				HighlightThumb();
				return;
			}
			DehighlightAll();
		}

		private void DragThumb(SPoint pos)
		{
			double delta = IsHorizontal ? pos.X - lastClickPos.X : pos.Y - lastClickPos.Y;
			lastClickPos = pos;
			if (Cmp.NE(delta, 0d))
			{
				// Converts pixels to value units as range over free track: a range of 300 on 126
				// free pixels makes a 10-pixel move worth about 23.8.
				double offset = ((Maximum - Minimum) / (tracklength - thumblength)) * delta;
				ThumbMove(offset);
			}
		}

		private void ThumbMove(double change)
		{
			// Clamps toward the side it moves to and raises ThumbTrack only on a real change, so
			// dragging past an end stays silent.
			double newValue = change < 0 ? Math.Max(Value + change, Minimum) : Math.Min(Value + change, Maximum);
			if (Value != newValue)
			{
				Value = newValue;
				OnScroll(SimpleScrollbarEventType.ThumbTrack);
			}
		}

		private void SmallDecrement()
		{
			// Each step clamps to its limit and raises no event when Value is already there.
			double newValue = Math.Max(Value - SmallChange, Minimum);
			if (Value != newValue)
			{
				Value = newValue;
				OnScroll(SimpleScrollbarEventType.SmallDecrement);
			}
		}

		private void SmallIncrement()
		{
			double newValue = Math.Min(Value + SmallChange, Maximum);
			if (Value != newValue)
			{
				Value = newValue;
				OnScroll(SimpleScrollbarEventType.SmallIncrement);
			}
		}

		private void LargeDecrement()
		{
			double newValue = Math.Max(Value - LargeChange, Minimum);
			if (Value != newValue)
			{
				Value = newValue;
				OnScroll(SimpleScrollbarEventType.LargeDecrement);
			}
		}

		private void LargeIncrement()
		{
			double newValue = Math.Min(Value + LargeChange, Maximum);
			if (Value != newValue)
			{
				Value = newValue;
				OnScroll(SimpleScrollbarEventType.LargeIncrement);
			}
		}

		private void ToMinimum()
		{
			// Jumps to an end, raising First or Last.
			if (Value != Minimum)
			{
				Value = Minimum;
				OnScroll(SimpleScrollbarEventType.First);
			}
		}

		private void ToMaximum()
		{
			if (Value != Maximum)
			{
				Value = Maximum;
				OnScroll(SimpleScrollbarEventType.Last);
			}
		}

		/// <summary>
		/// Orientation-named wrappers map onto the same four steps and two end jumps.
		/// </summary>
		private void LineUp()
		{
			SmallDecrement();
		}

		private void LineDown()
		{
			SmallIncrement();
		}

		private void PageUp()
		{
			LargeDecrement();
		}

		private void PageDown()
		{
			LargeIncrement();
		}

		private void ScrollToTop()
		{
			ToMinimum();
		}

		private void ScrollToBottom()
		{
			ToMaximum();
		}

		private void LineLeft()
		{
			SmallDecrement();
		}

		private void LineRight()
		{
			SmallIncrement();
		}

		private void PageLeft()
		{
			LargeDecrement();
		}

		private void PageRight()
		{
			LargeIncrement();
		}

		private void ScrollToLeftEnd()
		{
			ToMinimum();
		}

		private void ScrollToRightEnd()
		{
			ToMaximum();
		}

		protected virtual void OnScroll(SimpleScrollbarEventType scrollEventType)
		{
			// Reports the event type together with the value after the change.
			Scroll?.Invoke(this, new SimpleScrollbarEventArgs(scrollEventType, Value));
		}
	}

	/// <summary>
	/// Immutable carrier of the scroll kind and the value it produced.
	/// </summary>
	public class SimpleScrollbarEventArgs : EventArgs
	{
		private SimpleScrollbarEventType scrollEventType;
		private double newValue;

		public SimpleScrollbarEventType ScrollEventType => scrollEventType;
		public double NewValue => newValue;

		public SimpleScrollbarEventArgs(SimpleScrollbarEventType scrollEventType, double newValue)
		{
			this.scrollEventType = scrollEventType;
			this.newValue = newValue;
		}
	}
}
