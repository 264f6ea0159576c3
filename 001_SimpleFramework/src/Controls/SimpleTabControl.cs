/*
 * Tab control that lays out tab headers in wrapping rows, draws them above a bordered content
 * area, and attaches only the selected tab's panel as its child. The tabs list holds header order,
 * while the SelectedItem setter swaps which item is the child and raises that item's Selected
 * event. DrawTabControl recomputes every header rectangle and row and the top edge of the content
 * area, and GetTabAtPos hit-tests against those values, so mouse handling matches what was last
 * drawn. Hover uses a separate overlay visual that is rebuilt for each newly hovered tab and
 * hidden by setting its opacity to zero.
 */
using System;
using System.Collections.Generic;
using SimpleFramework.Media;
using SimpleFramework.Input;

namespace SimpleFramework.Controls
{
    internal class SimpleTabControl : SimpleFrameworkElement
    {
        /// <summary>
        /// Index order is the left-to-right, top-to-bottom drawing order, and RemoveTab uses it to
        /// pick the neighbour to select.
        /// </summary>
        List<SimpleTabItem> tabs = new List<SimpleTabItem>();

        /// <summary>
        /// Layout sizes in drawing units: a tab is its label width plus textXpadding on each side,
        /// and rows are tabHeight tall with tabYSpacing between them.
        /// </summary>
        double BorderThickness = 2;
        double tabHeight = 20;
        double maxTextLength = 200;
        double textXpadding = 8;
        double tabXSpacing = 2;
        double tabYSpacing = 4;
        /// <summary>
        /// Added to both the width and the height of the selected tab, which is also drawn this
        /// much higher so it stands out from the row.
        /// </summary>
        double selectedTabExtraHeight = 2;
        bool RoundedTabs = true;
        SCornerRadius RoundedTabsCornerRadius = new SCornerRadius(2);

        SimpleTabItem child;    // tracks currently selected tab

        internal SimpleTabItem SelectedItem
        {
            get { return child; }
            set
            {
                // Assigning the item that is already selected does nothing, so there is no child
                // swap and no Selected event.
                if (child != value)
                {
                    SimpleTabItem oldItem = child;
                    if (child != null)
                    {
                        // Only the selected tab's panel is a child at any time, so the old one is
                        // detached before the new one is attached.
                        RemoveChild(child);
                    }
                    child = value;
                    if (child != null)
                    {
                        AddChild(child);
                    }
                    // Fire on-tab-selected callback
                    if (child != null)
                    {
                        // Raised only on the newly selected item, with the previous item, possibly
                        // null, as OldItem; setting null raises nothing.
                        child.OnSelected(new SimpleSelectionChangedEventArgs() { OldItem = oldItem, NewItem = child });
                    }
                }
            }
        }

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize,
            SPoint newOrigin, SSize newContainerSize)
        {
            DrawTabControl();
        }


        /// <summary>
        /// Appends a tab if it is not already listed. When nothing is selected, the item becomes
        /// selected first, which attaches it and raises its Selected event but not
        /// SelectionChanged.
        /// </summary>
        internal void AddTab(SimpleTabItem item)
        {
            // Currently assumes tab item to be added at the end (right in the row)
            if (SelectedItem == null) { SelectedItem = item; }

            if (!tabs.Contains(item))
            {
                tabs.Add(item);
            }
            else
            {
                System.Console.WriteLine("Warning: Tabs already contains TabItem.");
            }
        }

