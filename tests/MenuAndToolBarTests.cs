/*
 * Tests drive context menus, submenus, right-click menus of controls and a tool bar through the
 * stub platform. Each test starts a window and builds controls on the UI thread with
 * StubPlatform.Invoke. It then sends simulated pointer and key input and checks the painted
 * draw-call listing, the clipboard or the window position. The clicks field counts Click events
 * from items made by Item and from the Save tool bar button. xUnit creates a new class instance
 * for each test, so the count starts at zero every time. Bar lets the tests add tool bar items and
 * wires menu buttons to the base's menu handler.
 */
using System.Linq;
using PlatformStub;
using SimpleFramework;
using SimpleFramework.Controls;
using SimpleFramework.Input;
using Xunit;

namespace Tests
{
    [Collection("UI")]
    public class MenuAndToolBarTests
    {
        /// <summary>
        /// Lets the tests add items to the tool bar's Items.
        /// </summary>
        private class Bar : ToolBarBase
        {
            internal void Add(ToolBarItem item)
            {
                Items.Add(item);
                // Only menu buttons get the base's MenuItem_Click handler, and the File button
                // test needs it. Save keeps only the counting handler attached in ToolBar.
                if (item is ToolBarMenuButton)
                    item.Click += MenuItem_Click;
            }
        }

        private int clicks;

        private SimpleMenuItem Item(string header)
        {
            var item = new SimpleMenuItem { Header = header };
            // Every item built here bumps the shared counter, so a test can tell whether a click
            // reached any such item.
            item.Click += (s, e) => clicks++;
            return item;
        }

        /// <summary>Starts a 400x300 window holding one panel, and a context menu for it with the given items.</summary>
        private static SimpleContextMenu Menu(params SimpleMenuItem[] items)
        {
            // Start returns the main window. The panel and the menu are then built inside Invoke,
            // and the graphics size is set to the window's 400x300 after the panel is added.
            var main = StubPlatform.Start(400, 300, "Menus");
            return StubPlatform.Invoke(() =>
            {
                var panel = new SimplePanel();
                main.AddChild(panel);
                StubPlatform.Graphics.SetSize(400, 300);
                var menu = new SimpleContextMenu(panel);
                menu.Items.AddRange(items);
                return menu;
            });
        }

        /// <summary>
        /// Text draw calls list their string in quotes, so this checks whether any painted text
        /// equals the given text.
        /// </summary>
        private static bool Shows(string text) => StubPlatform.Paint().Contains("\"" + text + "\"");

        [Fact]
        public void ContextMenuOpensAtPointAndAnItemClickRaisesItAndClosesTheMenu()
        {
            // Only Open counts clicks; Save has no handler, so clicks measures Open alone.
            var menu = Menu(Item("Open"), new SimpleMenuItem { Header = "Save", InputGestureText = "Ctrl+S" });
            int closed = 0;
            menu.Closed += (s, e) => closed++;
            StubPlatform.Invoke(() => menu.Open(new SPoint(50, 40)));
            // Open's text x is 50 + 10 + 4 = 64, and its y is 40 + (22 − 12.65) / 2 ≈ 44.68.
            string paint = StubPlatform.Paint();
            // Icon column 10, text padding 4; rows 22 high with the text centred in them.
            Assert.Contains("Text 64,44.68 22x12.65 \"Open\"", paint);
            // The second row starts at 40 + 22 = 62, so Save's text sits at 66.68.
            Assert.Contains("Text 64,66.68 22x12.65 \"Save\"", paint);
            Assert.Contains("\"Ctrl+S\"", paint);

            // The point (70, 50) lies inside the Open row, which spans y 40..62.
            StubPlatform.Input.Click(70, 50);
            Assert.Equal(1, clicks);
            Assert.Equal(1, closed);
            // IsOpen is static: it tracks whether any context menu is open, not this one menu.
            Assert.False(SimpleContextMenu.IsOpen);
            Assert.False(Shows("Open"));
        }

