using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using PlatformStub;
using SimpleFramework;
using SimpleFramework.Controls;
using SimpleFramework.Input;
using SimpleFramework.Media;
using SimpleFramework.Threading;
using Xunit;

namespace Tests
{
    [Collection("UI")]
    public class TextAndScrollTests
    {
        private static StubInputInterface Input => StubPlatform.Input;

        // A 100-wide text box at the top left: its text starts at 4 (margin 1 + padding 3).
        private static SimpleTextBox Box(MainSimpleWindow main, string text = "", SimpleHorizontalAlignment alignment = SimpleHorizontalAlignment.Left)
        {
            return StubPlatform.Invoke(() =>
            {
                var b = new SimpleTextBox { Width = 100, Text = text, HorizontalAlignment = alignment, VerticalAlignment = SimpleVerticalAlignment.Top };
                main.AddChild(b);
                StubPlatform.Graphics.SetSize(400, 300);
                return b;
            });
        }

        private static T Place<T>(MainSimpleWindow main, T element, double x, double y, double w, double h) where T : SimpleFrameworkElement
        {
            StubPlatform.Invoke(() => { main.AddChild(element); element.Redraw(new SPoint(x, y), new SSize(w, h)); });
            return element;
        }

        // The caret line's left edge: 4 plus 6 per character (Arial 12).
        private static string Caret() => Painted.Lines("Line").Single().Split(' ')[1].Split(',')[0];

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !StubPlatform.Invoke(condition); i++)
                Thread.Sleep(10);
        }

        [Fact]
        public void TextBoxEditsAtTheCaretAndRaisesItsEvents()
        {
            var main = StubPlatform.Start(400, 300, "Text");
            var box = Box(main);
            var texts = new List<string>();
            int focused = 0;
            box.TextChanged += (s, e) => texts.Add(e.NewText);
            box.GotKeyboardFocus += (s, e) => focused++;
            Input.Click(10, 10);
            Input.Type("abcd");
            Input.Key(SKey.Left);
            Input.Key(SKey.Left);
            Input.Type("X");
            Assert.Equal("22", Caret());
            Input.Key(SKey.Home);
            Input.Key(SKey.Delete);
            Input.Key(SKey.End);
            Input.Key(SKey.Back);
            Assert.Equal(new[] { "abcd", "abXcd", "bXcd", "bXc" }, texts);
            Input.Key(SKey.Left, SKey.LeftShift);
            Input.Key(SKey.Left, SKey.LeftShift);
            Assert.Equal("Rectangle 10,5.1 12x13.8", Painted.Lines("Rectangle").Single());
            Assert.Empty(Painted.Lines("Line"));
            Assert.Equal(1, focused);
            Assert.Contains("GlyphRun 4,7.8 18x8.4 \"bXc\"", StubPlatform.Paint());
        }

        [Fact]
        public void TextBoxLosingFocusClearsTheSelection()
        {
            var main = StubPlatform.Start(400, 300, "Text");
            Box(main, "abc");
            Place(main, new SimpleCheckBox { HorizontalAlignment = SimpleHorizontalAlignment.Left, VerticalAlignment = SimpleVerticalAlignment.Top }, 0, 40, 100, 20);
            Input.Click(10, 10);
            Input.Key(SKey.A, SKey.LeftCtrl);
            Assert.Contains("Rectangle 4,5.1 18x13.8", Painted.Lines("Rectangle"));
            Input.Click(5, 45);
            Assert.DoesNotContain("Rectangle 4,5.1 18x13.8", Painted.Lines("Rectangle"));
        }

        [Fact]
        public void TextBoxMouseDragSelectsAndAutoScrolls()
        {
            var main = StubPlatform.Start(400, 300, "Text");
            Box(main, new string('w', 30));
            Input.Move(16, 10);
            Input.Press();
            Assert.Equal("16", Caret());
            Input.Move(40, 10);
            Assert.Equal("Rectangle 16,5.1 24x13.8", Painted.Lines("Rectangle").Single());
            Input.Move(150, 10);
            WaitFor(() => Painted.Lines("GlyphRun").Single().StartsWith("GlyphRun -84,"));
            Input.Release();
            Assert.StartsWith("GlyphRun -84,", Painted.Lines("GlyphRun").Single());
            Assert.Equal("Rectangle -72,5.1 168x13.8", Painted.Lines("Rectangle").Single());
        }

        [Fact]
        public void TextBoxCutsCopiesAndPastesTheFirstLine()
        {
            var main = StubPlatform.Start(400, 300, "Text");
            var box = Box(main, "one two");
            Input.Click(10, 10);
            Input.Key(SKey.A, SKey.LeftCtrl);
            Input.Key(SKey.C, SKey.LeftCtrl);
            Assert.Equal("one two", StubPlatform.Window.Clipboard.Text);
            StubPlatform.Window.Clipboard.Text = null;
            Input.Key(SKey.X, SKey.LeftCtrl);
            Assert.Equal("one two", StubPlatform.Window.Clipboard.Text);
            Assert.Equal("", box.Text);
            StubPlatform.Window.Clipboard.Text = "first\r\nsecond";
            Input.Key(SKey.V, SKey.LeftCtrl);
            Assert.Equal("first", box.Text);
        }

        [Fact]
        public void TextBoxMovesAndDeletesByWord()
        {
            var main = StubPlatform.Start(400, 300, "Text");
            var box = Box(main, "ab cd ef");
            Input.Click(90, 10);
            Input.Key(SKey.Left, SKey.LeftCtrl);
            Assert.Equal("40", Caret());
            Input.Key(SKey.Left, SKey.LeftCtrl);
            Input.Key(SKey.Right, SKey.LeftCtrl);
            Assert.Equal("40", Caret());
            Input.Key(SKey.Delete, SKey.LeftCtrl);
            Assert.Equal("ab cd ", box.Text);
            Input.Key(SKey.Back, SKey.LeftCtrl);
            Assert.Equal("ab ", box.Text);
        }

        [Fact]
        public void TextBoxTypingReplacesTheSelection()
        {
            var main = StubPlatform.Start(400, 300, "Text");
            var box = Box(main, "hello");
            Input.Click(90, 10);
            Input.Key(SKey.Left, SKey.LeftShift, SKey.LeftCtrl);
            Input.Key(SKey.Right, SKey.LeftShift);
            Input.Type("J");
            Assert.Equal("hJ", box.Text);
        }

        [Fact]
        public void TextBoxPasteWithAnEmptyClipboardChangesNothing()
        {
            var main = StubPlatform.Start(400, 300, "Text");
            var box = Box(main, "keep");
            var errors = new System.IO.StringWriter();
            var console = Console.Error;
            StubPlatform.Window.Clipboard.Text = null;
            Input.Click(10, 10);
            Console.SetError(errors);
            Input.Key(SKey.V, SKey.LeftCtrl);
            // An empty clipboard string reads as no line at all.
            StubPlatform.Window.Clipboard.Text = "";
            Input.Key(SKey.V, SKey.LeftCtrl);
            StubPlatform.Invoke(() => Console.SetError(console));
            Assert.Equal("keep", box.Text);
            Assert.Equal("", errors.ToString());
        }

        [Fact]
        public void TextBoxCaretFollowsTheBoxWhenTheWindowWidens()
        {
            var main = StubPlatform.Start(400, 300, "Text");
            Box(main, "", SimpleHorizontalAlignment.Center);
            Input.Click(200, 10);
            Assert.Equal("153", Caret());
            StubPlatform.Graphics.SetSize(600, 300);
            Assert.Equal("253", Caret());
        }

        [Fact]
        public void TextBoxDropsInputWithAControlCharacter()
        {
            var main = StubPlatform.Start(400, 300, "Text");
            var box = Box(main, "ab");
            Input.Click(90, 10);
            Input.Type("c\r");
            Assert.Equal("ab", box.Text);
        }

        [Fact]
        public void ScrollBarStepsRepeatsAndDragsTheThumb()
        {
            var main = StubPlatform.Start(400, 300, "Scroll");
            var bar = Place(main, new SimpleScrollBar { Maximum = 100, ViewportSize = 100, SmallChange = 10, LargeChange = 50 }, 10, 10, 200, 18);
            var events = new List<string>();
            bar.Scroll += (s, e) => events.Add(e.ScrollEventType + " " + e.NewValue);
            Input.Move(50, 19);
            Input.Press();
            Input.Move(71, 19);
            Input.Release();
            Assert.Contains("Rectangle 47,10 84x18", Painted.Lines("Rectangle"));
            Input.Move(190, 19);
            Input.Press();
            Input.Release();
            Assert.Equal(new[] { "ThumbTrack 25", "LargeIncrement 75" }, events);
            Input.Move(15, 19);
            Input.Press();
            WaitFor(() => events.Count >= 5);
            Input.Release();
            int count = events.Count;
            Thread.Sleep(100);
            Assert.Equal(count, events.Count);
            Input.Press();
            WaitFor(() => events.Count > count + 1);
            Input.Leave();
            count = events.Count;
            Thread.Sleep(100);
            Input.Release();
            Assert.Equal(count, events.Count);
            Assert.Equal(new[] { "SmallDecrement 65", "SmallDecrement 55", "SmallDecrement 45" }, events.Skip(2).Take(3));
        }

        [Fact]
        public void ScrollBarClampsAtBothEnds()
        {
            var main = StubPlatform.Start(400, 300, "Scroll");
            var bar = Place(main, new SimpleScrollBar { Maximum = 100, ViewportSize = 100, Value = 5, SmallChange = 10 }, 10, 10, 200, 18);
            var events = new List<string>();
            bar.Scroll += (s, e) => events.Add(e.ScrollEventType + " " + e.NewValue);
            Input.Move(15, 19);
            Input.Press();
            Thread.Sleep(100);
            Input.Release();
            Input.Move(40, 19);
            Input.Press();
            Input.Move(390, 19);
            Input.Release();
            Assert.Equal(new[] { "SmallDecrement 0", "ThumbTrack 100" }, events);
            // A thumb click that never moved leaves no drag armed for a later button press.
            Input.Click(150, 19);
            Input.Move(15, 19);
            Input.Press();
            Input.Move(20, 19);
            Input.Release();
            Assert.DoesNotContain(events.Skip(2), e => e.StartsWith("ThumbTrack"));
        }

        private class Page : ScrollableFrameworkElement
        {
            public double Width = 150, Height = 80;
            public override double ViewportLeft { get; set; }
            public override double ViewportTop { get; set; }
            public override SSize ViewportSize { get; set; }
            public override double ViewportWidth => ViewportSize.Width;
            public override double ViewportHeight => ViewportSize.Height;
            public override double ContentWidth => Width;
            public override double ContentHeight => Height;
            protected override void OnDraw(SPoint o, SSize s, SPoint origin, SSize size) => ViewportSize = size;
        }

        [Fact]
        public void ScrollViewerShowsBarsOnOverflowAndClampsTheViewport()
        {
            var main = StubPlatform.Start(400, 300, "Viewer");
            var page = new Page();
            var viewer = Place(main, new SimpleScrollViewer { Child = page }, 0, 0, 200, 100);
            var deltas = new List<string>();
            page.Scroll += (s, e) => deltas.Add(e.ScrollEventType + " " + e.Delta);
            Assert.Empty(Painted.Lines("Rectangle"));
            page.Height = 500;
            StubPlatform.Invoke(() => viewer.Refresh());
            Assert.Equal("Rectangle 182,0 18x100", Painted.Lines("Rectangle").First());
            Input.Click(191, 95);
            Assert.Equal(10, page.ViewportTop);
            StubPlatform.Invoke(() => viewer.ScrollVertical(1000));
            Assert.Equal(400, page.ViewportTop);
            Assert.Equal(new[] { "Vertical -10", "Vertical -390" }, deltas);
            viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            StubPlatform.Invoke(() => { viewer.Refresh(); viewer.ScrollVertical(100); });
            Assert.Contains("Rectangle 0,82 182x18", Painted.Lines("Rectangle"));
            Assert.Equal(418, page.ViewportTop);
        }

        [Fact]
        public void TabControlWrapsHighlightsAndSelects()
        {
            var main = StubPlatform.Start(400, 300, "Tabs");
            var tabs = new SimpleTabControl();
            var items = "One Two Three Four Five Six".Split(' ').Select(h => new SimpleTabItem { Header = h }).ToArray();
            var selected = new List<string>();
            string changed = null;
            foreach (var item in items)
            {
                tabs.AddTab(item);
                item.Selected += (s, e) => selected.Add(((SimpleTabItem)s).Header);
            }
            tabs.SelectionChanged += (s, e) => changed = ((SimpleTabItem)e.OldItem).Header + ">" + ((SimpleTabItem)e.NewItem).Header;
            Place(main, tabs, 0, 0, 200, 150);
            Assert.Contains("Text 8,31.68 16.5x12.65 \"Six\"", Painted.Lines("Text"));
            Input.Move(50, 14);
            Assert.Equal(2, Painted.Lines("Text").Count(l => l.EndsWith("\"Two\"")));
            Input.Press();
            Input.Release();
            Assert.Equal("One>Two", changed);
            Assert.Same(items[1], tabs.SelectedItem);
            StubPlatform.Invoke(() => tabs.RemoveTab(items[1]));
            Assert.Same(items[0], tabs.SelectedItem);
            StubPlatform.Invoke(() => tabs.RemoveTab(items[0]));
            Assert.Same(items[2], tabs.SelectedItem);
            Assert.Equal(new[] { "Two", "One", "Three" }, selected);
        }

        [Fact]
        public void PopupDrawsTitleAndBodyOnAShadowedBoxSizedToTheText()
        {
            var main = StubPlatform.Start(400, 300, "Popup");
            var popup = Place(main, new SimplePopup { Left = 10, Top = 20, Title = "Hi", Body = "There you" }, 0, 0, 400, 300);
            Assert.Equal("RoundedRectangle 10,20 55.5x37.6\nText 13,23 13x14.95 \"Hi\"\nText 13,39.95 49.5x12.65 \"There you\"\n", StubPlatform.Paint());
            var shadow = ((StubContainerVisual)popup.ContainerVisual).Layers[0].Cast<StubDrawingVisual>().Single(v => v.Effect != null);
            Assert.Equal(3, ((StubDropShadowEffect)shadow.Effect).ShadowDepth);
        }

        [Fact]
        public void DispatcherTimerTicksAndRendersUntilStopped()
        {
            var main = StubPlatform.Start(400, 300, "Timer");
            var timer = new SimpleDispatcherTimer { Interval = TimeSpan.FromMilliseconds(20) };
            // A render first clears any request left by earlier tests, so only ticks ask for one.
            int ticks = 0, start = StubPlatform.Invoke(() => { SimpleGraphicsManager.Current.Render(); return StubPlatform.Graphics.InvalidateCount; });
            timer.Tick += (s, e) => { ticks++; main.Invalidate(); };
            var run = StubPlatform.Invoke(() => timer.Start());
            WaitFor(() => ticks >= 3);
            StubPlatform.Invoke(() => timer.Stop());
            Assert.True(run.Wait(2000));
            int stopped = ticks;
            Thread.Sleep(60);
            Assert.Equal(stopped, ticks);
            Assert.Equal(ticks, StubPlatform.Graphics.InvalidateCount - start);
            // Started again at once after a stop, only the new loop keeps running.
            run = StubPlatform.Invoke(() => timer.Start());
            var again = StubPlatform.Invoke(() => { timer.Stop(); return timer.Start(); });
            Assert.True(run.Wait(2000));
            StubPlatform.Invoke(() => timer.Stop());
            Assert.True(again.Wait(2000));
        }

        public class NoCourier : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) =>
                args.Length == 1 && "Courier New".Equals(args[0]) ? null : method.Invoke(StubPlatform.Graphics, args);
        }

        [Fact]
        public void DarkThemeColoursNewControlsAndAMissingFontIsAnError()
        {
            var main = StubPlatform.Start(400, 300, "Theme");
            try
            {
                StubPlatform.Invoke(() => Theme.Current = new DefaultTheme(true));
                Assert.True(Theme.Current.DarkBackground);
                var panel = Place(main, new SimplePanel(), 0, 0, 50, 50);
                var box = Box(main, "dark");
                var fill = ((StubDrawingVisual)((StubContainerVisual)panel.ContainerVisual).Layers[0][0]).Calls[0].Brush;
                Assert.Equal(SColor.FromRgb(80, 80, 80), ((SSolidColorBrush)fill).Color);
                var text = ((StubContainerVisual)box.ContainerVisual).Layers[2].Cast<StubDrawingVisual>().Single().Calls[0].Brush;
                Assert.Equal(SBrushes.Silver.Color, ((SSolidColorBrush)text).Color);
                StubPlatform.Invoke(() => GraphicsInterface.Current = DispatchProxy.Create<IGraphicsInterface, NoCourier>());
                Assert.Throws<InvalidOperationException>(() => StubPlatform.Invoke(() => new DefaultTheme(false)));
            }
            finally
            {
                StubPlatform.Invoke(() => { GraphicsInterface.Current = StubPlatform.Graphics; Theme.Current = new DefaultTheme(false); });
            }
        }
    }
}