        /// <summary>
        /// Removes a tab and, if it was selected, selects its left neighbour. Example: with
        /// [A,B,C,D] and C selected, removing C (index 2) selects B (index 1); removing the first
        /// tab selects the new first tab; removing the only tab clears the selection.
        /// </summary>
        internal void RemoveTab(SimpleTabItem item)
        {
            int index = tabs.IndexOf(item);

            if (index >= 0)
            {
                tabs.RemoveAt(index);
            }
            else
            {
                System.Console.WriteLine("Warning: Tab to be removed is not in Tabs list.");
            }


            // Determine previous tab and set it to be selected if the removed tab was the selected one
            int prevIndex = Math.Max(index - 1, 0);   // try to select the tab on the left of the one being removed, else the new first tab

            // The neighbour is picked after RemoveAt, so prevIndex refers to the shortened list;
            // if the list is now empty the bounds check fails and the selection becomes null,
            // which detaches the child.
            if (SelectedItem == item)
            {
                if (prevIndex >= 0 && prevIndex < tabs.Count)
                {
                    SelectedItem = tabs[prevIndex];
                }
                else
                {
                    SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Leaving the control hides any hover overlay.
        /// </summary>
        protected override void OnMouseLeave(object? sender, SimpleMouseEventArgs e)
        {
            DeHighlightTab();
        }

        protected override void OnMouseDown(object? sender, SimpleMouseButtonEventArgs e)
        {
            // The cast assumes the sender is a framework element; the position is taken relative
            // to it.
            SPoint ptFromSender = e.GetPosition((SimpleFrameworkElement)sender);
            SimpleTabItem? mouseOverTab = GetTabAtPos(ptFromSender);

            if (mouseOverTab != null)
            {
                // Clicking the tab that is already selected does nothing. Otherwise the setter
                // swaps the child and raises Selected, the control redraws so the new tab gets the
                // raised look, and only then is SelectionChanged raised, so handlers see the
                // updated layout.
                if (SelectedItem != mouseOverTab)
                {
                    var oldItem = SelectedItem;
                    SelectedItem = mouseOverTab;

                    DrawTabControl();

                    OnSelectionChanged(new SimpleSelectionChangedEventArgs() { OldItem = oldItem, NewItem = SelectedItem });
                }
            }
        }

        /// <summary>
        /// In this class it is raised only from OnMouseDown; selection changes made through AddTab,
        /// RemoveTab or the SelectedItem setter do not raise it.
        /// </summary>
        internal event EventHandler<SimpleSelectionChangedEventArgs>? SelectionChanged;
        protected virtual void OnSelectionChanged(SimpleSelectionChangedEventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }


        /// <summary>
        /// Each move either shows the overlay on the tab under the pointer or hides it;
        /// HighlightTab skips the rebuild when the hovered tab has not changed.
        /// </summary>
        protected override void OnMouseMove(object? sender, SimpleMouseEventArgs e)
        {
            SPoint ptFromSender = e.GetPosition((SimpleFrameworkElement)sender);
            SimpleTabItem? mouseOverTab = GetTabAtPos(ptFromSender);

            if (mouseOverTab != null)
            {
                HighlightTab(mouseOverTab);
            }
            else
            {
                DeHighlightTab();
            }
        }

        /// <summary>
        /// Y position where the header area ends and the content border begins; DrawTabControl
        /// writes it, and it stays 0 until the first draw.
        /// </summary>
        double tabContentYpos;

        /// <summary>
        /// Returns the first tab whose last drawn header rectangle contains the point, or null;
        /// points below the header area are rejected before the loop.
        /// </summary>
        SimpleTabItem? GetTabAtPos(SPoint pt)
        {
            if (pt.Y <= tabContentYpos)
            {
                for (int i = 0; i < tabs.Count; i++)
                {
                    SimpleTabItem tab = tabs[i];

                    if (tab.HeaderRect.Contains(pt))
                    {
                        return tab;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Renders the background, every header and the four content borders into one visual, then
        /// has the selected panel redraw itself in the remaining area.
        /// </summary>
        internal void DrawTabControl()
        {
            var currentSize = Container.Size;     // assumes Size and origin are set correctly

            ClearDrawingVisuals();

            SDrawingVisualWrapper visualWrapper = new SDrawingVisualWrapper();
            var drawingContext = visualWrapper.RenderOpen();

            double xPos = 0;
            double yPos = 0;

            // Background
            DrawingFunctions.DrawRectangle(drawingContext, Theme.Current.TabControlBackgroundBrush,
                null,
                new SRect(xPos, yPos, currentSize.Width, currentSize.Height));

            // Tabs and border
            int currentRow = 0;
            double rowStartX = xPos;
            // The first row starts tabYSpacing below the top.
            double yPosRow = yPos + tabYSpacing;
            for (int i = 0; i < tabs.Count; i++)
            {
                SimpleTabItem tab = tabs[i];
                var labelText = CreateLabelText(tab);

                // Example: a label 40 wide gives 40 + 8 + 8 = 56; if the tab is selected it
                // becomes 58 wide and 22 tall, drawn 2 units higher.
                double resultXSize = labelText.Width + textXpadding + textXpadding;
                double resultYSize = tabHeight;

                var tabBackgroundBrush = Theme.Current.TabBackgroundBrush;
                var tabBorderPen = Theme.Current.TabBorderPen;
                double resultYOffset = 0;

                bool isSelected = (tab == SelectedItem);
                // Calculate height of selected tab
                if (isSelected)
                {
                    resultXSize += selectedTabExtraHeight;
                    resultYSize += selectedTabExtraHeight;

                    tabBackgroundBrush = Theme.Current.TabSelectedBackgroundBrush;
                    tabBorderPen = Theme.Current.TabSelectedBorderPen;

                    resultYOffset = -selectedTabExtraHeight;    // draw above the bottom border
                }

                // Handle wrapping of rows
                if (rowStartX > 0 && // check if this tab would be the first tab in a row, no matter how wide
                    rowStartX + resultXSize > currentSize.Width)     // check if the next tab fits in current row
                {
                    // A row wraps when the tab would cross the right edge, but never for the first
                    // tab of a row, so a tab wider than the control still gets a row of its own.
                    // Example: with width 100 and two tabs 56 wide, the first sits at x 0 and
                    // moves rowStartX to 58; the second needs 58 + 56 = 114 > 100, so it starts a
                    // new row at y 4 + 20 + 4 = 28.
                    rowStartX = xPos;
                    yPosRow = yPosRow + tabHeight + tabYSpacing;
                    currentRow++;
                }

                // Draw Tab Background and Border
                SRect tabRect = new SRect(rowStartX, yPosRow + resultYOffset, resultXSize, resultYSize);

                // Update tab
                tab.HeaderRect = tabRect;
                // GetTabAtPos and the hover overlay read the rectangle stored here.
                tab.HeaderRow = currentRow;

                DrawTab(drawingContext, tab, tabBackgroundBrush, tabBorderPen, labelText, Theme.Current.TabForegroundBrush, isSelected);

                // The step uses the selected tab's wider size when it is selected, plus
                // tabXSpacing.
                rowStartX += resultXSize + tabXSpacing;
            }

            // Draw origin of content
            tabContentYpos = yPosRow + tabHeight;

            // Draw borders around content
            var contentBorderBrush = Theme.Current.TabControlBackgroundBrush;
            // The content area begins at the bottom of the last row (in the example above, 28 + 20
            // = 48). Its height is clamped at 0 when the headers fill the control.
            double xSize = currentSize.Width;
            double ySize = Math.Max(0, currentSize.Height - tabContentYpos);

            // left border
            DrawingFunctions.DrawRectangle(drawingContext, contentBorderBrush, null,
                new SRect(xPos, tabContentYpos, BorderThickness, ySize));
            // top border
            DrawingFunctions.DrawRectangle(drawingContext, contentBorderBrush, null,
                new SRect(xPos, tabContentYpos, xSize, BorderThickness));
            // right border
            DrawingFunctions.DrawRectangle(drawingContext, contentBorderBrush, null,
                new SRect(xPos + xSize - BorderThickness, tabContentYpos, BorderThickness, ySize));
            // bottom border
            DrawingFunctions.DrawRectangle(drawingContext, contentBorderBrush, null,
                new SRect(xPos, tabContentYpos + ySize - BorderThickness, xSize, BorderThickness));

            // The context is closed before the visual is added; the selected panel is drawn
            // afterwards through its own Redraw.
            drawingContext.Close();
            AddDrawingVisual(visualWrapper, 0);

            // Draw Selected Tab content
            if (SelectedItem != null)
            {
                // The panel gets the area inside the borders and below the headers, clamped at 0.
                // For a 100 by 100 control with content starting at 48, it gets 96 by 48 at local
                // offset (2, 50).
                SSize selectedSize = new SSize(Math.Max(0, currentSize.Width - 2 * BorderThickness),
                    Math.Max(0, currentSize.Height - 2 * BorderThickness - tabContentYpos));
                // The header drawing uses local coordinates from 0,0, but the panel position also
                // adds Container.Location.
                SPoint selectedPoint = new SPoint(Container.Location.X + xPos + BorderThickness,
                    Container.Location.Y + tabContentYpos + BorderThickness);

                SelectedItem.Redraw(selectedPoint, selectedSize);
            }
        }

        /// <summary>
        /// Draws one header into the given context; both the main visual and the hover overlay use
        /// it.
        /// </summary>
        private void DrawTab(IDrawingContext drawingContext, SimpleTabItem tab,
            SBrush background, SPen? outlinePen, SimpleFormattedText labelText, SBrush foreground, bool isSelected)
        {
            SRect tabRect = tab.HeaderRect;
            double textHeight = labelText.Height;

            // Draw background and outline
            if (!RoundedTabs)
            {
                // A selected tab is filled here without an outline; its outline is added below.
                DrawingFunctions.DrawRectangle(drawingContext, background, isSelected ? null : outlinePen, tabRect);
            }
            else
            {
                DrawingFunctions.DrawTopRoundedRectangle(drawingContext, background, isSelected ? null : outlinePen,
                    tabRect, RoundedTabsCornerRadius, showBottomLine: true);
            }


            // The selected tab's outline leaves out the bottom edge, so the tab opens into the
            // content area.
            if (isSelected)
            {
                if (!RoundedTabs)
                {
                    // Top border
                    DrawingFunctions.DrawLine(drawingContext, outlinePen, tabRect.TopLeft, tabRect.TopRight);
                    // Right border
                    DrawingFunctions.DrawLine(drawingContext, outlinePen, tabRect.TopRight, tabRect.BottomRight);
                    // Left border
                    DrawingFunctions.DrawLine(drawingContext, outlinePen, tabRect.TopLeft, tabRect.BottomLeft);
                }
                else
                {
                    // Selected just draws the outline
                    DrawingFunctions.DrawTopRoundedRectangle(drawingContext, null, outlinePen,
                        tabRect, RoundedTabsCornerRadius, showBottomLine: false);
                }
            }

            // Draw Label (header) Text
            // Calculate origin such that the text is vertically centered
            double verticalCenter = Math.Max(0, (tabRect.Height - textHeight) / 2);
            // Example: a tab height of 20 with a text height of 14 gives an offset of 3; taller
            // text is clamped to 0 and starts at the top of the tab.
            DrawingFunctions.DrawText(drawingContext, labelText, foreground, new SPoint(tabRect.X + textXpadding, tabRect.Y + verticalCenter));
        }

        /// <summary>
        /// Header text is size 11 on a single line, limited to maxTextLength with a character
        /// ellipsis. Every tab width in DrawTabControl is derived from this format.
        /// </summary>
        private SimpleFormattedText CreateLabelText(SimpleTabItem tab)
        {
            return new SimpleFormattedText(tab.Header, currentCulture: Theme.Current.Culture,
                    typeface: Theme.Current.DefaultGlyphTypeface, textSize: 11, maxTextLength, SimpleTextTrimming.CharacterEllipsis,
                    maxLineCount: 1, allowMultipleLines: false);
        }

        /// <summary>
        /// Tab the overlay currently shows; null when the overlay is hidden.
        /// </summary>
        SimpleTabItem? lastMouseOverTab;
        internal void HighlightTab(SimpleTabItem tab)
        {
            // The selected tab never gets a hover overlay, so moving onto it hides the overlay of
            // the tab left behind; hovering the same tab again does not rebuild it.
            if (tab == SelectedItem) { DeHighlightTab(); return; }

            if (tab == lastMouseOverTab) { return; }

            CreateTabHighlightOverlay(tab);

            // The rebuilt overlay inherits the old opacity, so it is made visible explicitly here.
            tabHighlightOverlay!.Opacity = 1;
            lastMouseOverTab = tab;
        }

        internal void DeHighlightTab()
        {
            // Does nothing when no tab is marked as hovered. The overlay visual is kept and only
            // made transparent; the next CreateTabHighlightOverlay replaces it.
            if (lastMouseOverTab == null) { return; }

            if (tabHighlightOverlay != null && tabHighlightOverlay.Opacity > 0)
            {
                tabHighlightOverlay.Opacity = 0;
            }
            lastMouseOverTab = null;
        }

        /// <summary>
        /// At most one overlay exists at a time; each highlight replaces it.
        /// </summary>
        SDrawingVisualWrapper? tabHighlightOverlay = null;
        internal void CreateTabHighlightOverlay(SimpleTabItem tab)
        {
            // The previous overlay is removed from layer 0 and its opacity carried over, so a
            // hidden overlay stays hidden until HighlightTab sets it to 1.
            double tempOpacity = 0;
            if (tabHighlightOverlay != null)
            {
                tempOpacity = tabHighlightOverlay.Opacity;
                RemoveDrawingVisual(tabHighlightOverlay, 0);
            }

            tabHighlightOverlay = new SDrawingVisualWrapper();
            var drawingContext = tabHighlightOverlay.RenderOpen();
            var labelText = CreateLabelText(tab);

            // Uses the hover brushes with the normal tab border pen. HighlightTab never passes the
            // selected tab, so isSelected is false on that path.
            DrawTab(drawingContext, tab,
                Theme.Current.TabHoverBrush, Theme.Current.TabBorderPen, labelText,
                Theme.Current.TabHoverForegroundBrush, (SelectedItem == tab));

            tabHighlightOverlay.Opacity = tempOpacity;

            drawingContext.Close();
            AddDrawingVisual(tabHighlightOverlay, 0);
        }
    }
}