        [Fact]
        public void ContextMenuOpensAtTheMouseAndAPressOutsideClosesIt()
        {
            var menu = Menu(Item("Open"));
            int closed = 0;
            menu.Closed += (s, e) => closed++;
            // The pointer is placed before Open() is called without a point. The menu then appears
            // at (100, 120), so the text lands at 100 + 14 = 114 and 120 + 4.68.
            StubPlatform.Input.Move(100, 120);
            StubPlatform.Invoke(() => menu.Open());
            Assert.Contains("Text 114,124.68 22x12.65 \"Open\"", StubPlatform.Paint());

            // The press and release happen well outside the menu's bounds. That closes the menu
            // once without clicking any item.
            StubPlatform.Input.Move(300, 250);
            StubPlatform.Input.Press();
            StubPlatform.Input.Release();
            Assert.Equal(1, closed);
            Assert.False(SimpleContextMenu.IsOpen);
            Assert.False(Shows("Open"));
            Assert.Equal(0, clicks);
        }

        [Fact]
        public void OnlyOneContextMenuIsOpenAtATime()
        {
            var first = Menu(Item("First"));
            int closed = 0;
            first.Closed += (s, e) => closed++;
            StubPlatform.Invoke(() => first.Open(new SPoint(10, 10)));
            StubPlatform.Invoke(() =>
            {
                // The second menu is attached to the main window rather than the panel.
                var second = new SimpleContextMenu(MainSimpleWindow.Current);
                second.Items.Add(Item("Second"));
                // Opening the second menu closes the first, which raises the first menu's Closed
                // event once.
                second.Open(new SPoint(200, 100));
            });
            Assert.Equal(1, closed);
            Assert.False(Shows("First"));
            Assert.True(Shows("Second"));
        }

        [Fact]
        public void SubmenuOpensBesideTheHoveredItemAndItsItemClosesTheWholeMenu()
        {
            var more = new SimpleMenuItem { Header = "More" };
            more.Items.Add(Item("Deep"));
            // Open has no click handler here; only Deep counts.
            var menu = Menu(new SimpleMenuItem { Header = "Open" }, more);
            StubPlatform.Invoke(() => menu.Open(new SPoint(50, 40)));
            Assert.False(Shows("Deep"));

            // The point (60, 70) is in the second row, 62..84, which is More, so hovering it opens
            // the submenu.
            StubPlatform.Input.Move(60, 70);
            string paint = StubPlatform.Paint();
            // The hovered row is highlighted, and the submenu's top left is the menu's right edge
            // (50 + 10 + 30 + 10 + 10 = 110) at the row's top.
            Assert.Contains("Rectangle 50,62 60x22", paint);
            // Deep's text is at 110 + 10 + 4 = 124 and at the row's top, 62 + 4.68.
            Assert.Contains("Text 124,66.68 22x12.65 \"Deep\"", paint);

            // Moving onto the Open row closes the submenu.
            StubPlatform.Input.Move(60, 50);
            Assert.False(Shows("Deep"));

            // Hovering More again reopens the submenu. The pointer then crosses to x 130, inside
            // the submenu that starts at 110, and clicks Deep's row.
            StubPlatform.Input.Move(60, 70);
            StubPlatform.Input.Move(130, 70);
            StubPlatform.Input.Click(130, 72);
            Assert.Equal(1, clicks);
            Assert.False(SimpleContextMenu.IsOpen);
            // Clicking an item in the submenu closes the top-level menu as well.
            Assert.False(Shows("More"));
        }

