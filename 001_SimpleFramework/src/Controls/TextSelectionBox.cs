namespace SimpleFramework.Controls
{
	using SimpleFramework.Media;

	// Summary:
	//     Represent a selection box for the table text
	internal class TextSelectionBox : SelectionBoxBase
	{
		// Summary:
		//     The visual to draw the selection box with.
		internal SDrawingVisualWrapper Visual { get; private set; }

		//     The drawing rectangle(compressed coordinates).
		internal SRect DrawnRect;

		// Summary:
		//     The mouse rectangle(real(uncompressed) coordinates).
		internal SRect MouseRect;

		/// <summary>
		/// The stored indexes are used as given and are not checked or reordered.
		/// </summary>
		internal int LeftIndex;

		internal int RightIndex;

		internal int[] Rows;

		SimpleTextBox parent;

		internal override SimpleFrameworkElement Parent => this.parent;

		/// <summary>
		/// The z-index is kept so that removal uses the same layer as adding.
		/// </summary>
		int zIndex;

		internal int caretIndex;

		// Summary:
		//     Initializes a new instance of the a TextSelectionBox class.
		//
		// Parameters:
		//   realRect:
		//     The mouse rectangle (real (uncompressed) coordinates).
		//
		//   drawRect:
		//     The drawing rectangle (compressed coordinates).
		internal TextSelectionBox(SRect realRect, SRect drawRect, int leftIndex, int rightIndex, int selectionBoxZIndex, SimpleTextBox parent, int caretIndex)
		{
			// A fresh visual is created each time, so every box draws on its own visual.
			Visual = new SDrawingVisualWrapper();
			MouseRect = realRect;
			DrawnRect = drawRect;
			LeftIndex = leftIndex;
			RightIndex = rightIndex;
			this.parent = parent;
			zIndex = selectionBoxZIndex;
			this.caretIndex = caretIndex;
		}

		internal override bool AddToParent()
		{
			this.Parent.AddDrawingVisual(this.Visual, this.zIndex);
			return true;
		}

		internal override bool RemoveFromParent()
		{
			this.Parent.RemoveDrawingVisual(this.Visual, this.zIndex);
			return true;
		}

		internal IDrawingContext RenderOpen()
		{
			return this.Visual.RenderOpen();
		}
	}
}
