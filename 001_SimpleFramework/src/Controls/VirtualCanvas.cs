/*
 * Keeps a scrolling canvas covered by a grid of fixed-size tiles, creating tiles only for the
 * visible area and discarding those that scroll out. Scrolling moves a translate transform, so the
 * viewport position is the negated translation, and each change of position or size updates the
 * clip rectangle. On each draw the viewport size is refreshed. AddRemoveTiles then either seeds
 * one grid-aligned tile or rebuilds from scratch when the existing tiles no longer touch the
 * viewport. FillViewport then grows and trims the doubly linked list of columns and each column's
 * doubly linked list of tiles. A visual may be shared by several tiles and leaves the drawing only
 * when no tile holds it any more.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SimpleFramework.Media;

namespace SimpleFramework.Controls
{
    public abstract class VirtualCanvas : ScrollableFrameworkElement
    {
        /// <summary>
        /// Layer count passed to the base constructor; each TileVisual's zIndex is passed along
        /// with it to the base add and remove calls.
        /// </summary>
        const int zIndexCount = 4;

        protected bool Debug;
            
        /// <summary>
        /// Extra distance added on each side of the viewport when deciding which columns (and, for
        /// yClipMargin, which tiles) to keep; at 0 the tiles cover just the visible area.
        /// </summary>
        private const double xClipMargin = 0;
        private const double yClipMargin = 0;

        /// <summary>
        /// Head and tail of the column list in left-to-right order; both are null before the first
        /// draw and after RemoveAllTiles, and a null firstColumn makes AddRemoveTiles seed fresh
        /// content.
        /// </summary>
        protected TileColumn firstColumn;
        private TileColumn lastColumn;

        private STranslateTransform Translate { get; set; }

        /// <summary>
        /// Tile size is scaled down by the display scale, e.g. a DpiScaleX of 2 gives 200-wide
        /// tiles; every column and tile step in the fill loops uses these values.
        /// </summary>
        protected virtual double tileWidth { get; set; } = 400d / SimpleGraphicsInterface.DpiScaleX;
        protected virtual double tileHeight { get; set; } = 100d / SimpleGraphicsInterface.DpiScaleY;

        internal SBrush BackgroundExternalBrush { get; set; } = SBrushes.White;

        private SSize viewportSize = new SSize(0, 0);

        /// <summary>
        /// Fixed seed, so the sequence of values is the same on every run.
        /// </summary>
        protected Random rand = new Random(3);

        internal VirtualCanvas()
            : base(zIndexCount)
        {
            ContainerVisual.SnapOriginToPixels = true;

            // This transform does the scrolling: ViewportLeft and ViewportTop read and write its
            // negated offsets.
            Translate = GraphicsInterface.Current.CreateTranslateTransform();
            RenderTransform = this.Translate;

            if (Debug)
            {
                BackgroundExternalBrush = new SSolidColorBrush(SColor.FromArgb(180, 0, 0, 0));
            }            
        }

        protected abstract Tile CreateTile(double left, double top);

        protected abstract List<TableCellVisual> CreateCellVisuals(int row, int col);

        public override SSize ViewportSize
        {
            get => viewportSize;
            set
            {
                // Only a real change refreshes the clip, so repeated draws at the same size leave
                // it alone.
                if (value.Width != viewportSize.Width || value.Height != viewportSize.Height)
                {
                    viewportSize = value;
                    UpdateClipRegion();
                }
            }
        }

        /// <summary>
        /// The clip sits in content coordinates at the scrolled position, so it must follow every
        /// change of size, left or top.
        /// </summary>
        private void UpdateClipRegion()
        {
            Clip = new SRect(ViewportLeft, ViewportTop, ViewportSize.Width, ViewportSize.Height);
        }

        public override double ViewportWidth => ViewportSize.Width;

        public override double ViewportHeight => ViewportSize.Height;

        public override double ViewportLeft
        {
            // Content at ViewportLeft must appear at the origin, so the translation is its
            // negative: scrolling to 300 sets Translate.X to -300.
            get => -Translate.X;
            set
            {
                if (Translate.X != -value)
                {
                    Translate.X = -value;
                    UpdateClipRegion();
                }
            }
        }
        
        public override double ViewportTop
        {
            get => -Translate.Y;
            set
            {
                if (Translate.Y != -value)
                {
                    Translate.Y = -value;
                    UpdateClipRegion();
                }
            }
        }

        public override SRect BoundingBox
        {
            // Size is capped by the content: a 1000-wide viewport over 600-wide content gives a
            // 600-wide box.
            get => new SRect(ViewportLeft, ViewportTop, Math.Min(ViewportWidth, ContentWidth), Math.Min(ViewportHeight, ContentHeight));
        }
        
        protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
        {
            // The size must be set before AddRemoveTiles because the fill loops read ViewportWidth
            // and ViewportHeight.
            ViewportSize = new SSize(newContainerSize.Width, newContainerSize.Height);

            AddRemoveTiles();
        }

        /// <summary>
        /// A visual that carries a framework element (a table cell showing one) brings the
        /// element's own visuals along with it.
        /// </summary>
        protected void AddVisual(TileVisual visual)
        {
            AddDrawingVisual(visual, visual.zIndex);
            if (visual is ISimpleFrameworkElementWrapper wrapper)
                ConnectToVisualTree(wrapper.FrameworkElement.ContainerVisual, visual.zIndex);
        }

        /// <summary>
        /// Logs a warning if called for a visual that some tile still counts; RemoveTile only calls
        /// it once the count is zero.
        /// </summary>
        protected virtual void RemoveVisual(TileVisual visual)
        {
            RemoveDrawingVisual(visual, visual.zIndex);
            if (visual is ISimpleFrameworkElementWrapper wrapper)
                DisconnectFromVisualTree(wrapper.FrameworkElement.ContainerVisual, visual.zIndex);

            if (visual.RefCount > 0)
                Console.WriteLine("Warning: Removing Visual with refcount > 0");
        }

        private void CreateContent(double left, double top)
        {
            // Snaps to the next grid line at or after the point: left 850 with 400-wide tiles
            // gives ceiling(2.125) × 400 = 1200, so the seed may start inside the viewport and
            // FillViewport adds the columns to its left.
            double tileLeft = Math.Ceiling(left / tileWidth) * tileWidth;
            double tileTop = Math.Ceiling(top / tileHeight) * tileHeight;

            firstColumn = lastColumn = CreateColumn(tileLeft, tileTop);
        }

        /// <summary>
        /// Walks columns left to right, stops at a column starting right of the point, and in a
        /// matching column returns the tile whose vertical range holds it. Bounds are inclusive, so
        /// a point on a shared edge goes to the left or upper tile; reaching a tile below the point
        /// returns null.
        /// </summary>
        internal Tile GetTile(SPoint pt)
        {
            TileColumn tileColumn = firstColumn;
            while (tileColumn != null)
            {
                if (tileColumn.Left > pt.X)
                    break;

                if (tileColumn.Left + tileWidth >= pt.X)
                {
                    Tile tile = tileColumn.First;
                    while (tile != null)
                    {
                        if (tile.Top > pt.Y)
                            return null;

                        if (tile.Top + tileHeight >= pt.Y)
                            return tile;

                        tile = tile.Next;
                    }
                }
                tileColumn = tileColumn.Next;
            }
            return null;
        }

        internal void RemoveAllTiles()
        {
            TileColumn column = firstColumn;
            while (column != null)
            {
                RemoveTileColumn(column);
                column = column.Next;
            }

            firstColumn = lastColumn = null;
        }

        internal void AddRemoveTiles()
        {
            double viewportLeft = ViewportLeft;
            double viewportTop = ViewportTop;

            if (firstColumn == null)
            {                
                CreateContent(viewportLeft, viewportTop);
                Test();
            }            
            else
            {
                SRect viewportRect = new SRect(viewportLeft, viewportTop, ViewportWidth, ViewportHeight);
                // Bounds of the current tiles: horizontally from first to last column, vertically
                // from the first column's first to last tile. If these no longer touch the
                // viewport, as after a large jump, everything is discarded and reseeded at the new
                // position instead of growing tile by tile across the gap.
                SRect rect = new SRect(firstColumn.Left, firstColumn.First.Top, lastColumn.Left + tileWidth - firstColumn.Left, firstColumn.Last.Top + tileHeight - firstColumn.First.Top);

                if (!rect.IntersectsWith(viewportRect))
                {
                    RemoveAllTiles();
                    CreateContent(viewportLeft, viewportTop);
                    Test();
                }
            }                            
            FillViewport();
        }


        private void Test()
        {
        }

        /// <summary>
        /// Runs in order: add columns on the left, add on the right, drop those wholly left, drop
        /// those wholly right, then fill each column vertically. Example: viewport 850 to 1850,
        /// 400-wide tiles and a seed at 1200 adds a column at 800 (800 is not right of 850) and one
        /// at 1600 (its right edge 2000 passes 1850), giving 800, 1200, 1600.
        /// </summary>
        private void FillViewport()
        {
            double xClip = xClipMargin;

            double viewportLeft = ViewportLeft - xClip;
            double viewportRight = ViewportLeft + ViewportWidth + xClip;

            // New columns start with one tile at the first column's top, so their rows line up
            // with existing columns before the vertical fill.
            double firstTileTop = firstColumn.First.Top;

            // The Cmp.EPSILON tolerance keeps floating-point error from adding or dropping a tile
            // whose edge lies exactly on the viewport edge.
            while (firstColumn.Left > viewportLeft + Cmp.EPSILON)
            {
                TileColumn tileColumn = CreateColumn(firstColumn.Left - tileWidth, firstTileTop);
                tileColumn.Next = firstColumn;
                tileColumn.Prev = null;

                firstColumn.Prev = tileColumn;

                firstColumn = tileColumn;
            }

            double columnTileWidth = tileWidth;
            // Right edge of the last column, moved by one tile width per added or removed column
            // so the trim loop can use curRight - columnTileWidth as the last column's left edge.
            double curRight = lastColumn.Left + tileWidth;

            while (curRight < viewportRight - Cmp.EPSILON)
            {
                TileColumn tileColumn = CreateColumn(lastColumn.Left + tileWidth, firstTileTop);

                tileColumn.Prev = lastColumn;
                tileColumn.Next = null;

                lastColumn.Next = tileColumn;

                lastColumn = tileColumn;

                curRight += columnTileWidth;
            }

            // A column is dropped only when its right edge lies wholly left of the viewport; one
            // touching the edge is kept.
            while (firstColumn.Left + tileWidth < viewportLeft - Cmp.EPSILON)
            {
                RemoveTileColumn(firstColumn);
                firstColumn = firstColumn.Next;
                firstColumn.Prev = null;
            }

            while (curRight - columnTileWidth > viewportRight + Cmp.EPSILON)
            {
                RemoveTileColumn(lastColumn);
                lastColumn = lastColumn.Prev;
                lastColumn.Next = null;

                curRight -= columnTileWidth;
            }

            // Runs after the column set is final, so new columns get filled and removed ones are
            // not visited.
            TileColumn column = firstColumn;
            while (column != null)
            {
                AddRemoveVisualsInColumn(column);
                column = column.Next;
            }
        }

        /// <summary>
        /// Same grow-then-trim as FillViewport along y for one column. Example: one tile at top
        /// 100, tileHeight 100, viewport 150 to 420: nothing is added above, tiles at 200, 300 and
        /// 400 are added below (curBottom reaches 500), and none are trimmed.
        /// </summary>
        private void AddRemoveVisualsInColumn(TileColumn column)
        {
            double yClip = yClipMargin;

            double viewportTop = ViewportTop - yClip;
            double viewportBottom = ViewportTop + ViewportHeight + yClip;

            double columnTileHeight = tileHeight;

            while (column.First.Top > viewportTop + Cmp.EPSILON)
            {
                Tile tile = CreateNewTile(column.Left, column.First.Top - tileHeight);
                tile.Next = column.First;
                tile.Prev = null;

                column.First.Prev = tile;

                column.First = tile;
            }

            double curBottom = column.Last.Top + tileHeight;

            while (curBottom < viewportBottom - Cmp.EPSILON)
            {
                Tile tile = CreateNewTile(column.Left, column.Last.Top + tileHeight);
                tile.Prev = column.Last;
                tile.Next = null;

                column.Last.Next = tile;

                column.Last = tile;

                curBottom += columnTileHeight;
            }

            while (column.First.Top + tileHeight < viewportTop - Cmp.EPSILON)
            {
                RemoveTile(column.First);
                column.First = column.First.Next;
                column.First.Prev = null;
            }

            while (curBottom - columnTileHeight > viewportBottom + Cmp.EPSILON)
            {
                RemoveTile(column.Last);
                column.Last = column.Last.Prev;
                column.Last.Next = null;

                curBottom -= columnTileHeight;
            }
        }

        private Tile CreateNewTile(double tileLeft, double tileTop)
        {
            return CreateTile(tileLeft, tileTop);
        }

        /// <summary>
        /// Unlinks the tile from each of its visuals and removes a visual from the canvas only when
        /// no tile still holds it, so a visual spanning two tiles survives until both are gone.
        /// </summary>
        private void RemoveTile(Tile tile)
        {
            foreach (TileVisual tileVisual in tile.Visuals)
            {
                tileVisual.RemoveFromTile(tile);

                if (tileVisual.RefCount == 0)
                    RemoveVisual(tileVisual);
            }
        }

        private void RemoveTileColumn(TileColumn column)
        {
            Tile tile = column.First;
            while (tile != null)
            {
                RemoveTile(tile);
                tile = tile.Next;
            }
        }

        /// <summary>
        /// Every column starts with exactly one tile, so First and Last are set from the start.
        /// </summary>
        private TileColumn CreateColumn(double left, double top)
        {
            Tile tile = CreateNewTile(left, top);

            return new TileColumn() { Left = left, First = tile, Last = tile };
        }
        
        /// <summary>
        /// Makes a tile with row range 0 to 0 holding one layer-0 visual that fills the tile's
        /// rectangle with BackgroundExternalBrush; the visual is drawn and closed, added to the
        /// canvas, then tile.Add gives it a count of one.
        /// </summary>
        protected Tile CreateBlankTileVisual(double left, double top)
        {
            Tile tile = new Tile(top, 0, 0);

            TileVisual v = new TileVisual(0);

            IDrawingContext dc = v.RenderOpen();
            
            DrawingFunctions.DrawRectangle(dc, BackgroundExternalBrush, null, new SRect(left, top, tileWidth, tileHeight));            

            dc.Close();

            AddVisual(v);

            tile.Add(v);
            return tile;
        }
        
        protected bool IsPointVisible(SPoint pt)
        {
            // Edges count as visible; the point is in content coordinates, compared with the
            // scrolled viewport.
            return pt.X >= ViewportLeft && pt.Y >= ViewportTop && pt.Y <= ViewportTop + ViewportHeight && pt.X <= ViewportLeft + ViewportWidth;
        }
    }

    /// <summary>
    /// Column of tiles at a fixed Left; Prev and Next link neighbouring columns, First and Last are
    /// the top and bottom of its tile list.
    /// </summary>
    public class TileColumn
    {
        internal TileColumn Prev;
        internal TileColumn Next;
        internal double Left;
        internal Tile First;
        internal Tile Last;

        internal TileColumn()
        {
        }
    }

    public class Tile
    {
        internal Tile Prev;
        internal Tile Next;

        internal readonly double Top;
        internal int FirstRow;
        internal int LastRow;

        internal List<TileVisual> Visuals = new List<TileVisual>(8);

        internal Tile(double top, int firstRow, int lastRow)
        {
            Top = top;
            FirstRow = firstRow;
            LastRow = lastRow;
        }

        /// <summary>
        /// Links both ways, so the visual's RefCount rises along with this tile's list.
        /// </summary>
        internal void Add(TileVisual visual)
        {
            Visuals.Add(visual);
            visual.AddTile(this);
        }

        /// <summary>
        /// Touches only this tile's list; RemoveFromTile is the separate call that lowers the
        /// visual's count.
        /// </summary>
        internal void Remove(TileVisual visual)
        {
            if (!Visuals.Remove(visual))
                Console.WriteLine("Warning: Attempted to remove a visual not present in tile.");
        }
    }

    public class TileVisual : SDrawingVisualWrapper
    {
        internal readonly int zIndex;

        /// <summary>
        /// Number of tiles currently holding this visual; RemoveTile takes zero to mean the visual
        /// can leave the canvas.
        /// </summary>
        internal int RefCount => tiles.Count;

        internal List<Tile> tiles = new List<Tile>(2);

        internal TileVisual(int zIndex)
        {
            this.zIndex = zIndex;
        }

        internal void AddTile(Tile tile)
        {
            tiles.Add(tile);
        }

        internal void RemoveFromTile(Tile tile)
        {
            tiles.Remove(tile);
        }
    }

    public struct Delta2D
    {
        internal double X;
        internal double Y;

        internal Delta2D(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }
    }
}
