/*
 * Hosts one scrollable child and two scroll bars: it decides which bars show, derives their ranges
 * from the child's content against the viewport left over, and places them along the viewport's
 * right and bottom edges. Bar Scroll events and the public scroll methods both end in
 * ScrollVerticalTo or ScrollHorizontalTo. Those clamp the offset, move the child's viewport,
 * resync the bars and raise the child's scroll event. OnDraw redraws the child first because bar
 * layout reads its viewport metrics.
 */
#nullable disable
using System;

namespace SimpleFramework.Controls
{
	internal class SimpleScrollViewer : SimpleFrameworkElement
	{
		internal double ScrollBarThickness = 18;
		internal ScrollBarVisibility VerticalScrollBarVisibility;
		internal ScrollBarVisibility HorizontalScrollBarVisibility;
		private ScrollableFrameworkElement child;
		/// <summary>
		/// Replacing the child removes the old one from the element tree before adding the new one;
		/// null just clears it.
		/// </summary>
		internal ScrollableFrameworkElement Child
		{
			get => child;
			set
			{
				if (child != value)
				{
					if (child != null)
					{
						RemoveChild(Child);
					}
					child = value;
					if (child != null)
					{
						AddChild(child);
					}
				}
			}
		}
		internal SimpleScrollBar VerticalScrollBar { get; private set; }
		internal SimpleScrollBar HorizontalScrollBar { get; private set; }

		/// <summary>
		/// Bar thickness is copied from ScrollBarThickness here, so changing that field later does
		/// not resize these bars.
		/// </summary>
		internal SimpleScrollViewer()
		{
			VerticalScrollBar = new SimpleScrollBar
			{
				TrackThickness = ScrollBarThickness,
				IsHorizontal = false,
				LargeChange = 100,
				SmallChange = 10
			};
			VerticalScrollBar.Scroll += VerticalScrollBar_Scroll;

			HorizontalScrollBar = new SimpleScrollBar
			{
				TrackThickness = ScrollBarThickness,
				IsHorizontal = true,
				LargeChange = 100,
				SmallChange = 10
			};
			HorizontalScrollBar.Scroll += HorizontalScrollBar_Scroll;
		}

		protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
		{
			Child.Redraw(newOrigin, newContainerSize);
			UpdateScrollBars(false, false);
		}

		internal void UpdateScrollBars()
		{
			UpdateScrollBars(HorizontalScrollBar.IsVisible, VerticalScrollBar.IsVisible);
		}

		internal void UpdateScrollBars(bool horizontalOriginallyVisible, bool verticalOriginallyVisible)
		{
			double viewportHeight = Child.ViewportHeight;
			double viewportWidth = Child.ViewportWidth;
			// Visible forces a bar on; any other value lets content size decide. Vertical is
			// tested first, against a height already cut by a forced horizontal bar.
			if (VerticalScrollBarVisibility == ScrollBarVisibility.Visible)
			{
				VerticalScrollBar.IsVisible = true;
			}
			else
			{
				double horizontalThickness = HorizontalScrollBarVisibility == ScrollBarVisibility.Visible ? HorizontalScrollBar.TrackThickness : 0;
				double hypotheticalViewportHeightBecauseOfPossibleHorizontal = viewportHeight - horizontalThickness;
				VerticalScrollBar.IsVisible = Cmp.GT(Child.ContentHeight, hypotheticalViewportHeightBecauseOfPossibleHorizontal);
			}
			if (HorizontalScrollBarVisibility == ScrollBarVisibility.Visible)
			{
				HorizontalScrollBar.IsVisible = true;
			}
			else
			{
				double verticalThickness = VerticalScrollBar.IsVisible ? VerticalScrollBar.TrackThickness : 0;
				double hypotheticalViewportWidthBecauseOfPossibleVertical = viewportWidth - verticalThickness;
				// If horizontal turns on, vertical is tested again against the shorter height:
				// viewport 200 by 100 with content 210 by 90 hides vertical at first, shows
				// horizontal, then shows vertical since 90 > 82.
				if (Cmp.GT(Child.ContentWidth, hypotheticalViewportWidthBecauseOfPossibleVertical))
				{
					HorizontalScrollBar.IsVisible = true;
					if (VerticalScrollBar.IsVisible == false)
					{
						if (Child.ContentHeight > viewportHeight - HorizontalScrollBar.TrackThickness)
						{
							VerticalScrollBar.IsVisible = true;
						}
					}
				}
				else
				{
					HorizontalScrollBar.IsVisible = false;
				}
			}
			// Ranges use the viewport that is left after visible bars take their thickness.
			if (HorizontalScrollBar.IsVisible)
			{
				viewportHeight -= HorizontalScrollBar.TrackThickness;
			}
			if (VerticalScrollBar.IsVisible)
			{
				viewportWidth -= VerticalScrollBar.TrackThickness;
			}

			RangeCheckVerticalScrollBar(Child.ContentHeight, viewportHeight);
			RangeCheckHorizontalScrollBar(Child.ContentWidth, viewportWidth);

			//Need to position scrollbars here
			if (VerticalScrollBar.IsVisible)
			{
				if (VerticalScrollBar.Parent == null)
				{
					AddChild(VerticalScrollBar);
				}
				// In a viewport narrower than the bar, the bar shrinks into the space left: a
				// width of -6 after reduction gives a 12-wide bar at offset 0, while a width of
				// 182 gives an 18-wide bar at offset 182.
				double barWidth = Math.Max(0, viewportWidth < 0 ? VerticalScrollBar.TrackThickness + viewportWidth : VerticalScrollBar.TrackThickness);
				double panelWidthReduction = viewportWidth + VerticalScrollBar.TrackThickness - barWidth;
				// Bar origin is absolute: container location plus the child's viewport position
				// plus that offset.
				VerticalScrollBar.Redraw(new SPoint(Container.Location.X + Child.ViewportPosition.X + panelWidthReduction, Container.Location.Y + Child.ViewportPosition.Y), new SSize(barWidth, Math.Max(0, viewportHeight)));
			}
			else
			{
				if (VerticalScrollBar.Parent != null)
				{
					RemoveChild(VerticalScrollBar);
				}
			}
			if (HorizontalScrollBar.IsVisible)
			{
				if (HorizontalScrollBar.Parent == null)
				{
					AddChild(HorizontalScrollBar);
				}
				double barHeight = Math.Max(0, viewportHeight < 0 ? HorizontalScrollBar.TrackThickness + viewportHeight : HorizontalScrollBar.TrackThickness);
				double panelHeightReduction = viewportHeight + HorizontalScrollBar.TrackThickness - barHeight;
				HorizontalScrollBar.Redraw(new SPoint(Container.Location.X + Child.ViewportPosition.X, Container.Location.Y + Child.ViewportPosition.Y + panelHeightReduction), new SSize(Math.Max(0, viewportWidth), barHeight));
			}
			else
			{
				if (HorizontalScrollBar.Parent != null)
				{
					RemoveChild(HorizontalScrollBar);
				}
			}
		}

