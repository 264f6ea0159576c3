namespace SimpleFramework.Controls
{
    /// <summary>
    /// Horizontal placement of content inside a table cell.
    /// </summary>
    internal enum ColumnHorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// When a scroll viewer shows a scroll bar: always, or only while the content overflows.
    /// </summary>
    internal enum ScrollBarVisibility
    {
        AutoCollapse,
        Visible
    }

    /// <summary>
    /// Cause of a scroll bar's scroll event.
    /// </summary>
    public enum SimpleScrollbarEventType
    {
        SmallDecrement,
        SmallIncrement,
        LargeDecrement,
        LargeIncrement,
        ThumbTrack,
        ThumbRelease,
        First,
        Last,
        EndScroll
    }

    /// <summary>
    /// Kind of menu a menu collection is shown as.
    /// </summary>
    internal enum MenuType
    {
        ContextMenu,
        ComboBox,
        FileMenu
    }

    /// <summary>
    /// Whether table cells can be selected.
    /// </summary>
    internal enum TableSelectionMode
    {
        ByCell,
        NotSelectable
    }

    /// <summary>
    /// Z-index layers of a virtual canvas; values match the z-index constants in VirtualTable.
    /// </summary>
    internal enum VirtualCanvasLayers
    {
        Background = 0,
        FrozenBackground = 1,
        Cell = 2,
        SelectionEffect = 3
    }

    /// <summary>
    /// Look of a border's outline.
    /// </summary>
    public enum BorderStyle
    {
        None,
        Single,
        UpDown
    }

    /// <summary>
    /// Unit of a grid row height or column width: fixed pixels or a share of the leftover space.
    /// </summary>
    internal enum SimpleGridUnitType
    {
        Pixel,
        Star
    }
}
