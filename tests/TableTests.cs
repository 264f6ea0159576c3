/*
 * Tests drive the table stack through the stub platform. Each test shows a ScrollableTable built
 * from a data source and sends pointer, wheel and key input. It then checks column widths,
 * viewport offsets, cursors, raised events, clipboard copies and the painted draw calls. Source
 * builds a text table, and Show starts the window and adds the table on the UI thread. Drag
 * performs press, move and release, and Copy sends Ctrl+C and returns the clipboard with line
 * breaks turned into "\n". GrowingRows and GrowingSource give a body whose row heights can change,
 * so tests see rows and columns grow to fit their content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PlatformStub;
using SimpleFramework;
using SimpleFramework.Controls;
using SimpleFramework.Input;
using SimpleFramework.Media;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The table stack (ScrollableTable, ReadOnlyTable, header and body canvases, row sets and data
    /// sources) driven through the platform stand-in: window 300 (or 301) x 200, header row 20,
    /// body rows 18, Arial 11 at 5.5 units a character.
    /// </summary>
    [Collection("UI")]
    public class TableTests
    {
        static StubInputInterface Input => StubPlatform.Input;

        /// <summary>
        /// A text table whose cell (r, c) reads "r{r}c{c}", each column 50 wide.
        /// </summary>
        static TextTableDataSource Source(int rows, params string[] titles)
        {
            // Each column gets its index c as the third argument, and every column starts 50 wide.
            var ds = new TextTableDataSource(titles.Select((t, c) => new TableColumn(t, 50, c)).ToArray());
            for (int r = 0; r < rows; r++)
                ds.bodyRowSet.AddRow(titles.Select((t, c) => new ContentAndStyle("r" + r + "c" + c)).ToArray());
            return ds;
        }

        /// <summary>
        /// The source is passed as a function so that the data source is built inside Invoke on the
        /// UI thread. setup runs before the table is added, so handlers such as
        /// TableBodySizeChanged are attached in time for the first layout.
        /// </summary>
        static ScrollableTable Show(Func<TableDataSource> source, Action<ScrollableTable> setup = null, double width = 300)
        {
            var main = StubPlatform.Start(width, 200, "Tables");
            return StubPlatform.Invoke(() =>
            {
                var table = new ScrollableTable(source());
                setup?.Invoke(table);
                main.AddChild(table);
                StubPlatform.Graphics.SetSize(width, 200);
                return table;
            });
        }

        static void Drag(double x0, double y0, double x1, double y1)
        {
            Input.Move(x0, y0);
            Input.Press();
            Input.Move(x1, y1);
            Input.Release();
        }

        static string Copy()
        {
            // Clearing first makes a null result mean that Ctrl+C copied nothing.
            StubPlatform.Window.Clipboard.Text = null;
            Input.Key(SKey.C, SKey.LeftCtrl);
            return StubPlatform.Window.Clipboard.Text?.Replace(Environment.NewLine, "\n");
        }

        /// <summary>
        /// 50 rows whose heights can grow; cell (1, 0) has two lines, cell (0, 2) is too long for
        /// its column.
        /// </summary>
        class GrowingRows : RowSet
        {
            /// <summary>
            /// Only rows given an explicit height are stored; all other rows read DefaultRowHeight.
            /// </summary>
            readonly Dictionary<int, double> heights = new Dictionary<int, double>();

            /// <summary>
            /// Rows default to 18 high, so TableHeight starts at 50 × 18 = 900.
            /// </summary>
            internal GrowingRows() : base(18) { TableHeight = 18 * RowCount; }

            internal override int RowCount => 50;
            /// <summary>
            /// A non-fixed height lets the table store a taller height for a row through
            /// SetRowHeight, as happens for row 1 and its two lines.
            /// </summary>
            internal override bool FixedRowHeight => false;
            internal override double GetRowHeight(int row) => heights.TryGetValue(row, out var h) ? h : DefaultRowHeight;
            internal override void SetRowHeight(int row, double height) => heights[row] = height;

            internal override CellContent GetCellContent(int row, int col) => new CellContent(CellContent.ContentType.Text,
                row == 1 && col == 0 ? "first line is long enough\nsecond" : row == 0 && col == 2 ? "a long text that cannot fit" : "r" + row + "c" + col);
        }

        class GrowingSource : TableDataSource
        {
            internal override ColumnSet ColumnSet { get; }
            internal override RowSet[] RowSets { get; }

            internal GrowingSource()
            {
                ColumnSet = new ColumnSet(new[] { new TableColumn("A", 50, 0) { ExpandToContentWidth = true }, new TableColumn("B", 50, 1), new TableColumn("C", 50, 2) });
                // A 20-high header row set comes first, followed by the growing body.
                RowSets = new RowSet[] { new HeaderRowSet(this, 20), new GrowingRows() };
            }
        }

        [Fact]
        public void ShowsViewportTilesWithTrimmedTextInColumnsThatFillAndGrow()
        {
            SizeChangedEventArgs grown = null;
            var table = Show(() => new GrowingSource(), t => t.Table.TableBodySizeChanged += (s, e) => grown = e, 301);

            // 151 spare units: 51 to the first column, 50 to the others; A then grows to its text.
            Assert.Equal(new[] { 146.0, 100, 100 }, table.Table.ColumnSet.Columns.Select(c => c.Width));
            // The body width is 146 + 100 + 100 = 346.
            Assert.Equal(346, grown.NewWidth);
            // Row 1 grows from 18 to 30 for its two lines, adding 12 to the 900.
            Assert.Equal(50 * 18 + 12, grown.NewHeight);
            // Row 1 starts at 20 + 18 = 38 and is now 30 high, so its 25.3-high text is centred at
            // 38 + 2.35 = 40.35.
            Assert.Contains("Text 4,40.35 137.5x25.3 \"first line is long enough\nsecond\"", StubPlatform.Paint());
            var texts = Painted.Lines("Text");
            // Cell (0, 2) starts at 146 + 100 + 4 = 250. It is cut to 17 characters with the
            // ellipsis, 17 × 5.5 = 93.5.
            Assert.Contains("Text 250,22.68 93.5x12.65 \"a long text that…\"", texts);
            // Header B is centred in 146..246: 196 − 5.5 / 2 = 193.25.
            Assert.Contains("Text 193.25,3.68 5.5x12.65 \"B\"", texts);
            // Row 5 is near the viewport, so its visuals are cached. Row 40 is far below the
            // 200-high window and has none.
            Assert.NotNull(table.Table.Body.GetCachedVisuals(5, 1));
            Assert.Null(table.Table.Body.GetCachedVisuals(40, 1));
        }

        [Fact]
        public void TextTableBuiltInCodeDrawsPerCellStyles()
        {
            Show(() =>
            {
                var style = new CellStyle { BackgroundColor = SColors.Black, TextHorizontalAlignment = ColumnHorizontalAlignment.Right, TextUnderline = true, ForegroundPen = new SPen(SBrushes.Red, 1) };
                var ds = new TextTableDataSource(new[] { new TableColumn("Name", 50, 0), new TableColumn("Qty", 50, 1) });
                ds.bodyRowSet.AddRow(new[] { new ContentAndStyle("a"), new ContentAndStyle("12", style) });
                ds.bodyRowSet.AddRow(new[] { new ContentAndStyle("b") });
                // The two rows of 18 make 36.
                Assert.Equal(36, ds.bodyRowSet.TableHeight);
                return ds;
            });

            var lines = StubPlatform.Paint().Split('\n');
            // The two columns fill 300 as 150 each, so "Name" (22 wide) is centred at (150 − 22) /
            // 2 = 64.
            Assert.Contains("Text 64,3.68 22x12.65 \"Name\"", lines);
            // The black background fills the styled cell: column Qty, 150..300, in row 0, 20..38.
            Assert.Contains("Rectangle 150,20 150x18", lines);
            // Right alignment puts "12" (11 wide) at 300 − 4 − 11 = 285.
            Assert.Contains("Text 285,22.68 11x12.65 \"12\"", lines);
            // The underline lies at the text's bottom: 22.68 + 12.65 = 35.33.
            Assert.Contains("Line 285,35.33 11x0", lines);
            Assert.Contains("Text 4,40.68 5.5x12.65 \"b\"", lines);
            // Row b has no second cell, and an empty text is still painted there.
            Assert.Contains("Text 154,40.68 0x12.65 \"\"", lines);
        }

        [Fact]
        public void SpannedCellCoversOnlyTheVisibleColumnsItSpans()
        {
            Show(() =>
            {
                var ds = new TextTableDataSource(new[] { new TableColumn("A", 50, 0), new TableColumn("B", 50, false, ColumnHorizontalAlignment.Center, ColumnHorizontalAlignment.Left, 1), new TableColumn("C", 50, 2) });
                ds.bodyRowSet.AddRow(new[] { new ContentAndStyle(new CellContent(CellContent.ContentType.Text, "a text too long for two columns", 3, 1, ColumnHorizontalAlignment.Left), null),
                    new ContentAndStyle(CellContent.LeftSpannedEmpty, null), new ContentAndStyle(CellContent.LeftSpannedEmpty, null) });
                return ds;
            }, t => t.Table.ResizeColumnsToFillContainer = false);

            // The text is cut to 16 characters, 16 × 5.5 = 88. That fits the 100 of two 50-wide
            // columns less padding, not the 150 of three.
            Assert.Contains("Text 4,22.68 88x12.65 \"a text too long\u2026\"", Painted.Lines("Text"));
        }

        [Fact]
        public void WheelOverBodyAndBarsScrollAndHeaderFollowsHorizontally()
        {
            var table = Show(() => Source(100, "A", "B", "C"));
            // y 10 is over the header, so the wheel does not scroll the body.
            Input.Move(50, 10);
            Input.Wheel(-120);
            Assert.Equal(0, table.Table.Body.ViewportTop);

            Input.Move(50, 50);
            // Over the body, one notch of −120 scrolls down one 18-high row. Row 1 then sits at
            // the top, at 20 + 2.68.
            Input.Wheel(-120);
            Assert.Equal(18, table.Table.Body.ViewportTop);
            Assert.Contains("Text 4,22.68 22x12.65 \"r1c0\"", Painted.Lines("Text"));
            Input.Wheel(120);
            Assert.Equal(0, table.Table.Body.ViewportTop);

            // The horizontal thumb (the vertical bar narrows the view to 282) dragged to its end.
            Drag(100, 190, 200, 190);
            // The columns are 300 wide in a 282-wide view, so the furthest the view can scroll is
            // 300 − 282 = 18, and the header follows.
            Assert.Equal(18, table.Table.Body.ViewportLeft);
            Assert.Equal(18, table.Table.Header.ViewportLeft);
            // A is centred in its 100-wide column at 50 − 2.75 = 47.25, and scrolling by 18 moves
            // it to 29.25.
            Assert.Contains("Text 29.25,3.68 5.5x12.65 \"A\"", Painted.Lines("Text"));
        }

        [Fact]
        public void ClickingSortableHeaderCyclesAscendingDescendingAscending()
        {
            int sorted = 0;
            var table = Show(() => Source(3, "A", "B"), t => t.Table.ColumnSorted += (s, e) => sorted++);
            var column = table.Table.ColumnSet.Columns[0];
            // Returns the painted text of the first body row, at y 22.68.
            string Top() => Painted.Lines("Text").Single(l => l.StartsWith("Text 4,22.68"));

            Input.Move(60, 10);
            Assert.Equal(SCursorType.Hand, StubPlatform.Window.CurrentCursor);
            // Hovering a sortable header shows the hand cursor and exactly one 10x8 sort arrow.
            Assert.Single(Painted.Lines("Geometry").Where(l => l.StartsWith("Geometry 104.88,7.68 10x8")));
            Input.Click(60, 10);
            Assert.Equal((1, TableColumn.SortOrder.Ascending), (sorted, column.Sorted));
            Assert.EndsWith("\"r0c0\"", Top());
            // A header click sorts the column without showing a selection box.
            Assert.False(SelectionBoxManager.Current.IsVisible);
            Input.Click(60, 10);
            Assert.Equal((2, TableColumn.SortOrder.Descending), (sorted, column.Sorted));
            // Descending order puts r2c0 first.
            Assert.EndsWith("\"r2c0\"", Top());
            Input.Click(60, 10);
            Assert.Equal((3, TableColumn.SortOrder.Ascending), (sorted, column.Sorted));

            // Sorting column B (x 200) clears A's order, and only B's arrow remains.
            Input.Click(200, 10);
            Assert.Equal(TableColumn.SortOrder.None, column.Sorted);
            Assert.Single(Painted.Lines("Geometry").Where(l => l.EndsWith("10x8")));
        }

        [Fact]
        public void SortingReadsANullCellAsEmpty()
        {
            Show(() =>
            {
                var ds = new TextTableDataSource(new[] { new TableColumn("A", 50, 0) });
                foreach (var text in new[] { "b", null, "a" })
                    ds.bodyRowSet.AddRow(new[] { new ContentAndStyle(text) });
                return ds;
            });
            // Clicking the only header sorts ascending. The null cell reads as empty and sorts
            // first, so a and b move down to rows 1 and 2, at y 40.68 and 58.68.
            Input.Click(150, 10);
            var texts = Painted.Lines("Text");
            Assert.Contains("Text 4,40.68 5.5x12.65 \"a\"", texts);
            Assert.Contains("Text 4,58.68 5.5x12.65 \"b\"", texts);
        }

        [Fact]
        public void DraggingColumnBoundaryResizesInFillAndNonFillModes()
        {
            int resized = 0;
            var table = Show(() => Source(3, "A", "B", "C"), t => t.Table.ColumnResized += (s, e) => resized++);
            var cols = table.Table.ColumnSet.Columns;
            // With three columns filling 300, the boundary between A and B is at x 100.
            Input.Move(101, 10);
            Assert.Equal(SCursorType.SizeWE, StubPlatform.Window.CurrentCursor);
            Drag(101, 10, 131, 10);
            // Dragging by 30 makes A 130, and the other two share the remaining 170 as 85 each.
            Assert.Equal(new[] { 130.0, 85, 85 }, cols.Select(c => c.Width));
            // The drag starts at y 50, in the body rather than the header, and still moves the
            // boundary.
            Drag(131, 50, 111, 50);
            Assert.Equal(new[] { 110.0, 95, 95 }, cols.Select(c => c.Width));
            Assert.Equal(2, resized);
            // The boundary line is painted at 110.5 in the 20-high header.
            Assert.Contains("Line 110.5,0 0x20", Painted.Lines("Line"));

            table = Show(() => Source(3, "A", "B", "C"), t => t.Table.ResizeColumnsToFillContainer = false);
            // With fill off the columns are 50 each. C's right edge at 150 (grabbed at 148) moves
            // to 298, so C becomes 200 and the table 300.
            Drag(148, 10, 298, 10);
            Assert.Equal(new[] { 50.0, 50, 200 }, table.Table.ColumnSet.Columns.Select(c => c.Width));
            Assert.Equal(300, table.Table.TableWidth);
            // B's right edge at 100 dragged to x 11 leaves both B and A at a width of 10.
            Drag(101, 50, 11, 50);
            Assert.Equal(new[] { 10.0, 10, 200 }, table.Table.ColumnSet.Columns.Select(c => c.Width));
        }

        [Fact]
        public void ColumnIsNotResizedBelowItsMinimumWidth()
        {
            int resized = 0;
            var table = Show(() => Source(3, "A", "B", "C"), t => t.Table.ColumnResized += (s, e) => resized++);
            // A drag to x 5 would make A narrower than its minimum. All widths stay as they were,
            // and no ColumnResized is raised.
            Drag(101, 10, 5, 10);
            Assert.Equal(new[] { 100.0, 100, 100 }, table.Table.ColumnSet.Columns.Select(c => c.Width));
            Assert.Equal(0, resized);
        }

        [Fact]
        public void SelectCellsByClickDragAndEdgeResizeThenCopy()
        {
            var table = Show(() => Source(30, "A", "B", "C"));
            // (150, 50) is row 1 (38..56) in column B (100..200), so the box covers 100,38 at
            // 100x18.
            Input.Click(150, 50);
            Assert.Contains("RoundedRectangle 100,38 100x18", Painted.Lines("RoundedRectangle"));
            Assert.Equal("r1c1", Copy());

            // The box's bottom edge at y 56 shows the vertical resize cursor.
            Input.Move(150, 56);
            Assert.Equal(SCursorType.SizeNS, StubPlatform.Window.CurrentCursor);
            // Dragging the bottom edge to y 100 extends the box through row 4, 92..110.
            Drag(150, 56, 150, 100);
            Assert.Equal("r1c1\nr2c1\nr3c1\nr4c1", Copy());

            // Held past the bottom edge, the drag keeps scrolling the table.
            Input.Move(50, 30);
            // The press is at row 0, column A. The move to y 196 near the bottom edge starts
            // scrolling, and the loop waits up to about 10 seconds for the top to pass 40.
            Input.Press();
            Input.Move(150, 100);
            Input.Move(150, 196);
            for (int i = 0; i < 1000 && StubPlatform.Invoke(() => table.Table.Body.ViewportTop) < 40; i++)
                Thread.Sleep(10);
            Input.Release();
            Assert.True(table.ScrollViewer.VerticalScrollBar.Value >= 40);
            var copied = Copy();
            // The copy runs from row 0 through rows that scrolled into view, with cells joined by
            // tabs.
            Assert.StartsWith("r0c0\tr0c1\nr1c0\tr1c1\n", copied);
            Assert.Contains("\nr11c0\tr11c1", copied);
        }

        [Fact]
        public void ClickWhileABoxIsShownOnlyRemovesTheBox()
        {
            Show(() => Source(5, "A", "B", "C"));
            // The first click shows a box. The second, elsewhere, only hides it, and the third
            // selects.
            Input.Click(50, 30);
            Input.Click(150, 50);
            Assert.Empty(Painted.Lines("RoundedRectangle"));
            Input.Click(150, 50);
            Assert.Contains("RoundedRectangle 100,38 100x18", Painted.Lines("RoundedRectangle"));
        }

        [Fact]
        public void ClickOnANonSortableHeaderCellSelectsNothing()
        {
            // Column A cannot sort, so clicking its header neither sorts nor selects; Copy then
            // returns null.
            Show(() => Source(5, "A", "B", "C"), t => t.Table.ColumnSet.Columns[0].Sortable = false);
            Input.Click(25, 10);
            Assert.Empty(Painted.Lines("RoundedRectangle"));
            Assert.Null(Copy());
        }

        [Fact]
        public void RowHighlightFollowsPointerAndLinkTextClickReachesClickable()
        {
            int clicks = 0;
            var changes = new List<string>();
            Show(() =>
            {
                var ds = new TextTableDataSource(new[] { new TableColumn("Name", 50, 0), new TableColumn("Link", 50, 1) });
                var link = new TableHyperlink("open", "http://example.test/");
                link.Click += (s, e) => clicks++;
                ds.bodyRowSet.AddRow(new[] { new ContentAndStyle("a"), new ContentAndStyle(new CellContent(CellContent.ContentType.ClickableText, link), null) });
                ds.bodyRowSet.AddRow(new[] { new ContentAndStyle("b"), new ContentAndStyle("c") });
                return ds;
            }, t =>
            {
                t.Table.HighlightRowsOnMouseOver = true;
                // Each change records old and new rows, with −1 for no row.
                t.Table.HighlightedRowChanged += (s, e) => changes.Add(e.OldRow + ">" + e.NewRow);
            });

            // y 45 is in row 1, and the highlight covers the full 300 width.
            Input.Move(50, 45);
            Assert.Contains("Rectangle 0,38 300x18", Painted.Lines("Rectangle"));
            Input.Move(50, 25);
            // Leaving the table clears the highlight, which gives the final change 0 > −1.
            Input.Leave();
            Assert.Equal(new[] { "-1>1", "1>0", "0>-1" }, changes);
            Assert.DoesNotContain("Rectangle 0,20 300x18", Painted.Lines("Rectangle"));

            // The link column spans 150..300, but "open" covers only 154..176. At x 250 the
            // pointer is off the text, so the cursor stays default.
            Input.Move(250, 29);
            Assert.Equal(SCursorType.Default, StubPlatform.Window.CurrentCursor);
            Input.Move(160, 29);
            Assert.Equal(SCursorType.Hand, StubPlatform.Window.CurrentCursor);
            // Clicking the link text raises its Click and shows no selection box.
            Input.Click(160, 29);
            Assert.Equal(1, clicks);
            Assert.False(SelectionBoxManager.Current.IsVisible);
            // A click in the link cell but off the text does not reach the link.
            Input.Click(250, 29);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void TextFileLoadsIntoTableThroughDiskFile()
        {
            var path = Path.GetTempFileName();
            // The lines end in CRLF, CR and LF, giving four lines.
            File.WriteAllText(path, "alpha\r\nbeta\rgamma gamma gamma gamma gamma gamma gamma gamma gamma gamma\nend");
            var table = Show(() =>
            {
                using (var reader = new DiskFile(path).CreateStreamReader())
                    return new TextFileTableDataSource(reader.ReadToEnd(), 18);
            });
            File.Delete(path);

            var texts = Painted.Lines("Text");
            // alpha, beta and end sit in rows 0, 1 and 3, at y 0, 18 and 54 plus 2.68.
            Assert.Equal(new[] { "alpha", "beta", "end" }, new[] { "2.68", "20.68", "56.68" }.Select(y => texts.Single(l => l.StartsWith("Text 4," + y + " ")).Split('"')[1]));
            // The gamma line is 59 characters at 5.5, which is 324.5 wide.
            Assert.Contains("Text 4,38.68 324.5x12.65 \"gamma gamma gamma gamma gamma gamma gamma gamma gamma gamma\"", texts);
            // The column grows to 333, wider than the 300 window, which brings up the horizontal
            // bar.
            Assert.Equal(333, table.Table.ColumnSet.Columns[0].Width);
            Assert.True(table.ScrollViewer.HorizontalScrollBar.IsVisible);
        }

        [Fact]
        public void LinkedTablesKeepTheSameViewportTop()
        {
            var main = StubPlatform.Start(420, 200, "Linked");
            ScrollableTable a = null, b = null;
            SimplePanel Panel(double left, double width, SimpleFrameworkElement child)
            {
                var panel = new SimplePanel { Width = width, HorizontalAlignment = SimpleHorizontalAlignment.Left, Margin = new SimpleThickness(left, 0, 0, 0) };
                panel.AddChild(child);
                return panel;
            }
            var linked = StubPlatform.Invoke(() =>
            {
                a = new ScrollableTable(Source(30, "A"));
                b = new ScrollableTable(Source(50, "B"));
                // The two bodies share one vertical scroll bar from LinkedScrollableTables.
                var l = new LinkedScrollableTables(null, new List<VirtualTable> { a.Table.Body, b.Table.Body });
                main.AddChild(Panel(0, 200, a));
                main.AddChild(Panel(200, 200, b));
                // The shared bar sits 18 wide at x 402, to the right of both tables.
                main.AddChild(Panel(402, 18, l.VerticalScrollBar));
                StubPlatform.Graphics.SetSize(420, 200);
                // The bar's range is updated, then the bar is redrawn before any drag.
                l.UpdateVertScrollBar();
                l.VerticalScrollBar.Refresh();
                return l;
            });

            // The thumb dragged to the end: the range comes from the taller table, 50 * 18 - 180.
            Drag(410, 25, 410, 300);
            // Both tops reach 720, although table a's 30 rows only span 540.
            Assert.Equal((720.0, 720.0), (a.Table.Body.ViewportTop, b.Table.Body.ViewportTop));
            var texts = Painted.Lines("Text");
            // Row 49 of table b is at 200 + 4 and at 20 + 49 × 18 − 720 + 2.68 = 184.68.
            Assert.Contains("Text 204,184.68 27.5x12.65 \"r49c0\"", texts);
            // All of table a's rows lie above 720, so it paints no text.
            Assert.DoesNotContain(texts, l => l.StartsWith("Text 4,"));

            // A wheel step of 1 scrolls both tables up one row, 720 − 18 = 702.
            StubPlatform.Invoke(() => linked.MouseWheel(1));
            Assert.Equal((702.0, 702.0), (a.Table.Body.ViewportTop, b.Table.Body.ViewportTop));
        }
    }
}
