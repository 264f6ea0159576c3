// Stand-in for the platform back end: the OS window (title, cursor, position, drag thresholds) and an in-memory clipboard.
using System.Threading.Tasks;
using SimpleFramework;
using SimpleFramework.Input;

namespace PlatformStub
{
    /// <summary>
    /// Keeps what the framework sets on the window.
    /// </summary>
    public class StubWindowInterface : IWindowInterface
    {
        public string Title { get; set; } = "";

        public SCursorType CurrentCursor { get; private set; }

        public SCursorType Cursor { set { CurrentCursor = value; } }

        public double MinimumHorizontalDragDistance => 4;

        public double MinimumVerticalDragDistance => 4;

        public double WindowLeft { get; set; }

        public double WindowTop { get; set; }

        public StubClipboard Clipboard { get; } = new StubClipboard();

        public void ClipboardSetDataObject(object data, bool copy)
        {
            Clipboard.Text = data?.ToString();
        }

        public ClipboardDataObject ClipboardGetDataObject()
        {
            return Clipboard;
        }
    }

    /// <summary>
    /// Clipboard text held in memory; null when empty.
    /// </summary>
    public class StubClipboard : ClipboardDataObject
    {
        public string Text { get; set; }

        public override Task<string> GetTextDataAsync()
        {
            return Task.FromResult(Text);
        }

        public override Task<bool> GetTextDataPresentAsync()
        {
            return Task.FromResult(Text != null);
        }
    }
}
