namespace SimpleFramework.Controls
{
    /// <summary>
    /// Icons used by the table's filter options window.
    /// </summary>
    internal static class TableImageResources
    {
        internal static GeometryImage SortAscending { get; }

        internal static GeometryImage SortDescending { get; }

        internal static GeometryImage DeleteFilter2026 { get; }
    }
}
