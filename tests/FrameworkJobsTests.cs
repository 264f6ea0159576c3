using System;
using System.Collections.Generic;
using System.Linq;
using PlatformStub;
using SimpleFramework;
using SimpleFramework.Controls;
using SimpleFramework.Input;
using SimpleFramework.Media;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs J1-J10 of the framework, run through the platform stand-in: build, lay out, inject
    /// input, then check events, properties or the painted output.
    /// </summary>
    [Collection("UI")]
    public class FrameworkJobsTests
    {
        /// <summary>
        /// Adds the element built on the UI thread to the main window and lays the window out.
        /// </summary>
        private static T Add<T>(MainSimpleWindow main, Func<T> build) where T : SimpleFrameworkElement
        {
            // SetSize with the current window size lays the window out again, so the new element
            // has its bounds before any input or paint check.
            return StubPlatform.Invoke(() =>
            {
                T element = build();
                main.AddChild(element);
                StubPlatform.Graphics.SetSize(main.WindowSize.Width, main.WindowSize.Height);
                return element;
            });
        }

        /// <summary>
        /// The drawing calls an element recorded in its bottom layer.
        /// </summary>
        private static List<DrawingCall> Calls(SimpleFrameworkElement element)
        {
            // Only drawing visuals in layer 0 are read, so the calls of child elements, which sit
            // in their own container visuals, are left out.
            return StubPlatform.Invoke(() => ((StubContainerVisual)element.ContainerVisual).Layers[0]
                .OfType<StubDrawingVisual>().SelectMany(v => v.Calls).ToList());
        }

        [Fact]
        public void J1_MainWindowResizeRedrawsChildrenAndKeepsTitle()
        {
            var main = StubPlatform.Start(400, 300, "First");
            Add(main, () => new SimplePanel());
            StubPlatform.Invoke(() => main.Title = "Second");
            StubPlatform.Graphics.SetSize(500, 200);

            Assert.Equal("Second", StubPlatform.Window.Title);
            Assert.Equal(new SSize(500, 200), main.WindowSize);
            // A SimplePanel with no size set fills the whole resized window.
            Assert.Contains("Rectangle 0,0 500x200\n", StubPlatform.Paint());
        }

        [Fact]
        public void J2_InputBubblesTracksHoverCaptureFocusAndCursor()
        {
            var main = StubPlatform.Start(400, 300, "Input");
            var log = new List<string>();
            SimplePanel inner = null;
            var outer = Add(main, () =>
            {
                var o = new SimplePanel();
                // A margin of 10 with left and top alignment puts inner at 10..60 on both axes:
                // (20,20) is inside it and (100,100) is not.
                inner = new SimplePanel { Width = 50, Height = 50, Margin = new SimpleThickness(10), HorizontalAlignment = SimpleHorizontalAlignment.Left, VerticalAlignment = SimpleVerticalAlignment.Top, Cursor = SCursorType.Hand };
                o.AddChild(inner);
                return o;
            });
            foreach (var (name, el) in new[] { ("inner", inner), ("outer", outer) })
            {
                el.MouseDown += (s, e) => log.Add(name + " down");
                el.MouseMove += (s, e) => log.Add(name + " move");
                el.MouseEnter += (s, e) => log.Add(name + " enter");
                el.MouseLeave += (s, e) => log.Add(name + " leave");
                el.KeyDown += (s, e) => log.Add(name + " key " + e.Key);
            }

            StubPlatform.Input.Move(20, 20);
            Assert.Equal(SCursorType.Hand, StubPlatform.Window.CurrentCursor);
            StubPlatform.Input.Press();
            StubPlatform.Input.Release();
            StubPlatform.Input.Move(100, 100);
            Assert.Equal(SCursorType.Default, StubPlatform.Window.CurrentCursor);
            // Reading the log: the first move reaches inner and bubbles to outer, and then both
            // get enter events. The press bubbles the same way, the release logs nothing, and the
            // move to (100,100) reaches outer only and makes inner leave.
            Assert.Equal(new[] { "inner move", "outer move", "inner enter", "outer enter", "inner down", "outer down", "outer move", "inner leave" }, log);

            log.Clear();
            // While inner holds the capture, the move to (200,200), outside inner, is logged by
            // inner only. The key press after the release follows keyboard focus, so it goes to
            // inner first and then bubbles to outer.
            StubPlatform.Invoke(() => { inner.CaptureMouse(); inner.SetKeyboardFocus(); });
            StubPlatform.Input.Move(200, 200);
            StubPlatform.Invoke(() => inner.ReleaseMouseCapture());
            StubPlatform.Input.Key(SKey.A);
            Assert.Equal(new[] { "inner move", "inner key A", "outer key A" }, log);
        }

        [Fact]
        public void J3_DroppedFilesReachTheElementUnderThePointThenItsAncestors()
        {
            var main = StubPlatform.Start(400, 300, "Drop");
            var received = new List<(string, IFile[])>();
            SimplePanel inner = null;
            var outer = Add(main, () =>
            {
                var o = new SimplePanel();
                inner = new SimplePanel { Width = 50, Height = 50, HorizontalAlignment = SimpleHorizontalAlignment.Left, VerticalAlignment = SimpleVerticalAlignment.Top };
                o.AddChild(inner);
                return o;
            });
            inner.Drop += (s, e) => received.Add(("inner", e.GetFiles()));
            outer.Drop += (s, e) => received.Add(("outer", e.GetFiles()));
            var file = new DiskFile("/tmp/dropped.txt");

            // (25,25) lies inside inner's 50x50 box at the top left, so the drop reaches inner and
            // then outer with the same file object.
            StubPlatform.Input.DropFiles(25, 25, file);

            Assert.Equal(new[] { "inner", "outer" }, received.Select(r => r.Item1));
            Assert.Same(file, received[0].Item2.Single());
        }

        [Fact]
        public void J4_ModalWindowShowsMovesResizesAndClosesWithEscape()
        {
            var main = StubPlatform.Start(800, 600, "Modal");
            int clicksBehind = 0;
            // This counts clicks that reach the panel behind the modal window; the count must stay
            // 0.
            Add(main, () => new SimplePanel()).MouseDown += (s, e) => clicksBehind++;
            var events = new List<string>();
            var window = StubPlatform.Invoke(() =>
            {
                var w = new SimpleWindow(main);
                w.Shown += (s, e) => events.Add("shown");
                w.Closed += (s, e) => events.Add("closed " + e.WindowResult);
                var child = new SimplePanel { Width = 50, Height = 50, HorizontalAlignment = SimpleHorizontalAlignment.Left, VerticalAlignment = SimpleVerticalAlignment.Top };
                child.MouseDown += (s, e) => e.Handled = true;
                w.AddChild(child);
                Assert.True(w.Show());
                return w;
            });
            // The 300x300 window is centred in 800x600: (800-300)/2 = 250 and (600-300)/2 = 150.
            Assert.Contains("RoundedRectangle 250,150 300x300\n", StubPlatform.Paint());
            StubPlatform.Input.Click(10, 10);
            Assert.Equal(0, clicksBehind);

            // A drag from (400,300) to (420,310) moves the window by the same 20,10, from 250,150
            // to 270,160.
            StubPlatform.Input.Move(400, 300);
            StubPlatform.Input.Press();
            StubPlatform.Input.Move(420, 310);
            StubPlatform.Input.Release();
            Assert.Contains("RoundedRectangle 270,160 300x300\n", StubPlatform.Paint());

            // x = 570 is the window's right edge (270 + 300), where the cursor becomes SizeWE;
            // dragging 50 to the right widens it to 350.
            StubPlatform.Input.Move(570, 300);
            Assert.Equal(SCursorType.SizeWE, StubPlatform.Window.CurrentCursor);
            StubPlatform.Input.Press();
            StubPlatform.Input.Move(620, 300);
            StubPlatform.Input.Release();
            Assert.Contains("RoundedRectangle 270,160 350x300\n", StubPlatform.Paint());

            // A click that moved nothing leaves no move armed for a later press that a child takes.
            StubPlatform.Input.Click(400, 300);
            // (280,170) is 10,10 inside the window and lands on the child, whose MouseDown sets
            // Handled, so the window must not move.
            StubPlatform.Input.Move(280, 170);
            StubPlatform.Input.Press();
            StubPlatform.Input.Move(290, 170);
            StubPlatform.Input.Release();
            Assert.Contains("RoundedRectangle 270,160 350x300\n", StubPlatform.Paint());

            StubPlatform.Input.Key(SKey.Escape);
            // Escape closes the window with Cancel, Closed fires once after Shown, and the window
            // is no longer painted.
            Assert.Equal(new[] { "shown", "closed Cancel" }, events);
            Assert.Equal(WindowResult.Cancel, window.CloseResult);
            Assert.DoesNotContain("RoundedRectangle 270,160", StubPlatform.Paint());
        }

        [Fact]
        public void ModalWindowKeepsKeyboardFocusWhenTheMainWindowIsResized()
        {
            var main = StubPlatform.Start(400, 300, "Modal");
            var window = StubPlatform.Invoke(() =>
            {
                var w = new SimpleWindow(main);
                w.Show();
                return w;
            });
            // Resizing the main window while the modal is shown must leave keyboard focus on the
            // modal, so Escape still reaches it and closes it.
            StubPlatform.Graphics.SetSize(500, 200);
            StubPlatform.Input.Key(SKey.Escape);
            Assert.Equal(WindowResult.Cancel, window.CloseResult);
        }

        [Fact]
        public void J5_PanelBorderAndGroupBoxPlaceTheirContent()
        {
            var main = StubPlatform.Start(400, 300, "Layout");
            Add(main, () =>
            {
                var panel = new SimplePanel { Margin = new SimpleThickness(10) };
                var group = new SimpleGroupBox { Header = "Grp" };
                group.AddChild(new SimpleLabel { Text = "x" });
                panel.AddChild(new SimpleBorder { Width = 100, Height = 60, Thickness = 2, Padding = new SimpleThickness(3), BorderStyle = BorderStyle.UpDown, HorizontalAlignment = SimpleHorizontalAlignment.Left, VerticalAlignment = SimpleVerticalAlignment.Top, Child = group });
                return panel;
            });

            string paint = StubPlatform.Paint();
            // The panel spans 400 - 2×10 by 300 - 2×10.
            Assert.Contains("Rectangle 10,10 380x280\n", paint);           // panel inside its margin
            Assert.Contains("Rectangle 10,10 2x60\n", paint);              // border's left strip
            Assert.Contains("Rectangle 108,10 2x60\n", paint);             // border's right strip
            // The group box is inset by thickness 2 plus padding 3: it starts at 10 + 5 = 15 and
            // spans 100 - 10 by 60 - 10.
            Assert.Contains("RoundedRectangle 15,15 90x50\n", paint);      // group box inside thickness + padding
            // "Grp" is 3 characters × 6 = 18 wide.
            Assert.Contains("Text 27,6.1 18x13.8 \"Grp\"\n", paint);       // header on the top line
            Assert.Contains("Text 23,23 6x13.8 \"x\"\n", paint);           // child inside the group box padding
        }

        [Fact]
        public void J6_TextBlockTrimsToItsWidthAndLabelToOneLine()
        {
            var main = StubPlatform.Start(400, 300, "Text");
            Add(main, () =>
            {
                var panel = new SimplePanel { Width = 50, HorizontalAlignment = SimpleHorizontalAlignment.Left };
                panel.AddChild(new SimpleTextBlock { Text = "Hello world", Trimming = SimpleTextTrimming.CharacterEllipsis, MaxLineCount = 1 });
                panel.AddChild(new SimpleLabel { Text = "First line\nSecond" });
                return panel;
            });

            string paint = StubPlatform.Paint();
            // The text block draws at 1,1, which leaves 48 of the panel's 50. At 5.5 a character,
            // "Hello w…" is 8 × 5.5 = 44, while one more letter would need 49.5.
            Assert.Contains("Text 1,1 44x12.65 \"Hello w\u2026\"\n", paint);
            // The label is cut only at its line break: "First line…" is 11 × 6 = 66, wider than
            // the 50-wide panel.
            Assert.Contains("Text 0,0 66x13.8 \"First line\u2026\"\n", paint);

            // Text taller than its container is clipped to the container's inner area.
            var block = Add(main, () => new SimpleTextBlock { Text = "a\nb\nc", MaxLineCount = 3, VerticalAlignment = SimpleVerticalAlignment.Bottom });
            StubPlatform.Invoke(() => block.Redraw(new SPoint(100, 100), new SSize(50, 20)));
            // The clip is the 50x20 box inset by 1 on each side, in the block's own coordinates.
            Assert.Equal(new SRect(1, 1, 48, 18), ((StubGeometry)block.ContainerVisual.VisualClip).Bounds);
        }

        [Fact]
        public void J7_HyperlinkShowsTextAndHandCursorOnHover()
        {
            var main = StubPlatform.Start(400, 300, "Link");
            var link = Add(main, () => new SimpleTextHyperlink(
                new SimpleFormattedText("link", Theme.Current.Culture, Theme.Current.DefaultGlyphTypeface, 12), "https://example.org", SBrushes.Blue));

            // "link" is 4 × 6 = 24 wide.
            Assert.Contains("Text 0,0 24x13.8 \"link\"\n", StubPlatform.Paint());
            StubPlatform.Input.Move(5, 5);
            Assert.True(link.IsMouseOver);
            Assert.Equal(SCursorType.Hand, StubPlatform.Window.CurrentCursor);
            StubPlatform.Input.Move(100, 100);
            Assert.False(link.IsMouseOver);
            Assert.Equal(SCursorType.Default, StubPlatform.Window.CurrentCursor);
        }

        [Fact]
        public void J8_GeometryImageScalesToItsBoxAndFadesWhenDisabled()
        {
            var main = StubPlatform.Start(400, 300, "Image");
            SimpleImage MakeImage(bool enabled, double left)
            {
                var icon = new GeometryImage(new SSize(10, 10), "icon");
                icon.AddDrawing("Red", "M0,0 L10,0 10,10 0,10Z");
                return new SimpleImage { Image = icon, Width = 20, Height = 20, Enabled = enabled, Margin = new SimpleThickness(left, 0, 0, 0) };
            }
            var enabled = Add(main, () => MakeImage(true, 0));
            var disabled = Add(main, () => MakeImage(false, 50));

            string paint = StubPlatform.Paint();
            // The 10x10 icon is scaled into each 20x20 box; the disabled image sits 50 to the
            // right because of its left margin.
            Assert.Contains("Geometry 0,0 20x20\n", paint);
            Assert.Contains("Geometry 50,0 20x20\n", paint);
            Assert.Equal(SColor.FromArgb(255, 255, 0, 0), ((SSolidColorBrush)Calls(enabled).Single().Brush).Color);
            // The disabled image draws the same red at alpha 38 instead of 255.
            Assert.Equal(SColor.FromArgb(38, 255, 0, 0), ((SSolidColorBrush)Calls(disabled).Single().Brush).Color);
        }

        [Fact]
        public void J9_ButtonClicksAndHighlightsOnHover()
        {
            var main = StubPlatform.Start(400, 300, "Button");
            int clicks = 0;
            var button = Add(main, () =>
            {
                var b = new SimpleButton { Label = "OK", Width = 60, Height = 22, HorizontalAlignment = SimpleHorizontalAlignment.Left };
                b.Click += (s, e) => clicks++;
                return b;
            });
            string paint = StubPlatform.Paint();
            Assert.Contains("RoundedRectangle 0,0 60x22\n", paint);
            // "OK" is 12 wide, centred in 60 at (60-12)/2 = 24; vertically (22-13.8)/2 = 4.1.
            Assert.Contains("Text 24,4.1 12x13.8 \"OK\"\n", paint);

            StubPlatform.Input.Move(10, 10);
            // The button's first drawing call is its background: the hover brush while the pointer
            // is over it, and the toolbar background otherwise.
            Assert.Same(Theme.Current.TabHoverBrush, Calls(button)[0].Brush);
            StubPlatform.Input.Click(10, 10);
            Assert.Equal(1, clicks);
            StubPlatform.Input.Move(100, 100);
            Assert.Same(Theme.Current.ToolbarBackground, Calls(button)[0].Brush);

            StubPlatform.Invoke(() => button.IsEnabled = false);
            StubPlatform.Input.Click(10, 10);
            // A disabled button ignores the click, so the count stays 1.
            Assert.Equal(1, clicks);
            StubPlatform.Invoke(() => { button.IsVisible = false; button.Refresh(); });
            // A hidden button records no drawing calls once it is refreshed.
            Assert.Empty(Calls(button));
        }

        [Fact]
        public void J10_CheckBoxTogglesByMouseSpacePlusAndMinus()
        {
            var main = StubPlatform.Start(400, 300, "Check");
            var changes = new List<bool>();
            var box = Add(main, () =>
            {
                var c = new SimpleCheckBox { Label = "Opt", HorizontalAlignment = SimpleHorizontalAlignment.Left, VerticalAlignment = SimpleVerticalAlignment.Top };
                c.CheckChanged += (s, e) => changes.Add(((SimpleCheckBox)s).IsChecked);
                return c;
            });
            // The label starts at x = 20, to the right of the box.
            Assert.Contains("Text 20,0.1 18x13.8 \"Opt\"\n", StubPlatform.Paint());

            StubPlatform.Input.Click(25, 5);                // on the label: the hit area covers it
            // The checked state paints an 18x18 check mark at -2,-2.
            Assert.Contains("Geometry -2,-2 18x18\n", StubPlatform.Paint());
            foreach (var key in new[] { SKey.Space, SKey.Add, SKey.Subtract, SKey.OemPlus, SKey.OemMinus })
                StubPlatform.Input.Key(key);
            // The click gives the first true; the five keys that follow each give one more change,
            // so the log alternates and ends on false, with no check mark painted.
            Assert.Equal(new[] { true, false, true, false, true, false }, changes);
            Assert.False(box.IsChecked);
            Assert.DoesNotContain("Geometry", StubPlatform.Paint());
        }
    }
}
