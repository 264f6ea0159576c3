using System;
using System.Collections.Generic;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// This class defines the characteristics of a column of a table.
    /// </summary>
    internal class TableColumn
    {
        internal enum SortOrder
        {
            None,
            Ascending,
            Descending
        }
        /// <summary>
        /// Width of the column in this data model
        /// </summary>
        internal double Width;

        /// <summary>
        /// Title of the column
        /// </summary>
        internal string HeaderTitle;

        /// <summary>
        /// Visible or not
        /// </summary>
        internal bool Visible;


        /// <summary>
        /// Set the horizontal alignment of the title, this value does not effect the data, and the data
        /// alignment will be default to the left alignment, to change the data alignment use the CellStyle
        /// class to override the default.
        /// </summary>
        internal ColumnHorizontalAlignment DefaultHeaderAlignment;

        /// <summary>
        /// Default alignment of the data in this column. This default value can be overridden by instances
        /// of CellStyle class for a particular cell in the table. The value can be left, right or center
        /// </summary>
        internal ColumnHorizontalAlignment DefaultAlignment;
        
        /// <summary>
        /// Rounded to whole device pixels, like Width, so column edges line up with pixel
        /// boundaries.
        /// </summary>
        internal  double MinWidth = SimpleFramework.Media.SimpleGraphicsInterface.RoundToExactPixelsX(10);

        internal int Index;

        internal SortOrder Sorted = SortOrder.None;
        internal bool ExpandToContentWidth = false;
        internal bool Sortable = true;

        /// <summary>
        /// The value filters set on this column through the filter options window; a row's value
        /// is looked up in each.
        /// </summary>
        internal List<Dictionary<string, FilterRow>> Filters = new List<Dictionary<string, FilterRow>>();

        internal bool IsFiltered => Filters.Count > 0;
        internal TableColumn(string title, double width, bool visible,
             ColumnHorizontalAlignment headerAlignment, ColumnHorizontalAlignment alignment, int index)
        {
            HeaderTitle = title;
            // Widths are rounded to whole device pixels so column edges, and sums of widths, fall
            // on pixel boundaries.
            Width = SimpleFramework.Media.SimpleGraphicsInterface.RoundToExactPixelsX(width);
            Visible = visible;
            DefaultHeaderAlignment = headerAlignment;
            DefaultAlignment = alignment;
            Index=index;
        }

        public TableColumn(string title, double width, int index) : this(title, width, true,
            ColumnHorizontalAlignment.Center, ColumnHorizontalAlignment.Left, index)
        {
        }
    }
    internal abstract class TableDataSource
    {
        internal abstract ColumnSet ColumnSet { get; }
        internal abstract RowSet[] RowSets { get; }

        internal virtual void SortColumn(int columnIndex, TableColumn.SortOrder sortOrder) { }
    }
    /// <summary>
    /// TableWidth is the sum of visible column widths, computed only once here. Code that changes a
    /// width or Visible must adjust TableWidth itself, as the body does when it grows a column.
    /// </summary>
    internal class ColumnSet
    {
        internal TableColumn[] Columns { get; private set; }
        internal double TableWidth { get; set; }

        internal ColumnSet(TableColumn[] columns)
        {
            Columns = columns;
            UpdateTableWidth();
        }

        private void UpdateTableWidth()
        {
            double width = 0;
            foreach (TableColumn tc in Columns)
            {
                if (tc.Visible)
                    width += tc.Width;
            }
            TableWidth = width;
        }
    }
}