		public void ScrollVertical(double distance)
		{
			// A zero distance is ignored before any clamping or event.
			if (distance == 0)
			{
				return;
			}
			ScrollVerticalTo(Child.ViewportTop + distance);
		}

		public void ScrollVerticalTo(double y)
		{
			// Targets are clamped to the bar's range, which RangeCheckVerticalScrollBar keeps at
			// content height minus viewport height.
			if (y < VerticalScrollBar.Minimum)
			{
				y = VerticalScrollBar.Minimum;
			}
			else if (y > VerticalScrollBar.Maximum)
			{
				y = VerticalScrollBar.Maximum;
			}

			if (Cmp.EQ(y, Child.ViewportTop))
			{
				return;
			}

			double oldTop = Child.ViewportTop;
			Child.ViewportTop = y;
			// Resyncs the bar's Value; that setter raises no Scroll, so this doesn't loop back.
			UpdateScrollBars();
			// The reported distance is old minus new, so scrolling down 30 reports -30.
			Child.RaiseScrollEvent(Child, new ScrollableElementEventArgs(ScrollableElementEventType.Vertical, oldTop - Child.ViewportTop));
		}

		private void VerticalScrollBar_Scroll(object sender, SimpleScrollbarEventArgs e)
		{
			// ThumbRelease is ignored; every other kind moves the viewport to the bar's new value.
			if (e.ScrollEventType == SimpleScrollbarEventType.ThumbRelease)
			{
				return;
			}
			ScrollVerticalTo(e.NewValue);
		}

		public void ScrollHorizontal(double distance)
		{
			if (distance == 0)
			{
				return;
			}
			ScrollHorizontalTo(Child.ViewportLeft + distance);
		}

		public void ScrollHorizontalTo(double x)
		{
			if (x < HorizontalScrollBar.Minimum)
			{
				x = HorizontalScrollBar.Minimum;
			}
			else if (x > HorizontalScrollBar.Maximum)
			{
				x = HorizontalScrollBar.Maximum;
			}

			if (Cmp.EQ(x, Child.ViewportLeft))
			{
				return;
			}

			double oldLeft = Child.ViewportLeft;
			Child.ViewportLeft = x;
			UpdateScrollBars();
			Child.RaiseScrollEvent(Child, new ScrollableElementEventArgs(ScrollableElementEventType.Horizontal, oldLeft - Child.ViewportLeft));
		}

		private void HorizontalScrollBar_Scroll(object sender, SimpleScrollbarEventArgs e)
		{
			if (e.ScrollEventType == SimpleScrollbarEventType.ThumbRelease)
			{
				return;
			}
			ScrollHorizontalTo(e.NewValue);
		}

		internal void RangeCheckVerticalScrollBar(double contentHeight, double viewportHeight)
		{
			// The largest offset puts the content's end at the viewport's end: content 500 in a
			// viewport of 182 gives 318, so a top of 400 is pulled back to 318; content smaller
			// than the viewport gives 0.
			double max = Math.Max(0, contentHeight - viewportHeight);
			if (Child.ViewportTop > max)
			{
				Child.ViewportTop = max;
			}
			else if (Child.ViewportTop < 0)
			{
				Child.ViewportTop = 0;
			}

			// Value is set before Maximum, and each setter refreshes the thumb when its value
			// changes. ViewportSize only feeds the thumb length, which the bar computes in its
			// OnDraw.
			VerticalScrollBar.Value = Child.ViewportTop;
			VerticalScrollBar.ViewportSize = viewportHeight;
			if (VerticalScrollBar.Maximum != max)
			{
				VerticalScrollBar.Maximum = max;
			}
		}

		internal void RangeCheckHorizontalScrollBar(double contentWidth, double viewportWidth)
		{
			// Same clamping along x, using the width left after a vertical bar.
			double max = Math.Max(0, contentWidth - viewportWidth);
			if (Child.ViewportLeft > max)
			{
				Child.ViewportLeft = max;
			}
			else if (Child.ViewportLeft < 0)
			{
				Child.ViewportLeft = 0;
			}

			HorizontalScrollBar.Value = Child.ViewportLeft;
			HorizontalScrollBar.ViewportSize = viewportWidth;
			if (HorizontalScrollBar.Maximum != max)
			{
				HorizontalScrollBar.Maximum = max;
			}
		}
	}
}
