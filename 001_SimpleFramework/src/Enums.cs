namespace SimpleFramework
{
    /// <summary>
    /// Horizontal placement of an element inside the width its container gives it.
    /// </summary>
    public enum SimpleHorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }

    /// <summary>
    /// Vertical placement of an element inside the height its container gives it.
    /// </summary>
    public enum SimpleVerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }

    /// <summary>
    /// How a window was closed; None until a result is set.
    /// </summary>
    public enum WindowResult
    {
        None,
        OK,
        Cancel
    }

    /// <summary>
    /// Edge or corner of a rectangle that is hit or dragged for resizing; None when there is none.
    /// </summary>
    public enum RectEdge
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    /// <summary>
    /// Direction of a scroll raised by a scrollable element.
    /// </summary>
    public enum ScrollableElementEventType
    {
        Vertical,
        Horizontal
    }
}
