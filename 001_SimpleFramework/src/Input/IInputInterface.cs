using System;

namespace SimpleFramework.Input
{
    /// <summary>
    /// Input back end that a platform layer implements and assigns to InputInterface.Current:
    /// the mouse position and button state, and the raw mouse, keyboard, text and drop events.
    /// </summary>
    public interface IInputInterface
    {
        /// <summary>
        /// Mouse position in canvas coordinates.
        /// </summary>
        SPoint GetMousePosition();

        SimpleMouseButtonState MouseLeftButtonState { get; }

        event EventHandler<SimpleKeyEventArgs> KeyDown;

        event EventHandler<SimpleKeyEventArgs> KeyUp;

        event EventHandler<SimpleTextCompositionEventArgs> TextInput;

        event EventHandler<SimpleMouseEventArgs> MouseLeave;

        event EventHandler<SimpleMouseWheelEventArgs> MouseWheel;

        event EventHandler<SimpleMouseEventArgs> MouseMove;

        event EventHandler<SimpleMouseButtonEventArgs> MouseUp;

        event EventHandler<SimpleMouseButtonEventArgs> MouseDown;

        event EventHandler<SimpleDragEventArgs> Drop;
    }
}
