using System;
using System.Collections.Generic;

namespace SimpleFramework.Controls;

/// <summary>
/// The first table in each list is the reference whose viewport offset and size drive the scroll
/// bar; the others are set to match it.
/// </summary>
public class LinkedScrollableTables
{
    private List<VirtualTable> horizontallyLinkedTables;
    private List<VirtualTable> verticallyLinkedTables;

    internal SimpleScrollBar VerticalScrollBar { get; private set; }
    internal SimpleScrollBar HorizontalScrollBar { get; private set; }

    /// <summary>
    /// The same thickness is used for both scroll bars.
    /// </summary>
    double ScrollBarWidth = 18; // 18 used so that double width becomes a rational number. Otherwise rendering issues.
    public LinkedScrollableTables(List<VirtualTable> horizontallyLinkedTables, List<VirtualTable> verticallyLinkedTables)
    {
        this.horizontallyLinkedTables = horizontallyLinkedTables;
        this.verticallyLinkedTables = verticallyLinkedTables;

        VerticalScrollBar = new SimpleScrollBar()
        {
            TrackThickness = ScrollBarWidth,
            IsHorizontal = false,
            LargeChange = 100,
            SmallChange = 10
        };
        VerticalScrollBar.Scroll += this.VerticalScrollBar_Scroll;

        HorizontalScrollBar = new SimpleScrollBar()
        {
            TrackThickness = ScrollBarWidth,
            IsHorizontal = true,
            LargeChange = 100,
            SmallChange = 10
        };
        HorizontalScrollBar.Scroll += this.HorizontalScrollBar_Scroll;
    }



    private void VerticalScrollBar_Scroll(object sender, SimpleScrollbarEventArgs e)
    {
        // EndScroll is skipped; the value has already been applied by the earlier scroll events.
        if (e.ScrollEventType == SimpleScrollbarEventType.EndScroll) return;

        if (verticallyLinkedTables == null || verticallyLinkedTables.Count == 0) return;

        double val = e.NewValue;
        foreach (var table in verticallyLinkedTables)
        {
            // The scroll bar's value is written as is, with no clamping here, so the bar's own
            // Maximum must be kept current by UpdateVertScrollBar.
            table.ViewportTop = val;
            table.AddRemoveTiles();
        }
    }

    /// <summary>
    /// Turns an absolute position into a relative move from the first table, so it gets the same
    /// clamping and tile refresh as ScrollVertical.
    /// </summary>
    public void ScrollVerticalTo(double y)
    {
        if (verticallyLinkedTables == null || verticallyLinkedTables.Count == 0) return;

        ScrollVertical(y - verticallyLinkedTables[0].ViewportTop);
    }
    /// <summary>
    /// /// Positive distance moves the table up, negative moves it down.
    /// </summary>
    public void ScrollVertical(double distance) // positive distance, eg 5, puts the table content up 5
    {
        // determine the distance to scroll: this value may be different than the value passed in (to keep the scrolling within the bounds of the viewed table)


        if (verticallyLinkedTables == null || verticallyLinkedTables.Count == 0) return;
        if (Cmp.EQ(distance, 0)) return;

        // Remember the starting offset so tiles are rebuilt only if clamping left a real change;
        // scrolling past an edge that is already reached does no tile work.
        var startTop = verticallyLinkedTables[0].ViewportTop;
        foreach (var table in verticallyLinkedTables)
        {
            // All tables get the same raw offset before clamping; UpdateVertScrollBar then pulls
            // them all back to one value in the range 0 to max.
            table.ViewportTop += distance; //  updateVerticalScrollBar may alter the ViewportTop
        }
        UpdateVertScrollBar(); // since ViewportTop will have changed, we need to call this

        // after ViewportTop have been determined, now we can render the tiles
        if (startTop != verticallyLinkedTables[0].ViewportTop)
            foreach (var table in verticallyLinkedTables)
            {
                table.AddRemoveTiles();
            }
    }



    public void UpdateVertScrollBar()
    {
        if (verticallyLinkedTables == null || verticallyLinkedTables.Count == 0) return;

        // find longest table
        double h = verticallyLinkedTables[0].TableHeight;
        for (int a = 1; a < verticallyLinkedTables.Count; ++a)
        {
            if (verticallyLinkedTables[a].TableHeight > h)
                h = verticallyLinkedTables[a].TableHeight;
        }

        // The range comes from the tallest table but the viewport height only from the first, so
        // the linked tables are expected to share one viewport height. Content shorter than the
        // viewport gives max 0.
        var max = h - verticallyLinkedTables[0].ViewportHeight;
        if (max < 0)
            max = 0;

        // check ViewportTop
        if (verticallyLinkedTables[0].ViewportTop > max)
        {// there is a gap at the bottom of the sheet, we need to shift all tables up
            foreach (var table in verticallyLinkedTables)
                table.ViewportTop = max;
        }
        else if (verticallyLinkedTables[0].ViewportTop < 0)
        {
            // set ViewportTop to the smallest value
            foreach (var table in verticallyLinkedTables)
                table.ViewportTop = 0;
        }


        // update the controls
        VerticalScrollBar.Value = verticallyLinkedTables[0].ViewportTop;
        VerticalScrollBar.ViewportSize = verticallyLinkedTables[0].ViewportHeight;

        // Maximum is set only on a change, so the bar is not updated with the same value again.
        if (VerticalScrollBar.Maximum != max)
            VerticalScrollBar.Maximum = max;

    }

