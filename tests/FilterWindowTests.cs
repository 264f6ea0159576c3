using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PlatformStub;
using SimpleFramework;
using SimpleFramework.Controls;
using SimpleFramework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in this collection never run in parallel, and each one starts the static StubPlatform
    /// again.
    /// </summary>
    [Collection("UI")]
    public class FilterWindowTests
    {
        /// <summary>
        /// The data a program gives the table: one sortable "Fruit" column over a filterable body.
        /// </summary>
        private class FruitRows : FilterableRowSet
        {
            internal readonly List<string> Values;

            /// <summary>
            /// TableHeight is 18 per value, so the five default values give 90.
            /// </summary>
            internal FruitRows(params string[] values) : base(18)
            {
                Values = values.ToList();
                TableHeight = 18 * Values.Count;
            }

            internal override int UnfilteredRowCount => Values.Count;

            /// <summary>
            /// Every column reads the same value, and row indexes Values directly, so SortColumn
            /// changes the body by reordering that list.
            /// </summary>
            internal override CellContent GetCellContentUnfiltered(int row, int column) => new CellContent(CellContent.ContentType.Text, Values[row]);

            internal override CellStyle GetCellStyleUnfiltered(int row, int column) => null;
        }

        private class FruitSource : TableDataSource
        {
            private readonly ColumnSet columns = new ColumnSet(new[] { new TableColumn("Fruit", 100, 0) });
            private readonly RowSet[] rowSets;

            internal FruitSource(FruitRows body)
            {
                // The header row set comes first and the body second; SortColumn depends on this
                // order when it casts rowSets[1].
                rowSets = new RowSet[] { new HeaderRowSet(this, 20), body };
            }

            internal override ColumnSet ColumnSet => columns;

            internal override RowSet[] RowSets => rowSets;

            internal override void SortColumn(int columnIndex, TableColumn.SortOrder sortOrder)
            {
                var body = (FruitRows)rowSets[1];
                // Ordinal comparison puts upper case before lower case: "Banana" < "apple" <
                // "banana". Reversing for descending therefore puts "Banana" last.
                body.Values.Sort(StringComparer.Ordinal);
                if (sortOrder == TableColumn.SortOrder.Descending)
                    body.Values.Reverse();
                // The filter is applied again with each column that has one, so values hidden
                // before the sort stay hidden over the new order.
                body.ApplyFilter(columns.Columns.Where(c => c.IsFiltered).ToList());
            }
        }

        private ScrollableTable table;

        private void Start(params string[] values)
        {
            // The default list holds "Banana" and "banana", which differ only in case; the sort,
            // tick and search tests depend on that pair.
            Start(() => new FruitSource(new FruitRows(values.Length > 0 ? values : new[] { "cherry", "apple", "Banana", "date", "banana" })));
        }

        private void Start(Func<TableDataSource> source)
        {
            // The source is passed as a factory so that it is built inside Invoke, on the UI
            // thread, together with the table. SetSize then lays the window out at 400x500.
            var main = StubPlatform.Start(400, 500, "Filter");
            table = StubPlatform.Invoke(() =>
            {
                var t = new ScrollableTable(source());
                main.AddChild(t);
                StubPlatform.Graphics.SetSize(400, 500);
                return t;
            });
        }

        /// <summary>
        /// Opens the window under the column's header cell, as a program does.
        /// </summary>
        private void Open()
        {
            StubPlatform.Invoke(() =>
            {
                var column = table.Table.ColumnSet.Columns[0];
                // The anchor rectangle is the header cell: the header container's position, the
                // column's width and the header's height.
                var header = new SRect(table.Table.Header.Container.X, table.Table.Header.Container.Y, column.Width, table.Table.Header.TableHeight);
                new FilterOptionsWindow(table.Table, column, header).Show();
            });
        }

        /// <summary>
        /// The painted texts, top to bottom: (text, centre x, centre y).
        /// </summary>
        private static List<(string Text, double X, double Y)> Texts()
        {
            var texts = new List<(string, double, double)>();
            // Only text lines are kept, in the form "Text x,y wxh \"text\"". For example "Text
            // 27,6.1 18x13.8 \"Grp\"" gives parts[1] = "27,6.1" and parts[2] = "18x13.8", so its
            // centre is (36, 13).
            foreach (var line in StubPlatform.Paint().Split('\n').Where(l => l.StartsWith("Text ") || l.StartsWith("GlyphRun ")))
            {
                var parts = line.Split(' ');
                var xy = parts[1].Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                var wh = parts[2].Split('x').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                // The text runs from the first quote up to the last character, which is the
                // closing quote. This keeps texts that contain spaces whole, although the line is
                // split on spaces.
                int quote = line.IndexOf('"');
                texts.Add((line.Substring(quote + 1, line.Length - quote - 2), xy[0] + wh[0] / 2, xy[1] + wh[1] / 2));
            }
            // OrderBy is stable, so texts with the same centre y keep their paint order.
            return texts.OrderBy(t => t.Item3).ToList();
        }

        /// <summary>
        /// Clicks the lowest painted text: the open window's copy of a value lies below the table's.
        /// </summary>
        private static void Click(string text)
        {
            // Last in top-to-bottom order picks the window's copy when the same value is painted
            // both in the table and in the window below it.
            var target = Texts().Last(t => t.Text == text);
            StubPlatform.Input.Click(target.X, target.Y);
        }

        /// <summary>
        /// The value list of the open window: the texts right of the check boxes, below the search box.
        /// </summary>
        private static string[] ValueList()
        {
            var texts = Texts();
            double top = texts.First(t => t.Text.StartsWith("Clear Filter")).Y;
            // Texts whose centre lies more than 40 below the "Clear Filter" item form the list.
            // The OK and Cancel buttons are dropped by name.
            return texts.Where(t => t.Y > top + 40 && t.Text != "OK" && t.Text != "Cancel").Select(t => t.Text).ToArray();
        }

        /// <summary>
        /// Ticked check boxes in the open window's list: each tick paints a 16x16 check mark.
        /// </summary>
        private static int Ticks()
        {
            return Painted.Lines("Geometry").Count(l => l.EndsWith(" 16x16"));
        }

        private static string[] TableRows()
        {
            // Dropping the header text "Fruit" leaves only the body cells while no window is open.
            return Texts().Select(t => t.Text).Where(t => t != "Fruit").ToArray();
        }

        [Fact]
        public void UntickedValuesAreHiddenByOk()
        {
            Start();
            Open();
            // "banana" has no entry of its own: values that differ only in case share the first
            // spelling's entry.
            Assert.Equal(new[] { "(Select All)", "cherry", "apple", "Banana", "date" }, ValueList());
            Click("Banana");
            Click("date");
            // After "Banana" and "date" are unticked, only cherry and apple keep a tick, so
            // (Select All) paints none.
            Assert.Equal(2, Ticks());
            Click("OK");
            // The shared "Banana" entry hides "banana" as well.
            Assert.Equal(new[] { "cherry", "apple" }, TableRows());
        }

        [Fact]
        public void OkOverABodyThatCannotBeFilteredOnlyCloses()
        {
            Start(() =>
            {
                // The body here is a TextTableDataSource row set instead of a FilterableRowSet; OK
                // must close the window and keep every row.
                var ds = new TextTableDataSource(new[] { new TableColumn("Fruit", 100, 0) });
                ds.bodyRowSet.AddRow(new[] { new ContentAndStyle("apple") });
                return ds;
            });
            Open();
            Click("OK");
            Assert.Equal(new[] { "apple" }, TableRows());
        }

        [Fact]
        public void SortItemsSortAndClose()
        {
            Start();
            Open();
            Click("Sort Z to A");
            // In ordinal descending order "Banana" comes last, because 'B' sorts before every
            // lower-case letter.
            Assert.Equal(new[] { "date", "cherry", "banana", "apple", "Banana" }, TableRows());
            Open();
            Click("Sort A to Z");
            Assert.Equal(new[] { "Banana", "apple", "banana", "cherry", "date" }, TableRows());
        }

        [Fact]
        public void ClearFilterShowsAllRowsAgain()
        {
            Start();
            Open();
            Click("apple");
            Click("OK");
            Open();
            Click("cherry");
            // Escape drops the new untick of cherry but keeps the earlier filter that hides apple.
            StubPlatform.Input.Key(SKey.Escape);
            Assert.Equal(new[] { "cherry", "Banana", "date", "banana" }, TableRows());
            Open();
            Click("Clear Filter From \"Fruit\"");
            // All five rows come back in their first order, because no sort ran in this test.
            Assert.Equal(new[] { "cherry", "apple", "Banana", "date", "banana" }, TableRows());
        }

        [Fact]
        public void SearchNarrowsTheListAndNoMatchChangesNothing()
        {
            Start();
            Open();
            Click("Search");
            StubPlatform.Input.Type("AN");
            // The search ignores case: "AN" matches only the "Banana" entry, and two fixed items
            // replace "(Select All)".
            Assert.Equal(new[] { "(Select All Search Results)", "Add current selection to filter", "Banana" }, ValueList());
            StubPlatform.Input.Type("x");
            // "ANx" matches nothing, so only the fixed items remain, and OK then leaves every row
            // visible.
            Assert.Equal(new[] { "(Select All Search Results)", "Add current selection to filter" }, ValueList());
            Click("OK");
            Assert.Equal(new[] { "cherry", "apple", "Banana", "date", "banana" }, TableRows());
        }

        [Fact]
        public void FilteringATableScrolledToTheBottomShowsTheRowsLeft()
        {
            // Forty rows at 18 each make 720, more than the 500-high window, so the table can
            // scroll.
            Start(Enumerable.Repeat("cherry", 10).Concat(Enumerable.Repeat("apple", 30)).ToArray());
            // The pointer is moved over the body first so that the wheel events reach the table.
            StubPlatform.Input.Move(50, 100);
            for (int i = 0; i < 20; i++)
                StubPlatform.Input.Wheel(-120);
            Assert.DoesNotContain("cherry", TableRows());
            Open();
            // Unticking "(Select All)" clears every value and then only cherry is ticked again.
            // The table must show all ten cherries even though it was scrolled past the height
            // that is left.
            Click("(Select All)");
            Click("cherry");
            Click("OK");
            Assert.Equal(Enumerable.Repeat("cherry", 10), TableRows());
        }
    }
}
