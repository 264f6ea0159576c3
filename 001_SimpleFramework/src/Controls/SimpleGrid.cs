using System;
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
        private readonly RowColDef[] rowDefs;
        private readonly RowColDef[] colDefs;
        private readonly SimpleFrameworkElement[,] cellContent;
        private readonly CellProperties[,] cellProperties;

        internal SimpleGrid(int rows, int columns)
        {
            rowDefs = new RowColDef[rows];
            for (int r = 0; r < rows; r++)
                rowDefs[r] = new RowColDef();
            colDefs = new RowColDef[columns];
            for (int c = 0; c < columns; c++)
                colDefs[c] = new RowColDef();
            cellContent = new SimpleFrameworkElement[rows, columns];
            cellProperties = new CellProperties[rows, columns];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < columns; c++)
                    cellProperties[r, c] = new CellProperties();
        }

        /// <summary>
        /// The width is the column's length until the next layout; the length decides it from then on.
        /// </summary>
        internal void SetColWidth(int col, double width, SimpleGridLength length)
        {
            colDefs[col].Length = length;
            colDefs[col].ActualLength = width;
        }

        internal void SetRowHeight(int row, double height, SimpleGridLength length)
        {
            rowDefs[row].Length = length;
            rowDefs[row].ActualLength = height;
        }

        /// <summary>
        /// Puts the element in the cell, replacing the one that was there.
        /// </summary>
        internal void SetCellContent(int row, int col, SimpleFrameworkElement element)
        {
            RemoveChild(cellContent[row, col]);
            cellContent[row, col] = element;
            AddChild(element);
        }

        /// <summary>
        /// Pixel lengths are taken as they are; the space left over is shared among star lengths
        /// in proportion to their values, within each one's MinLength and MaxLength.
        /// </summary>
        private static void CalculateActualLengths(RowColDef[] defs, double available)
        {
            double starTotal = 0;
            foreach (var def in defs)
            {
                if (def.Length.GridUnitType == SimpleGridUnitType.Star)
                    starTotal += def.Length.Value;
                else
                    available -= def.Length.Value;
            }
            available = Math.Max(0, available);
            foreach (var def in defs)
            {
                if (def.Length.GridUnitType == SimpleGridUnitType.Star)
                {
                    double length = starTotal > 0 ? available * def.Length.Value / starTotal : 0;
                    if (def.MaxLength >= 0)
                        length = Math.Min(length, def.MaxLength);
                    def.ActualLength = Math.Max(length, def.MinLength);
                }
                else
                    def.ActualLength = def.Length.Value;
            }
        }

        private static double Offset(RowColDef[] defs, int index)
        {
            double offset = 0;
            for (int i = 0; i < index; i++)
                offset += defs[i].ActualLength;
            return offset;
        }

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            CalculateActualLengths(colDefs, Container.Width);
            CalculateActualLengths(rowDefs, Container.Height);

            for (int r = 0; r < rowDefs.Length; r++)
            {
                for (int c = 0; c < colDefs.Length; c++)
                {
                    var element = cellContent[r, c];
                    if (element == null)
                        continue;
                    var cell = cellProperties[r, c];
                    double x = Offset(colDefs, c);
                    double y = Offset(rowDefs, r);
                    double width = Offset(colDefs, Math.Min(c + cell.ColSpan, colDefs.Length)) - x;
                    double height = Offset(rowDefs, Math.Min(r + cell.RowSpan, rowDefs.Length)) - y;
                    element.Redraw(new SPoint(Container.X + x + cell.leftpadding, Container.Y + y + cell.toppadding),
                        new SSize(Math.Max(0, width - cell.leftpadding - cell.rightpadding), Math.Max(0, height - cell.toppadding - cell.bottompadding)));
                }
            }
        }
    }

    /// <summary>
    /// Base of the grid splitters: a bar of the given brush and thickness, across the cell for a
    /// horizontal splitter and down it for a vertical one.
    /// </summary>
    internal class SimpleGridSplitter : SimpleFrameworkElement
    {
        private readonly SBrush backgroundBrush;
        private readonly double thickness;
        private readonly bool isHorizontal;

        internal SimpleGridSplitter(SBrush backgroundBrush, double thickness, bool isHorizontal)
        {
            this.backgroundBrush = backgroundBrush;
            this.thickness = thickness;
            this.isHorizontal = isHorizontal;
        }

        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            ClearDrawingVisuals();
            var visual = new SDrawingVisualWrapper();
            var dc = visual.RenderOpen();
            var bar = isHorizontal ? new SRect(0, 0, Container.Width, thickness) : new SRect(0, 0, thickness, Container.Height);
            DrawingFunctions.DrawRectangle(dc, backgroundBrush, null, bar);
            dc.Close();
            AddDrawingVisual(visual, 0);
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
