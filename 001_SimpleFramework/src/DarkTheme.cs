/*
 * Builds a dark colour scheme by overwriting the brushes, pens and colours that DefaultTheme
 * provides. Several members are assigned the same brush or pen object instead of a copy, so a
 * later change to one shows in all of them. The constructor also passes its check colour to
 * SimpleCheckBox, so creating the theme affects check boxes as well as this object.
 */
using SimpleFramework.Media;

namespace SimpleFramework
{
	public class DarkTheme : DefaultTheme
	{
		public DarkTheme()
		{
			LightShinyEffect = false;

			BorderBrush = SBrushes.LightGray;
			ForegroundBrush = SBrushes.Silver;
			CoverTblVioForeground = SBrushes.Yellow;
			BackgroundBrushColor = SColor.FromArgb(255, 80, 80, 80);
			TblHeaderBackgroundColor = SColor.FromArgb(255, 90, 90, 90);
			// Built from BackgroundBrushColor, which FilterColumnDataSource also reads directly
			// for its check box column.
			BackgroundBrush = new SSolidColorBrush(BackgroundBrushColor);
			WindowBackgroundBrush = BackgroundBrush;
			PanelLightBackground = new SSolidColorBrush(SColor.FromArgb(255, 90, 90, 90));

			// White at alpha 54 of 255, which is about 21% opaque; the "after" colour below has
			// alpha 0 and is fully transparent.
			SColor FrozenColorBefore = SColor.FromArgb(54, 255, 255, 255);
			SColor FrozenColorAfter = SColor.FromArgb((int)(255 * 0), 255, 255, 255);
			// An absolute gradient from (2,2) back to (0,0) with Repeat spread tiles the pattern
			// across the area as diagonal stripes.
			FrozenBrush = new SLinearGradientBrush()
			{
				StartPoint = new SPoint(2, 2),
				EndPoint = new SPoint(0, 0),
				MappingMode = SBrushMappingMode.Absolute,
				SpreadMethod = SGradientSpreadMethod.Repeat,
			};
			((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(FrozenColorBefore, 0.0));
			((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(FrozenColorBefore, 0.3));
			((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(FrozenColorAfter, 0.3));
			((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(FrozenColorAfter, 1.0));

			PopUpForeground = SBrushes.Silver;
			PopupBackgroundBrush = new SSolidColorBrush(SKnownColor.Blue) { Opacity = 0.8 };
			SelectionBoxBorderPen = new SPen() { Thickness = 1, Brush = new SSolidColorBrush(SKnownColor.White) };
			BetweenDaysBrush = new SSolidColorBrush(SKnownColor.Pink) { Opacity = 0.1 };
			HighlightBrush = new SSolidColorBrush(SKnownColor.LightSkyBlue) { Opacity = 0.1 };
			TextHighlightBrush = new SSolidColorBrush(SKnownColor.LightSkyBlue) { Opacity = 0.2 };
			HighlightBorderPen = new SPen() { Thickness = 1, Brush = new SSolidColorBrush(SKnownColor.LightSkyBlue) };
			// Opacity is set on the pen's brush after the pen is built, giving the highlight
			// border 80% opacity.
			HighlightBorderPen.Brush.Opacity = 0.8;
			ViolationHighlightPenTasksView = new SPen() { Thickness = 0.5, DashStyle = SDashStyles.Solid, Brush = new SSolidColorBrush(SKnownColor.Yellow) };
			WarningHighlightPenTasksView = new SPen() { Thickness = 0.5, DashStyle = SDashStyles.Solid, Brush = new SSolidColorBrush(SKnownColor.Yellow) };

			ShinyShiftBrush = new SLinearGradientBrush() { StartPoint = new SPoint(0.5, 0), EndPoint = new SPoint(0.5, 1) };
			ShinyShiftBrush.GradientStops.Add(new SGradientStop(SColor.FromArgb(8, 255, 255, 255), 0));
			ShinyShiftBrush.GradientStops.Add(new SGradientStop(SColor.FromArgb(136, 255, 255, 255), 1));

			ViolationHighlightPenShiftsView = new SPen() { Thickness = 1, DashStyle = SDashStyles.Solid, Brush = new SSolidColorBrush(SKnownColor.Yellow) };

			HyperlinkPen = new SPen(SBrushes.Yellow, 0.5);

			ButtonBorderPen = new SPen(SBrushes.Yellow, 0.5);
			// Shares the same pen, so buttons show no border change on hover.
			ButtonHoverBorderPen = ButtonBorderPen;
			TabBackgroundBrush = new SSolidColorBrush(TblHeaderBackgroundColor);
			TabForegroundBrush = ForegroundBrush;
			TabBorderPen = new SPen(ForegroundBrush, 0.5);
			TabSelectedBorderPen = TabBorderPen;
			TabSelectedBackgroundBrush = BackgroundBrush;
			TabControlBackgroundBrush = BackgroundBrush;
			HoverForegroundBrush = SBrushes.Black;
			HoverBackgroundBrush = SBrushes.Gray;
			// The same gray hover brush, which FilterOptionsWindow uses as the highlight behind
			// its enabled menu items.
			ColumnHeaderHighlightBackgroundBrush = HoverBackgroundBrush;
			ColumnHeaderHighlightForegroundBrush = HoverForegroundBrush;
			TblHeaderBackgroundBrush = new SSolidColorBrush(TblHeaderBackgroundColor);
			TblHeaderBorderPen = new SPen(new SSolidColorBrush(SColor.FromArgb(255, 160, 160, 160)), SimpleGraphicsInterface.PixelWidth);
			StatusbarForeground = ForegroundBrush;
			StatusbarBackground = BackgroundBrush;
			StatusBarLabelBorderPen = new SPen(ForegroundBrush, 0.5);
			ToolbarForeground = ForegroundBrush;
			ToolbarBackground = BackgroundBrush;
			ButtonBackground = BackgroundBrush;
			InfoTableBackground = TblHeaderBackgroundBrush;
			DisabledControlForegroundBrush = new SSolidColorBrush(SColor.FromArgb(255, 120, 120, 120));
			DisabledControlBorderPen = new SPen(DisabledControlForegroundBrush, 0.5);

			CheckColor = SBrushes.Yellow;
			// Passes the check colour to SimpleCheckBox through its static setter.
			Controls.SimpleCheckBox.SetCheckColor(CheckColor);
		}
	}
}
