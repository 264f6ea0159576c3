namespace SimpleFramework.Controls
{
	using System.Collections.Generic;
	using SimpleFramework.Media;

	// Summary:
	//     Represents a selection box drawn on the table
	internal class TableSelectionBox : SelectionBoxBase
	{
		private TileVisual Visual;

		internal SRect DrawnRect;
		// Summary:
		//     The mouse rectangle in real (uncompressed) coordinates.
		internal SRect MouseRect;

		// Summary:
		//     The first column in the selection box.
		internal int FirstColumn;

		// Summary:
		//     The last column in the selection box.
		internal int LastColumn;

		// Summary:
		//     A list of all rows in the selection box.
		internal List<int> Rows;

		// Summary:
		//     The Table on which this selection box is drawn.
		internal VirtualTable parent;

		/// <summary>
		/// Exposes the table as the base-class parent that Add/RemoveFromParent use.
		/// </summary>
		internal override SimpleFrameworkElement Parent => this.parent;

		// Summary:
		//     Initializes a new instance of a TableSelection box at the specified position.
		//
		// Parameters:
		//   realRect:
		//     The mouse rectangle in real (uncompressed) coordinates.
		//
		//   drawRect:
		//     The drawing rectangle (compressed coordinates).
		//
		//   firstColumn:
		//     The first column in the selection box.
		//
		//   lastColumn:
		//     The last column in the selection box.
		//
		//   selectionBoxZIndex:
		//     The z-index to use to draw the selection box at.
		//
		//   parent:
		//     The Table on which the selection box will be drawn.
		internal TableSelectionBox(SRect realRect, SRect drawRect, int firstColumn, int lastColumn, int selectionBoxZIndex, VirtualTable parent)
		{
			// The z-index is stored on the visual so that removal uses the same layer as adding.
			this.Visual = new TileVisual(selectionBoxZIndex);
			this.MouseRect = realRect;
			this.DrawnRect = drawRect;
			this.FirstColumn = firstColumn;
			this.LastColumn = lastColumn;
			this.parent = parent;
		}

		internal override bool AddToParent()
		{
			// This always returns true. Adding twice is not guarded against here.
			this.Parent.AddDrawingVisual(this.Visual, this.Visual.zIndex);
			return true;
		}

		internal override bool RemoveFromParent()
		{
			this.Parent.RemoveDrawingVisual(this.Visual, this.Visual.zIndex);
			return true;
		}

		/// <summary>
		/// Callers must Close the returned context before the drawing shows.
		/// </summary>
		internal IDrawingContext RenderOpen()
		{
			return this.Visual.RenderOpen();
		}

	}
}
