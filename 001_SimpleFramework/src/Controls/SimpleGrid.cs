using SimpleFramework.Media;


namespace SimpleFramework.Controls
{
    // Holds outside spacing of a cell
    internal class CellProperties
    {
        /// <summary>
        /// Spans default to 1, so an unset cell takes a single row and column.
        /// </summary>
        internal int ColSpan { get; set; } = 1;
        internal int RowSpan { get; set; } = 1;
        internal double toppadding = 0;
        internal double bottompadding = 0;
        internal double leftpadding = 0;
        internal double rightpadding = 0;
    }

    internal class SimpleGridLength
    {
        internal double Value;
        internal SimpleGridUnitType GridUnitType;
        internal SimpleGridLength(double value)
        {
            Value = value;
        }
        internal SimpleGridLength(double value, SimpleGridUnitType unitType)
        {
            Value = value;
            GridUnitType = unitType;
        }
    }

    // Will hold rows and columns definitions.
    internal class RowColDef
    {
        /// <summary>
        /// Default length is 1 star, an equal share of leftover space.
        /// </summary>
        internal SimpleGridLength Length = new SimpleGridLength(1, SimpleGridUnitType.Star);
        internal double MinLength = 0;
        internal double ActualLength = 0;
        /// <summary>
        /// A negative MaxLength means no upper bound; 0 would cap the length at zero.
        /// </summary>
        public double MaxLength = -1; // unlimited
    }


    /// <summary>
    /// Lays out child elements in rows and columns of pixel or star lengths.
    /// </summary>
    internal class SimpleGrid : SimpleFrameworkElement
    {
        internal SimpleGrid(int rows, int columns)
        {
        }

        internal void SetColWidth(int col, double width, SimpleGridLength length)
        {
        }

        internal void SetRowHeight(int row, double height, SimpleGridLength length)
        {
        }

        internal void SetCellContent(int row, int col, SimpleFrameworkElement element)
        {
        }

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
        }
    }

    /// <summary>
    /// Base of the grid splitters: a bar of the given brush and thickness.
    /// </summary>
    internal class SimpleGridSplitter : SimpleFrameworkElement
    {
        internal SimpleGridSplitter(SBrush backgroundBrush, double thickness, bool isHorizontal)
        {
        }

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
        }
    }

    //  Grid splitter, in a actual UI framework such as WPF, these would have stylable templates. Here we just cook something up using user-supplied resources (brush and thickness)
    internal class VerticalGridSplitter : SimpleGridSplitter
    {
        /// <summary>
        /// Passes false to the base for a vertical splitter; width is the thickness.
        /// </summary>
        internal VerticalGridSplitter(SBrush backgroundBrush, double width) : base(backgroundBrush, width, false)
        {
        }
    }

    //  Grid splitter, in a actual UI framework such as WPF, these would have stylable templates. Here we just cook something up using user-supplied resources (brush and thickness)
    internal class HorizontalGridSplitter : SimpleGridSplitter
    {
        /// <summary>
        /// Passes true for a horizontal splitter; height is the thickness.
        /// </summary>
        internal HorizontalGridSplitter(SBrush backgroundBrush, double height) : base(backgroundBrush, height, true)
        {
        }
    }


}
