/*
 * Draws a row of tool bar items, tracks which item the mouse is over, clicks enabled items, opens
 * drop-down menus for menu buttons and lets a left-button drag on empty space move the window.
 * Mouse events drive the state. OnMouseMove updates the hovered item and advances a drag,
 * OnMouseDown either clicks the hovered item or arms a window drag, and OnMouseUp ends the drag.
 * MouseOverItem and menuOpenItem are shared by input handling and OnDraw, which highlights both.
 * While a menu is open, hovering a different menu button moves the menu to that button.
 */
using System;
using System.Collections.Generic;
using SimpleFramework.Input;
using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
	// Summary:
	//     Provides a base class for the tool bar control.
	internal class ToolBarBase : SimpleFrameworkElement
    {
		protected ToolBarItem mouseOverItem;
		/// <summary>
		/// True only between StartDrag and EndDrag, while the mouse is captured.
		/// </summary>
		private bool dragging;
		/// <summary>
		/// Drag anchor, in the same space as InputInterface.Current.GetMousePosition. It is set on
		/// mouse down and then shifted by DoDrag after each window move.
		/// </summary>
		private SPoint lastMouseWindowPos;

		// Summary:
		//     Represents the drag action that was performed on this control.
		protected enum DragAction
		{
			// Summary:
			//     Dragging the tool bar moves the window.
			MoveWindow,
			// Summary:
			//     No drag operation is occurring.
			None
		}

		/// <summary>
		/// Set to MoveWindow by a left press on empty space. The drag itself starts only once the
		/// mouse passes the platform drag threshold.
		/// </summary>
		protected DragAction dragAction = DragAction.None;

		// Summary:
		//     Gets or sets the tool bar item the mouse is currently over.
		protected ToolBarItem MouseOverItem
		{
			get {
				return this.mouseOverItem;
			}
			set {
				// Assigning the current value does nothing. The menu moves only when one is
				// already open on another item and the newly hovered item is a menu button;
				// hovering a plain button or empty space leaves the open menu alone.
				if ((this.mouseOverItem != value)) {
					this.mouseOverItem = value;
					if (((this.mouseOverItem != null) 
								&& ((this.menuOpenItem != null) && (this.mouseOverItem != this.menuOpenItem)))) {
						ToolBarMenuButton btn = (this.mouseOverItem as ToolBarMenuButton);
						if ((btn != null)) {
							this.ShowMenu(btn);
						}
					}
				}
			}
		}

		protected List<ToolBarItem> Items = new List<ToolBarItem>();

		internal virtual SBrush BackgroundBrush => Theme.Current.ToolbarBackground;

		internal virtual SPen HoverPen => Theme.Current.HyperlinkPen;

		internal virtual SBrush ForegroundBrush => Theme.Current.ForegroundBrush;

		internal virtual SBrush HoverBackgroundBrush => Theme.Current.TabHoverBrush;

		internal virtual SBrush HoverForegroundBrush => Theme.Current.TabHoverForegroundBrush;

		internal virtual SBrush DisabledForegroundBrush => Theme.Current.DisabledControlForegroundBrush;

		public double LeftPadding { get; set; } = 4;

		public double RightPadding { get; set; } = 4;

		/// <summary>
		/// Button whose menu is open. ShowMenu sets it, and MenuItem_Click or MenuClosed clears it.
		/// </summary>
		internal ToolBarItem menuOpenItem;

		internal ToolBarBase()
        {
		}

		protected override void OnMouseLeave(object sender, SimpleMouseEventArgs e)
		{
			if ((this.MouseOverItem != null))
			{
				this.MouseOverItem = null;
				this.Refresh();
			}
		}

		protected override void OnMouseMove(object sender, SimpleMouseEventArgs e)
		{
			SPoint position = e.GetPosition((SimpleFrameworkElement)sender);
			ToolBarItem hoveredItem = this.GetMouseOverItem(position);
			// The redraw happens only when the hovered item changes, so the hover highlight
			// follows the mouse.
			if (hoveredItem != this.MouseOverItem)
			{
				this.MouseOverItem = hoveredItem;
				this.Refresh();
			}

			// Taken from the input interface rather than from e, so it can be compared with
			// lastMouseWindowPos while the window itself is moving.
			SPoint mousePos = InputInterface.Current.GetMousePosition();
			if (this.dragging)
			{

				this.DoDrag(mousePos);
				e.Handled = true;
				return;
			}
			else if (e.LeftButton == SimpleMouseButtonState.Pressed && this.dragAction != DragAction.None)
			{
				// Crossing the minimum drag distance on either axis is enough to start the drag.
				if (Math.Abs(mousePos.X - this.lastMouseWindowPos.X) > WindowInterface.Current.MinimumHorizontalDragDistance || Math.Abs(mousePos.Y - this.lastMouseWindowPos.Y) > WindowInterface.Current.MinimumVerticalDragDistance)
				{
					this.StartDrag(mousePos);
					e.Handled = true;
					return;
				}
			}
		}

		private ToolBarItem GetMouseOverItem(SPoint pt)
		{
			{
				// The first visible item whose Bounds contain the point wins. Bounds are whatever
				// each item's last Draw set.
				for (int i = 0; i < this.Items.Count; i++) {
					ToolBarItem item = this.Items[i];
					if (item.IsVisible) {
						if (item.Bounds.Contains(pt)) {
							return item;
						}
					}
				}
			}
			return null;
		}

		protected override void OnMouseDown(object sender, SimpleMouseButtonEventArgs e)
		{
			if ((this.MouseOverItem != null) && this.MouseOverItem.IsEnabled)
			{
				// Clicking an item cancels any window drag armed earlier.
				this.dragAction = DragAction.None;
				this.MouseOverItem.OnClick(new SimpleRoutedEventArgs());
				e.Handled = true;
				return;
			}
			else
			{
				// The anchor is recorded for any button, but only a left press arms the window
				// drag.
				this.lastMouseWindowPos = InputInterface.Current.GetMousePosition();

				if (e.LeftButton == SimpleMouseButtonState.Pressed)
				{
					this.dragAction = DragAction.MoveWindow;
				}
			}
		}

		protected override void OnMouseUp(object sender, SimpleMouseButtonEventArgs e)
		{
			if (this.dragging)
			{
				this.EndDrag();
				e.Handled = true;
			}
		}

		void StartDrag(SPoint pt)
		{
			// Capturing keeps move and up events coming when the pointer leaves the tool bar.
			// Calling DoDrag at once applies the distance already moved past the threshold.
			this.CaptureMouse();
			this.dragging = true;
			this.DoDrag(pt);
		}

		void EndDrag()
		{
			this.dragging = false;
			this.dragAction = DragAction.None;
			this.ReleaseMouseCapture();
		}

		void DoDrag(SPoint pt)
		{
			// Does nothing if the left button is already released or the mouse has not moved since
			// the anchor.
			if (InputInterface.Current.MouseLeftButtonState != SimpleMouseButtonState.Pressed 
				|| (pt.X == this.lastMouseWindowPos.X && pt.Y == this.lastMouseWindowPos.Y))
			{
				return;
			}

			if (this.dragAction == DragAction.MoveWindow)
			{
				double hDelta = pt.X - this.lastMouseWindowPos.X;
				double vDelta = pt.Y - this.lastMouseWindowPos.Y;

				double oldWindowLeft = WindowInterface.Current.WindowLeft;
				double oldWindowTop = WindowInterface.Current.WindowTop;

				WindowInterface.Current.WindowLeft = oldWindowLeft + hDelta;
				WindowInterface.Current.WindowTop = oldWindowTop + vDelta;

				// Get new mouse position now that the window has moved
				double hActualDelta = WindowInterface.Current.WindowLeft - oldWindowLeft;
				double vActualDelta = WindowInterface.Current.WindowTop - oldWindowTop;   
				
				this.lastMouseWindowPos = new SPoint(pt.X - hActualDelta, pt.Y - vActualDelta); 
			}
		}
		
		protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
		{
			// Every draw discards the old visuals and builds a single new one.
			this.ClearDrawingVisuals();
			SDrawingVisualWrapper visual = new SDrawingVisualWrapper();
			IDrawingContext dc = visual.RenderOpen();

			double paddingLeft = 0;
			double paddingTop = 0;
			double paddingBottom = 0;
			double paddingRight = 0;

			// Draw the background -- we use the bounds of this control as we don't know yet how much space we have to draw.
			DrawingFunctions.DrawRectangle(dc, this.BackgroundBrush, null,
				new SRect(paddingLeft, paddingTop, this.Container.Width, this.Container.Height));

			// For a left-aligned button, leftPosition grows by exactly what remainingWidth loses,
			// so leftPosition + remainingWidth stays the right edge of the free space that
			// right-aligned buttons measure from.
			double remainingWidth = this.Container.Width - (this.LeftPadding + this.RightPadding);
			double remainingHeight = this.Container.Height - (paddingTop + paddingBottom);
			
			double leftPosition = paddingLeft + this.LeftPadding;
			double topPosition = paddingTop + paddingRight;

			for (int i = 0; i < this.Items.Count; i++)
			{
				if ((remainingWidth <= 0) || (remainingHeight <= 0))
				{
					break;
				}

				ToolBarItem btn = this.Items[i];
				if(!btn.IsVisible){
					continue;
				}

				// A menu button stays highlighted while its menu is open, even after the mouse
				// leaves it.
				bool isMouseOver = btn == this.MouseOverItem || btn == this.menuOpenItem;

				bool success = btn.Draw(dc, new SSize(remainingWidth, remainingHeight), new SPoint(leftPosition, topPosition),
											isMouseOver);

				// An item reports false when it does not fit, and none of the later items are
				// drawn.
				if (!success)
				{
					break;
				}

				remainingWidth -= (btn.Bounds.Width + btn.LeftMargin + btn.RightMargin);

				// Right-aligned items only shrink remainingWidth, so each one lands to the left of
				// the previous one.
				if (btn.HorizontalAlignment == ColumnHorizontalAlignment.Left)
				{
					leftPosition = btn.Bounds.Right + btn.RightMargin;
				}
			}

			dc.Close();

			this.AddDrawingVisual(visual, 0);
		}

		protected void MenuItem_Click(object sender, SimpleRoutedEventArgs e)
		{
			ToolBarMenuButton button = (ToolBarMenuButton)sender;
			// Clicking the button whose menu is open closes that menu. This relies on MenuClosed
			// keeping menuOpenItem when the press was on that same button.
			if (this.menuOpenItem == button)
			{
				SimpleContextMenu.Close();
				this.menuOpenItem = null;
			}
			else
			{
				this.ShowMenu(button);
			}

			e.Handled = true;
		}

		internal void ShowMenu(ToolBarMenuButton button)
		{
			if (!button.IsEnabled)
			{
				return;
			}

			SimpleContextMenu menu = new SimpleContextMenu(MenuType.FileMenu, this);
			// Only visible menu items are added.
			foreach (SimpleMenuItem item in button.items)
			{
				if (item.IsVisible)
				{
					menu.Items.Add(item);
				}
			}
			menu.Closed += new EventHandler(this.MenuClosed);
			this.menuOpenItem = button;
			// The menu opens at the button's bottom-left corner, converted to canvas coordinates.
			menu.Open(this.ConvertOffsetToCanvasPosition(button.Bounds.BottomLeft));
		}

		void MenuClosed(object sender, EventArgs e)
		{
			// A press on the open menu's own button closes the menu before the button's Click
			// runs; the button stays marked so that Click takes the press as the closing click.
			if (this.MouseOverItem != this.menuOpenItem)
				this.menuOpenItem = null;
			// The redraw removes the highlight from the button whose menu closed.
			this.Refresh();
		}
	}
}
