/*
 * Builds the brushes, pens, colors and glyph typefaces that drawing code reads from a theme. The
 * constructor picks a light or dark palette from its one argument, then adds resources common to
 * both, and finally looks up typefaces through GraphicsInterface.Current, so that interface has to
 * be usable before a theme is created. Several entries are assigned from entries set earlier in
 * the same branch, such as the tab and status entries taken from ForegroundBrush and
 * BackgroundBrush, so the order of assignments inside each branch matters. All state lives in
 * public or internal fields and properties, and nothing recomputes them after construction.
 */
using SimpleFramework.Media;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SimpleFramework
{
    /// <summary>
    /// Every brush, pen and typeface here is filled once by the constructor. DarkBackground has a
    /// setter, but changing it later leaves every resource as built; only the constructor chooses
    /// the palette.
    /// </summary>
    public class DefaultTheme
    {
        /// <summary>
        /// Runs in three stages: the palette branch chosen by darkBackground, then resources shared
        /// by both palettes, then typeface lookups. The lookups may throw
        /// InvalidOperationException, in which case no theme is returned at all.
        /// </summary>
        public DefaultTheme(bool darkBackground)
        {
            // Only records the choice; the branch below is what actually decides the colors.
            DarkBackground = darkBackground;

            // Light palette: black text on white, with red marking violations.
            if (darkBackground == false)
            {
                ForegroundBrush = SBrushes.Black;
                CoverTblVioForeground = SBrushes.Red;
                BackgroundBrush = SBrushes.White;
                BackgroundBrushColor = SColors.White;
                ColumnHeaderHighlightBackgroundBrush = SBrushes.WhiteSmoke;
                ColumnHeaderHighlightForegroundBrush = SBrushes.Black;
                // The thickness comes from SimpleGraphicsInterface.PixelHeight rather than a fixed
                // number, unlike the 0.5 and 1 pens further down.
                TblRowPen = new SPen(new SSolidColorBrush(SColor.FromRgb(160, 160, 160)), SimpleGraphicsInterface.PixelHeight);

                // Alpha 54 of 255 is about 21% black; the second color has the same channels at
                // alpha 0, so it is fully transparent.
                var shadowOffsetTop2 = SColor.FromArgb(54, 0, 0, 0);
                var shadowTransparentColorTop2 = SColor.FromArgb(0, 0, 0, 0);
                // FrozenBrush is declared as SBrush, hence the casts when adding stops. The
                // gradient runs in absolute units from (2,2) to (0,0) and repeats, so one period
                // spans sqrt(8), about 2.83 units, along the diagonal. The two stops at offset 0.3
                // make a hard edge: about 0.85 units of shadow, then about 1.98 units of
                // transparency, repeated as diagonal stripes.
                FrozenBrush = new SLinearGradientBrush { StartPoint = new SPoint(2, 2), EndPoint = new SPoint(0, 0), MappingMode = SBrushMappingMode.Absolute, SpreadMethod = SGradientSpreadMethod.Repeat };
                ((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(shadowOffsetTop2, 0));
                ((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(shadowOffsetTop2, 0.3));
                ((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(shadowTransparentColorTop2, 0.3));
                ((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(shadowTransparentColorTop2, 1));

                PopUpForeground = SBrushes.Silver;

                // The dark palette uses the same blue at 0.8 opacity instead of 0.87.
                PopupBackgroundBrush = new SSolidColorBrush(SKnownColor.Blue) { Opacity = 0.87 };

                TblHeaderBackgroundColor = SColors.White;
                // The brush is built from the color assigned on the line above, so the two match
                // only while this order holds.
                TblHeaderBackgroundBrush = new SSolidColorBrush(TblHeaderBackgroundColor);

                TblHeaderBorderPen = new SPen(new SSolidColorBrush(SColor.FromRgb(100, 100, 100)), SimpleGraphicsInterface.PixelWidth);

                // Tabs get a light gray header color (230), while the table header itself is
                // white.
                TabsTblHeaderBackgroundColor = SColor.FromRgb(230, 230, 230);

                // The light palette uses opacity 0.3; the dark one drops it to 0.1.
                BetweenDaysBrush = new SSolidColorBrush(SKnownColor.Pink) { Opacity = 0.3 };
                DayColumnPen = new SPen(new SSolidColorBrush(SColor.FromRgb(159, 159, 159)), SimpleGraphicsInterface.PixelWidth);

                HighlightBrush = new SSolidColorBrush(SKnownColor.LightSkyBlue) { Opacity = 0.3 };
                // The brush is assigned first and its opacity is set afterwards through the pen's
                // Brush property.
                HighlightBorderPen = new SPen();
                HighlightBorderPen.Thickness = 1;
                HighlightBorderPen.Brush = new SSolidColorBrush(SKnownColor.LightSkyBlue);
                HighlightBorderPen.Brush.Opacity = 1;

                TextHighlightBrush = new SSolidColorBrush(SKnownColor.LightSkyBlue) { Opacity = 0.4 };

                // Violations in the tasks view get a 2-unit solid red line, while warnings below
                // get 0.5 units in orange-red, so violations stand out more strongly.
                ViolationHighlightPenTasksView = new SPen();
                ViolationHighlightPenTasksView.Thickness = 2;
                ViolationHighlightPenTasksView.DashStyle = SDashStyles.Solid;
                ViolationHighlightPenTasksView.Brush = new SSolidColorBrush(SKnownColor.Red);
                ViolationHighlightPenTasksView.Brush.Opacity = 1;

                WarningHighlightPenTasksView = new SPen();
                WarningHighlightPenTasksView.Thickness = 0.5;
                WarningHighlightPenTasksView.DashStyle = SDashStyles.Solid;
                WarningHighlightPenTasksView.Brush = new SSolidColorBrush(SKnownColor.OrangeRed);
                WarningHighlightPenTasksView.Brush.Opacity = 1;

                SelectionBoxBorderPen = new SPen();
                SelectionBoxBorderPen.Thickness = 1;
                SelectionBoxBorderPen.Brush = new SSolidColorBrush(SColor.FromArgb(255, 80, 80, 80));

                // Both colors are gray 232, and only alpha changes: 8 at the top and 136 at the
                // bottom. The dark branch uses the same points and alphas but pure white.
                var shadowOffsetTop = SColor.FromArgb(8, 232, 232, 232);
                var shadowOffsetBottom = SColor.FromArgb(136, 232, 232, 232);
                ShinyShiftBrush = new SLinearGradientBrush();
                ShinyShiftBrush.StartPoint = new SPoint(0.5, 0);
                ShinyShiftBrush.EndPoint = new SPoint(0.5, 1);
                ShinyShiftBrush.GradientStops.Add(new SGradientStop(shadowOffsetTop, 0));
                ShinyShiftBrush.GradientStops.Add(new SGradientStop(shadowOffsetBottom, 1));

                ViolationHighlightPenShiftsView = new SPen();
                ViolationHighlightPenShiftsView.Thickness = 2;
                ViolationHighlightPenShiftsView.DashStyle = SDashStyles.Solid;
                ViolationHighlightPenShiftsView.Brush = new SSolidColorBrush(SKnownColor.Red);
                ViolationHighlightPenShiftsView.Brush.Opacity = 1;

                // Hyperlinks are underlined in blue at 0.5 thickness; the dark palette uses
                // yellow.
                HyperlinkPen = new SPen(SBrushes.Blue, 0.5);

                // TabsBackgroundBrush that differ from TblHeaderBG setting
                TabBackgroundBrush = SBrushes.WhiteSmoke;

                // TabsPens
                TabBorderPen = new SPen(new SSolidColorBrush(SColor.FromRgb(62, 62, 62)), SimpleGraphicsInterface.PixelWidth);
                // The tab entries below copy ForegroundBrush and BackgroundBrush, so this block
                // has to stay after those are set, or it would pick up unset values.
                TabSelectedBorderPen = TabBorderPen;
                TabSelectedBackgroundBrush = BackgroundBrush;
                TabHoverForegroundBrush = ForegroundBrush;
                TabHoverBrush = SBrushes.White;
                TabForegroundBrush = ForegroundBrush;
                TabControlBackgroundBrush = BackgroundBrush;

                // Status/Toolbar
                StatusbarForeground = ForegroundBrush;
                // The status bar and toolbar share the background gray 248 but get separate brush
                // instances.
                StatusbarBackground = new SSolidColorBrush(SColor.FromRgb(248, 248, 248));
                StatusBarLabelBorderPen = new SPen(new SSolidColorBrush(SColor.FromRgb(88, 88, 88)), 0.5);
                ToolbarForeground = new SSolidColorBrush(SColor.FromRgb(251, 252, 252));
                ToolbarBackground = new SSolidColorBrush(SColor.FromRgb(248, 248, 248));   
            }
            else
            {
                // Dark palette: silver text on gray 80, with yellow taking the place of red for
                // violations.
                ForegroundBrush = SBrushes.Silver;
                CoverTblVioForeground = SBrushes.Yellow;

                BackgroundBrushColor = SColor.FromArgb(255, 80, 80, 80);
                // Unlike the light branch, the brush here is built from BackgroundBrushColor, so
                // this line must follow the one above.
                BackgroundBrush =  new SSolidColorBrush(BackgroundBrushColor);
                ColumnHeaderHighlightBackgroundBrush = SBrushes.LightGray;
                ColumnHeaderHighlightForegroundBrush = SBrushes.DarkGray;
                TblRowPen = new SPen(new SSolidColorBrush(SColor.FromRgb(160, 160, 160)), SimpleGraphicsInterface.PixelHeight);

                // FrozenBrush uses the same geometry and stops as in the light branch, but with
                // white stripes instead of black.
                var shadowOffsetTop2 = SColor.FromArgb(54, 255, 255, 255);
                var shadowTransparentColorTop2 = SColor.FromArgb(0, 255, 255, 255);
                FrozenBrush = new SLinearGradientBrush { StartPoint = new SPoint(2, 2), EndPoint = new SPoint(0, 0), MappingMode = SBrushMappingMode.Absolute, SpreadMethod = SGradientSpreadMethod.Repeat };
                ((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(shadowOffsetTop2, 0));
                ((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(shadowOffsetTop2, 0.3));
                ((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(shadowTransparentColorTop2, 0.3));
                ((SLinearGradientBrush)FrozenBrush).GradientStops.Add(new SGradientStop(shadowTransparentColorTop2, 1));

                PopUpForeground = SBrushes.Silver;

                PopupBackgroundBrush = new SSolidColorBrush(SKnownColor.Blue) { Opacity = 0.8 };

                // In this palette the tab header color equals the table header color (93, 91, 91),
                // whereas the light palette uses two different colors.
                TblHeaderBackgroundColor = SColor.FromArgb(255, 93, 91, 91);
                TblHeaderBackgroundBrush = new SSolidColorBrush(TblHeaderBackgroundColor);
                TblHeaderBorderPen = new SPen(new SSolidColorBrush(SColor.FromRgb(160, 160, 160)), SimpleGraphicsInterface.PixelWidth);
                TabsTblHeaderBackgroundColor = SColor.FromArgb(255, 93, 91, 91);

                // This pen depends on nothing else, so its position in this branch differs from
                // the light branch without any effect.
                SelectionBoxBorderPen = new SPen();
                SelectionBoxBorderPen.Thickness = 1;
                SelectionBoxBorderPen.Brush = new SSolidColorBrush(SKnownColor.White);

                BetweenDaysBrush = new SSolidColorBrush(SKnownColor.Pink) { Opacity = 0.1};
                DayColumnPen = new SPen(SBrushes.Pink, SimpleGraphicsInterface.PixelWidth);

                HighlightBrush = new SSolidColorBrush(SKnownColor.LightSkyBlue) { Opacity = 0.1 };
                TextHighlightBrush = new SSolidColorBrush(SKnownColor.LightSkyBlue) { Opacity = 0.2 };
                HighlightBorderPen = new SPen();
                HighlightBorderPen.Thickness = 1;
                HighlightBorderPen.Brush = new SSolidColorBrush(SKnownColor.LightSkyBlue);
                HighlightBorderPen.Brush.Opacity = 0.8;

                // Violations and warnings in the tasks view both get 0.5-unit yellow pens here, so
                // the two look the same in this palette.
                ViolationHighlightPenTasksView = new SPen();
                ViolationHighlightPenTasksView.Thickness = 0.5;
                ViolationHighlightPenTasksView.DashStyle = SDashStyles.Solid;
                ViolationHighlightPenTasksView.Brush = new SSolidColorBrush(SKnownColor.Yellow);

                WarningHighlightPenTasksView = new SPen();
                WarningHighlightPenTasksView.Thickness = 0.5;
                WarningHighlightPenTasksView.DashStyle = SDashStyles.Solid;
                WarningHighlightPenTasksView.Brush = new SSolidColorBrush(SKnownColor.Yellow);

                var shadowOffsetTop = SColor.FromArgb(8, 255, 255, 255);
                var shadowOffsetBottom = SColor.FromArgb(136, 255, 255, 255);
                ShinyShiftBrush = new SLinearGradientBrush();
                ShinyShiftBrush.StartPoint = new SPoint(0.5, 0);
                ShinyShiftBrush.EndPoint = new SPoint(0.5, 1);
                ShinyShiftBrush.GradientStops.Add(new SGradientStop(shadowOffsetTop, 0));
                ShinyShiftBrush.GradientStops.Add(new SGradientStop(shadowOffsetBottom, 1));

                // At thickness 1, the shifts-view violation pen is thinner than the light
                // palette's 2.
                ViolationHighlightPenShiftsView = new SPen();
                ViolationHighlightPenShiftsView.Thickness = 1;
                ViolationHighlightPenShiftsView.DashStyle = SDashStyles.Solid;
                ViolationHighlightPenShiftsView.Brush = new SSolidColorBrush(SKnownColor.Yellow);

                HyperlinkPen = new SPen(SBrushes.Yellow, 0.5);

                // TabsBackgroundBrush that differ from TblHeaderBG setting
                TabBackgroundBrush = TblHeaderBackgroundBrush;

                // TabsPens
                TabBorderPen = new SPen(ForegroundBrush, 0.5);
                // TabBorderPen was just built from ForegroundBrush, and TabBackgroundBrush from
                // TblHeaderBackgroundBrush, so both depend on values set earlier in this branch.
                TabSelectedBorderPen = TabBorderPen;
                TabSelectedBackgroundBrush = BackgroundBrush;

                // Hovered tabs switch to black text on gray instead of keeping the silver
                // foreground.
                TabHoverForegroundBrush = SBrushes.Black;
                TabHoverBrush = SBrushes.Gray;
                TabForegroundBrush = ForegroundBrush;
                TabControlBackgroundBrush = BackgroundBrush;

                // Status/Toolbar
                StatusbarForeground = new SSolidColorBrush(SColor.FromArgb(255, 234, 237, 237));
                // The status bar uses a blue-gray (52, 73, 94); the toolbar background is then
                // assigned this same brush.
                StatusbarBackground = new SSolidColorBrush(SColor.FromArgb(255, 52, 73, 94));
                StatusBarLabelBorderPen = new SPen(new SSolidColorBrush(SKnownColor.Silver), 0.5);
                ToolbarForeground = new SSolidColorBrush(SColor.FromArgb(255, 251, 252, 252));
                ToolbarBackground = StatusbarBackground;
            }

            // From here on, resources are the same for both palettes, apart from those derived
            // from ForegroundBrush.
            DebugHighlightBrush = new SSolidColorBrush(SKnownColor.HotPink) { Opacity = 0.1 };
            // Its stops are added with offset 1 before 0.7, and the alphas run the opposite way
            // from ShinyShiftBrush: 136 at 0.7 and 8 at the bottom.
            ShiftOverlayBrush = new SLinearGradientBrush();
            ShiftOverlayBrush.StartPoint = new SPoint(0.5, 0);
            ShiftOverlayBrush.EndPoint = new SPoint(0.5, 1);
            ShiftOverlayBrush.GradientStops.Add(new SGradientStop(SColor.FromArgb(8, 255, 255, 255), 1));
            ShiftOverlayBrush.GradientStops.Add(new SGradientStop(SColor.FromArgb(136, 255, 255, 255), 0.7));

            // The popup font size is 11 in both palettes.
            PopupFontSize = 11;

            // ShiftRepeater
            ShiftScalePen = new SPen(ForegroundBrush, 0.5);

            // Tries Arial first and falls back to Tahoma, throwing only if both lookups return
            // null. The console warning is written before the fallback is attempted.
            DefaultGlyphTypeface = GraphicsInterface.Current.GetGlyphTypeface("Arial");
            if (DefaultGlyphTypeface == null)
            {
                Console.WriteLine("Warning : @ Themes.cs !Typeface.TryGetGlyphTypeface(out GlyphTypeface)");
                DefaultGlyphTypeface = GraphicsInterface.Current.GetGlyphTypeface("Tahoma");
                if (DefaultGlyphTypeface == null) throw new InvalidOperationException("Typeface not found");
            }

            // Arial has no fallback here. On a system without Arial, the lookup above can still
            // succeed through Tahoma, yet this line throws and construction fails.
            TableGlyphTypeface = GraphicsInterface.Current.GetGlyphTypeface("Arial");
            if (TableGlyphTypeface == null) throw new InvalidOperationException("Typeface not found");

            // Courier New is required. The warning is printed and then the constructor throws, so
            // there is no fallback.
            FixedWidthGlyphTypeface = GraphicsInterface.Current.GetGlyphTypeface("Courier New");
            if (FixedWidthGlyphTypeface == null)
            {
                Console.WriteLine("Warning : @ Themes.cs !Typeface.TryGetGlyphTypeface(out GlyphTypeface)");
                throw new InvalidOperationException("Typeface not found");
            }
            // WindowBorderPen and ThinDarkPen have identical settings (gray 62, PixelWidth) but
            // are separate pen objects.
            WindowBorderPen = new SPen(new SSolidColorBrush(SColor.FromRgb(62, 62, 62)), SimpleGraphicsInterface.PixelWidth);
            ThinDarkPen = new SPen(new SSolidColorBrush(SColor.FromRgb(62, 62, 62)), SimpleGraphicsInterface.PixelWidth);
            ColumnPen = new SPen(new SSolidColorBrush(SColor.FromRgb(182, 182, 182)), SimpleGraphicsInterface.PixelWidth);
            // Both dash styles are built from the list {6, 10} and differ only in the second
            // argument: 8 for ColumnPen and 6 for CoverColumnPen.
            var dashes = new List<double> { 6, 10 };
            ColumnPen.DashStyle = new SDashStyle(dashes, 8);
            CoverColumnPen = new SPen(new SSolidColorBrush(SColor.FromRgb(182, 182, 182)), SimpleGraphicsInterface.PixelWidth);
            CoverColumnPen.DashStyle = new SDashStyle(dashes, 6);
            TblInternalBorderPen = new SPen(new SSolidColorBrush(SColor.FromRgb(191, 191, 191)), SimpleGraphicsInterface.PixelWidth);
            // Unlike the other border pens here, this one has a fixed thickness of 1 rather than
            // PixelWidth.
            CoverTblVioBorderPen = new SPen(new SSolidColorBrush(SKnownColor.LightSkyBlue), 1);

            // These are the same white stops (alpha 8 at the top, 136 at the bottom) as the dark
            // ShinyShiftBrush, but applied in both palettes.
            MenuItemShiftBrush = new SLinearGradientBrush();
            MenuItemShiftBrush.StartPoint = new SPoint(0.5, 0);
            MenuItemShiftBrush.EndPoint = new SPoint(0.5, 1);
            var menuShadowOffsetTop = SColor.FromArgb(8, 255, 255, 255);
            var menuShadowOffsetBottom = SColor.FromArgb(136, 255, 255, 255);
            MenuItemShiftBrush.GradientStops.Add(new SGradientStop(menuShadowOffsetTop, 0));
            MenuItemShiftBrush.GradientStops.Add(new SGradientStop(menuShadowOffsetBottom, 1));

            GridSplitterBrush = SBrushes.LightGray;
            BorderBrush = SBrushes.LightGray;

            // Disabled controls use black at alpha 38 of 255, about 15%, in both palettes.
            DisabledControlForegroundBrush = new SSolidColorBrush(SColor.FromArgb(38, 0, 0, 0));
            DisabledControlBorderPen = new SPen(new SSolidColorBrush(SColor.FromArgb(38, 0, 0, 0)), 0.5);
        }

        /// <summary>
        /// This is a field initializer, so it runs before the constructor body and is not touched
        /// by the palette choice.
        /// </summary>
        public CultureInfo Culture = CultureInfo.InvariantCulture;

        /// <summary>
        /// Both corner radii default to 4 and are public fields that callers may overwrite.
        /// </summary>
        public double RectangleCornerRadiusX = 4;
        public double RectangleCornerRadiusY = 4;

        public SBrush BackgroundBrush { get; set; }
        public SColor TblHeaderBackgroundColor { get; set; }
        public SBrush ForegroundBrush { get; set; }
        public SBrush BorderBrush { get; set; }

        public SBrush StatusbarBackground { get; set; }

        public bool DarkBackground { get; set; }

        /// <summary>
        /// This is initialized at declaration to white and is never changed by the constructor, so
        /// it stays white even for the dark palette.
        /// </summary>
        internal SBrush WindowBackgroundBrush = SBrushes.White;

        /// <summary>
        /// The splitter thickness is fixed at 4 for both palettes.
        /// </summary>
        internal double GridSplitterThickness = 4;

        internal SBrush BetweenDaysBrush;
        internal SPen DayColumnPen;

        internal SPen ColumnPen;
        internal SPen CoverColumnPen;
        internal SPen ShiftScalePen;

        public SBrush FrozenBrush;
        internal SBrush CoverTblVioForeground;

        internal SPen CoverTblVioBorderPen;

        internal SLinearGradientBrush ShiftOverlayBrush;

        internal SPen SelectionBoxBorderPen;
        internal SLinearGradientBrush ShinyShiftBrush;

        internal SPen ViolationHighlightPenTasksView;
        internal SPen WarningHighlightPenTasksView;

        internal SPen ViolationHighlightPenShiftsView;
        internal SLinearGradientBrush MenuItemShiftBrush;

        internal double PopupFontSize;
        internal SColor BackgroundBrushColor;

        internal SColor TabsTblHeaderBackgroundColor;
        internal SBrush TblHeaderBackgroundBrush;
        internal SBrush ColumnHeaderHighlightBackgroundBrush;
        internal SBrush ColumnHeaderHighlightForegroundBrush;
        internal SPen WindowBorderPen;

        internal SPen ThinDarkPen;
        internal SPen TblInternalBorderPen;
        internal SPen TblHeaderBorderPen;
        internal SPen TblRowPen;

        internal SBrush HighlightBrush;
        internal SBrush DebugHighlightBrush;
        internal SPen HighlightBorderPen;
        internal SPen DisabledControlBorderPen;

        internal SBrush TextHighlightBrush;

        /// <summary>
        /// After a successful construction, all three typefaces are non-null, because every null
        /// lookup result ends in a throw.
        /// </summary>
        internal SGlyphTypeface FixedWidthGlyphTypeface;
        public SGlyphTypeface DefaultGlyphTypeface;
        internal SGlyphTypeface TableGlyphTypeface;

        public SPen HyperlinkPen;

        internal SBrush StatusbarForeground;
        internal SPen StatusBarLabelBorderPen;
        internal SBrush ToolbarForeground;
        internal SBrush ToolbarBackground;

        internal SBrush PopUpForeground;
        internal SBrush PopupBackgroundBrush;

        internal SBrush GridSplitterBrush;

        internal SBrush TabBackgroundBrush;
        internal SPen TabBorderPen;
        internal SPen TabSelectedBorderPen;
        internal SBrush TabSelectedBackgroundBrush;
        internal SBrush TabHoverForegroundBrush;
        internal SBrush TabHoverBrush;
        internal SBrush TabForegroundBrush;
        internal SBrush TabControlBackgroundBrush;

        internal SBrush DisabledControlForegroundBrush;
    }

}