        [Fact]
        public void DisabledItemsAndSeparatorsTakeNoClick()
        {
            var off = Item("Off");
            off.IsEnabled = false;
            var menu = Menu(off, new SimpleMenuSeparator(), Item("On"));
            StubPlatform.Invoke(() => menu.Open(new SPoint(50, 40)));

            // y 50 hits the disabled row, and y 66 lands on the separator below it. Neither raises
            // a click or closes the menu.
            StubPlatform.Input.Click(60, 50);
            StubPlatform.Input.Click(60, 66);
            Assert.Equal(0, clicks);
            Assert.True(SimpleContextMenu.IsOpen);

            // y 80 falls on the enabled On item.
            StubPlatform.Input.Click(60, 80);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void TextBoxRightClickMenuOffersWhatSelectionAndFocusAllowAndRunsIt()
        {
            var main = StubPlatform.Start(400, 300, "Text box menu");
            var box = StubPlatform.Invoke(() =>
            {
                var b = new SimpleTextBox { Text = "hello", Width = 200, HorizontalAlignment = SimpleHorizontalAlignment.Left, VerticalAlignment = SimpleVerticalAlignment.Top };
                main.AddChild(b);
                StubPlatform.Graphics.SetSize(400, 300);
                return b;
            });
            // The clipboard is preset so that Paste has known text to insert.
            StubPlatform.Window.Clipboard.Text = "!";

            // No selection: Paste only, and it inserts at the caret the right click placed.
            StubPlatform.Input.Click(100, 10, SMouseButton.Right);
            Assert.True(Shows("Paste"));
            Assert.False(Shows("Copy"));
            // The menu opened at the right-click point (100, 10), so (110, 20) lies in its first
            // and only row, Paste. x 100 is past the end of "hello", so the text is appended.
            StubPlatform.Input.Click(110, 20);
            Assert.Equal("hello!", box.Text);

            // With a selection: Cut, Copy and Paste; Copy puts the selection on the clipboard.
            StubPlatform.Input.Key(SKey.A, SKey.LeftCtrl);
            StubPlatform.Input.Click(20, 10, SMouseButton.Right);
            Assert.True(Shows("Cut") && Shows("Copy") && Shows("Paste"));
            // The menu opened at (20, 10). y 43 falls in the second row, 32..54, which the
            // clipboard assert shows is Copy.
            StubPlatform.Input.Click(30, 43);
            Assert.Equal("hello!", StubPlatform.Window.Clipboard.Text);
            Assert.False(SimpleContextMenu.IsOpen);
        }

        [Fact]
        public void TableSelectionBoxRightClickMenuCopiesTheSelection()
        {
            var main = StubPlatform.Start(400, 300, "Table menu");
            StubPlatform.Invoke(() =>
            {
                var data = new TextTableDataSource(new[] { new TableColumn("A", 100, 0), new TableColumn("B", 100, 1) });
                // The two columns fill the 400 width, 200 each. Rows are 18 high below a 20-high
                // header, so row 1 spans y 38..56.
                data.bodyRowSet.AddRow(new[] { new ContentAndStyle("a1"), new ContentAndStyle("b1") });
                data.bodyRowSet.AddRow(new[] { new ContentAndStyle("a2"), new ContentAndStyle("b2") });
                main.AddChild(new ScrollableTable(data));
                StubPlatform.Graphics.SetSize(400, 300);
            });
            // The clipboard is cleared so the assert can only pass through the menu's Copy.
            StubPlatform.Window.Clipboard.Text = null;

            // The left click selects cell b2 (x 250 in column B, y 45 in row 1). The right click
            // on the same spot opens the menu, and (260, 55) is in its Copy row, 45..67.
            StubPlatform.Input.Click(250, 45);
            StubPlatform.Input.Click(250, 45, SMouseButton.Right);
            Assert.True(Shows("Copy"));
            StubPlatform.Input.Click(260, 55);
            Assert.Equal("b2", StubPlatform.Window.Clipboard.Text);
            Assert.False(SimpleContextMenu.IsOpen);
        }

        /// <summary>Starts a window with a 30-high tool bar holding a Save button, a separator and a File menu button.</summary>
        private Bar ToolBar()
        {
            var main = StubPlatform.Start(400, 300, "Tool bar");
            return StubPlatform.Invoke(() =>
            {
                var bar = new Bar();
                var save = new ToolBarButton(bar) { Label = "Save" };
                save.Click += (s, e) => clicks++;
                var file = new ToolBarMenuButton(bar) { Label = "File", ShowMenuDropDownArrow = true };
                // Quit is the one item of the File button's drop-down menu.
                file.items.Add(Item("Quit"));
                bar.Add(save);
                bar.Add(new ToolBarSeparator(bar));
                bar.Add(file);
                main.AddChild(bar);
                StubPlatform.Graphics.SetSize(400, 300);
                // Redraws the bar over its 400x30 area so the painted listing holds the items.
                bar.Redraw(new SPoint(0, 0), new SSize(400, 30));
                return bar;
            });
        }

        /// <summary>
        /// Finds a rectangle with a pen whose left edge is at the given x in the first layer of the
        /// bar's visuals. The tests use it as the hover highlight of the item starting at that x.
        /// </summary>
        private static bool Highlighted(Bar bar, double left) => StubPlatform.Invoke(() =>
            ((StubContainerVisual)bar.ContainerVisual).Layers[0].OfType<StubDrawingVisual>()
                .SelectMany(v => v.Calls).Any(c => c.Kind == "Rectangle" && c.Bounds.X == left && c.Pen != null));

        [Fact]
        public void ToolBarLaysItemsOutLeftToRightHighlightsOnHoverAndClicksOnPress()
        {
            var bar = ToolBar();
            string paint = StubPlatform.Paint();
            // The items sit with a 4 gap between them: Save covers 5..37, the separator line is at
            // 37 + 4 = 41, and File starts at 41 + 4 = 45.
            Assert.Contains("Rectangle 5,4 32x22", paint);
            Assert.Contains("Line 41,5 0x20", paint);
            Assert.Contains("Rectangle 45,4 46x22", paint);
            Assert.False(Highlighted(bar, 5));

            StubPlatform.Input.Move(15, 15);
            Assert.True(Highlighted(bar, 5));
            // The click is raised on press, before the button is released.
            StubPlatform.Input.Press();
            Assert.Equal(1, clicks);
            StubPlatform.Input.Release();
            StubPlatform.Input.Move(200, 15);
            Assert.False(Highlighted(bar, 5));
        }

        [Fact]
        public void ToolBarMenuButtonOpensItsMenuBelowItselfAndASecondClickClosesIt()
        {
            var bar = ToolBar();
            // x 60 is inside File's span, 45..91, so the click opens its menu.
            StubPlatform.Input.Click(60, 15);
            // The menu opens at the button's bottom-left, (45, 26). Quit's text is at 45 + 10 + 4
            // = 59 and 26 + 4.68 = 30.68.
            Assert.Contains("Text 59,30.68 22x12.65 \"Quit\"", StubPlatform.Paint());

            // While its menu is open, the button stays highlighted even with the pointer away at x
            // 200.
            StubPlatform.Input.Move(200, 15);
            Assert.True(Highlighted(bar, 45));

            // Clicking the button again closes its menu instead of reopening it.
            StubPlatform.Input.Click(60, 15);
            Assert.False(SimpleContextMenu.IsOpen);
            Assert.False(Shows("Quit"));
            StubPlatform.Input.Move(200, 15);
            Assert.False(Highlighted(bar, 45));
        }

        [Fact]
        public void ToolBarPressDragOnEmptySpaceMovesTheWindow()
        {
            ToolBar();
            // The window position is preset so the move can be measured.
            StubPlatform.Window.WindowLeft = 100;
            StubPlatform.Window.WindowTop = 50;
            // A press on empty bar space at x 200, dragged by (20, 10), moves the window by the
            // same amount: 100 + 20 = 120 and 50 + 10 = 60.
            StubPlatform.Input.Move(200, 15);
            StubPlatform.Input.Press();
            StubPlatform.Input.Move(220, 25);
            StubPlatform.Input.Release();
            Assert.Equal(120, StubPlatform.Window.WindowLeft);
            Assert.Equal(60, StubPlatform.Window.WindowTop);
        }

        [Fact]
        public void ToolBarClickOnEmptySpaceArmsNoDragForALaterPressOnAButton()
        {
            ToolBar();
            StubPlatform.Window.WindowLeft = 100;
            StubPlatform.Window.WindowTop = 50;
            // A full click on empty space must not leave a drag armed. The later press on Save at
            // x 15 and the move to (30, 30) must leave the window where it was.
            StubPlatform.Input.Click(200, 15);
            StubPlatform.Input.Move(15, 15);
            StubPlatform.Input.Press();
            StubPlatform.Input.Move(30, 30);
            StubPlatform.Input.Release();
            Assert.Equal(100, StubPlatform.Window.WindowLeft);
            Assert.Equal(50, StubPlatform.Window.WindowTop);
        }
    }
}
