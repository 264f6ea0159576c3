using SimpleFramework.Input;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// A table item that reacts to a click on it.
    /// </summary>
    internal interface IClickable
    {
        void OnClick(SimpleRoutedEventArgs args);
    }
}
