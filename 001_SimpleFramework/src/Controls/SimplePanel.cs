/*
 * Fills a rectangle placed inside its container by margin, alignments and requested size, records
 * that rectangle as its bounding box and actual size, then redraws every child into that area.
 * Each draw clears the previous visuals first, so repeated redraws don't pile up backgrounds.
 */
#nullable disable
namespace SimpleFramework.Controls
{
	public class SimplePanel : SimpleFrameworkElement
	{
		protected SRect boundingBox;

		public SimpleFramework.Media.SBrush Background { get; set; } = Theme.Current.BackgroundBrush;
		public double Height { get; set; } = 100;
		public double Width { get; set; } = 100;
		public SimpleThickness Margin { get; set; } = new SimpleThickness(0d);
		public SimpleHorizontalAlignment HorizontalAlignment { get; set; } = SimpleHorizontalAlignment.Stretch;
		public SimpleVerticalAlignment VerticalAlignment { get; set; } = SimpleVerticalAlignment.Stretch;

		public override SRect BoundingBox
		{
			get => boundingBox;
		}

		public double ActualWidth { get; protected set; }
		public double ActualHeight { get; protected set; }

		protected override void OnDraw(SPoint oldOrigin, SSize oldContainerSize, SPoint newOrigin, SSize newContainerSize)
		{
			ClearDrawingVisuals();
			(SVector offset, SSize size) = LayoutFunctions.CalculateOffsetAndSize(Margin, HorizontalAlignment, Width, Container.Width, VerticalAlignment, Height, Container.Height);
			double panelX = offset.X, panelY = offset.Y, panelW = size.Width, panelH = size.Height;
			ActualWidth = size.Width;
			ActualHeight = size.Height;

			// The bounding box keeps container-relative coordinates; only the child origin below
			// adds the container's own location.
			boundingBox = new(panelX, panelY, size.Width, size.Height);
			SimpleFramework.Media.SDrawingVisualWrapper bg = new();
			SimpleFramework.Media.IDrawingContext dc = bg.RenderOpen();
			DrawingFunctions.DrawRectangle(dc, Background, null, new SRect(panelX, panelY, panelW, panelH));
			dc.Close();
			AddDrawingVisual(bg, 0);

			// Children get an absolute origin: a container at (10, 20) with a panel offset of (5,
			// 5) passes (15, 25), together with the panel's own size.
			SPoint childOrigin = new(Container.Location.X + panelX, Container.Location.Y + panelY);
			SSize childSize = new(panelW, panelH);
			for (int i = 0; i < children.Count; i++)
			{
				children[i].Redraw(childOrigin, childSize);
			}
		}
	}
}
