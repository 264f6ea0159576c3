namespace SimpleFramework.Controls
{
    /// <summary>
    /// Icons used by the table's filter options window. Their art is missing, so each is a blank
    /// 16x16 placeholder that keeps the icon's place in the layout.
    /// </summary>
    internal static class TableImageResources
    {
        internal static GeometryImage SortAscending { get; } = new GeometryImage(new SSize(16, 16), "Sort ascending");

        internal static GeometryImage SortDescending { get; } = new GeometryImage(new SSize(16, 16), "Sort descending");

        internal static GeometryImage DeleteFilter { get; } = new GeometryImage(new SSize(16, 16), "Delete filter");
    }
}