    private void HorizontalScrollBar_Scroll(object sender, SimpleScrollbarEventArgs e)
    {
        if (e.ScrollEventType == SimpleScrollbarEventType.EndScroll) return;

        if (horizontallyLinkedTables == null || horizontallyLinkedTables.Count == 0) return;

        double val = e.NewValue;
        foreach (var table in horizontallyLinkedTables)
        {
            // Horizontal counterpart of the vertical handler: the bar value is applied as is to
            // every table in the horizontal group.
            table.ViewportLeft = val;
            table.AddRemoveTiles();
        }
    }

    /// <summary>
    /// /// Positive distance moves the table left, negative moves it right.
    /// </summary>
    public void ScrollHorizontal(double distance)
    {
        // determine the distance to scroll: this value may be different than the value passed in (to keep the scrolling within the bounds of the viewed table)

        if (horizontallyLinkedTables == null || horizontallyLinkedTables.Count == 0) return;
        if (Cmp.EQ(distance, 0))  return;

        // Remembers the start so tiles are redrawn only when the clamped position really changed.
        var startLeft = horizontallyLinkedTables[0].ViewportLeft;
        foreach (var table in horizontallyLinkedTables)
        {
            table.ViewportLeft += distance; //  UpdateHorizScrollBar may alter the ViewportLeft
        }
        UpdateHorizScrollBar(); // since ViewportLeft will have changed, we need to call this
        // after ViewportLeft have been determined, now we can render the tiles
        if (startLeft != horizontallyLinkedTables[0].ViewportLeft)
            foreach (var table in horizontallyLinkedTables)
            {
                table.AddRemoveTiles();
            }
    }

    /// <summary>
    /// Clamps every table's ViewportLeft to the range 0 to max, then updates the bar from the first
    /// table.
    /// </summary>
    internal void UpdateHorizScrollBar()
    {
        if (horizontallyLinkedTables == null || horizontallyLinkedTables.Count == 0) return;

        double w = horizontallyLinkedTables[0].TableWidth;
        for (int a = 1; a < horizontallyLinkedTables.Count; ++a)
        {
            if (horizontallyLinkedTables[a].TableWidth > w)
                w = horizontallyLinkedTables[a].TableWidth;
        }
        // Adds 20 of slack past the widest table, so the horizontal range always ends 20 beyond
        // the content; e.g. widths 800 and 950 with viewport 600 give max 370.
        w += 20;

        var max = w - horizontallyLinkedTables[0].ViewportWidth;
        if (max < 0)
            max = 0;

        // check ViewportLeft
        if (horizontallyLinkedTables[0].ViewportLeft > max)
        {
            // there is a gap at the right, shift the tables to the left
            foreach (var table in horizontallyLinkedTables)
                table.ViewportLeft = max;
        }
        else if (horizontallyLinkedTables[0].ViewportLeft < 0)
        {
            // set to the smallest value
            foreach (var table in horizontallyLinkedTables)
                table.ViewportLeft = 0;
        }

        HorizontalScrollBar.Value = horizontallyLinkedTables[0].ViewportLeft;
        HorizontalScrollBar.ViewportSize = horizontallyLinkedTables[0].ViewportWidth;
        if (HorizontalScrollBar.Maximum != max)
            HorizontalScrollBar.Maximum = max;
    }



    public void MouseWheel(int sign)
    {
        // Wheel scroll step is the smaller of a tenth of the scroll range and a tenth of the
        // viewport; e.g. range 300 and viewport 500 gives min(30, 50) = 30. A zero range gives a
        // zero step, which ScrollVertical ignores.
        if (verticallyLinkedTables == null || verticallyLinkedTables.Count == 0) return;

        var speed = Math.Min(VerticalScrollBar.Maximum / 10, verticallyLinkedTables[0].ViewportHeight * 0.1);
        // Move the tables. Positive sign, 1, means moving up, wanting a negative ViewportTop value. Confusing :)
        ScrollVertical(-sign * speed);
    }


}
