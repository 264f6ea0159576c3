using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// Visual object that represents a single cell in a table
    /// </summary>
    public class TableCellVisual : TileVisual
    {
        #region Fields
        #region Internal
        /// <summary>
        /// Row and column indices of this cell in the table grid, fixed at construction.
        /// </summary>
        internal int Row;
        internal int Col;
        #endregion Internal
        #endregion Fields

        #region Constructor
        /// <summary>
        /// The z-index is handed to the tile base to order this cell against other visuals.
        /// </summary>
        internal TableCellVisual(int row, int col, int zIndex) : base(zIndex)
        {
            Row = row;
            Col = col;
        }
        #endregion Constructor
    }
}
