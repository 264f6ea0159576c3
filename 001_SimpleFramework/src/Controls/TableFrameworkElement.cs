/*
 * Table cell visual wrapping a framework element, with row, column and z-index handed to the base
 * class.
 */
namespace SimpleFramework.Controls;

public class TableFrameworkElement : TableCellVisual, ISimpleFrameworkElementWrapper
{
    public SimpleFrameworkElement FrameworkElement { get; }

    internal TableFrameworkElement(SimpleFrameworkElement element, int rowIndex, int colIndex, int zIndex)
        : base(rowIndex, colIndex, zIndex)
    {
        FrameworkElement = element;
    }
}
