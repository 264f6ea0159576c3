using SimpleFramework.Input;

namespace SimpleFramework
{
    /// <summary>
    /// Window back end that a platform layer implements and assigns to WindowInterface.Current:
    /// the OS window's title, cursor, position, drag thresholds and clipboard.
    /// </summary>
    public interface IWindowInterface
    {
        string Title { get; set; }

        SCursorType Cursor { set; }

        double MinimumHorizontalDragDistance { get; }

        double MinimumVerticalDragDistance { get; }

        /// <summary>
        /// Screen position of the OS window.
        /// </summary>
        double WindowLeft { get; set; }

        double WindowTop { get; set; }

        void ClipboardSetDataObject(object data, bool copy);

        ClipboardDataObject ClipboardGetDataObject();
    }
}
