namespace SimpleFramework.Input
{
    /// <summary>
    /// Mouse pointer shape an element asks for while the mouse is over it.
    /// </summary>
    public enum SCursorType
    {
        Default,
        Hand,
        IBeam,
        SizeWE,
        SizeNS,
        SizeNWSE,
        SizeNESW
    }

    /// <summary>
    /// Whether a mouse button is up or down.
    /// </summary>
    public enum SimpleMouseButtonState
    {
        Released,
        Pressed
    }

    /// <summary>
    /// Mouse button that changed state in a button event.
    /// </summary>
    public enum SMouseButton
    {
        Left,
        Middle,
        Right
    }

    /// <summary>
    /// Kind of mouse input the input manager routes to the element tree.
    /// </summary>
    internal enum MouseInput
    {
        MouseMove,
        MouseDown,
        MouseUp,
        MouseScroll
    }

    /// <summary>
    /// Kind of keyboard input the input manager routes to the element tree.
    /// </summary>
    internal enum KeyboardInput
    {
        KeyDown,
        KeyUp
    }

    /// <summary>
    /// Keyboard keys the framework reacts to; Prior and Next are Page Up and Page Down.
    /// </summary>
    public enum SKey
    {
        A,
        C,
        V,
        X,
        Y,
        Z,
        Add,
        Subtract,
        OemPlus,
        OemMinus,
        Back,
        Tab,
        Return,
        Escape,
        Space,
        Prior,
        Next,
        End,
        Home,
        Left,
        Up,
        Right,
        Down,
        Insert,
        Delete,
        LeftShift,
        RightShift,
        LeftCtrl,
        RightCtrl,
        LeftAlt,
        RightAlt
    }
}
