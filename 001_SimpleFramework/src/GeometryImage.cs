/*
 * Holds a vector image as an ordered list of brush and geometry pairs, each built from a colour
 * string and a geometry string, and paints it into a drawing context at a point, scaled if asked.
 * Every draw pushes one transform group, fills the geometries in list order so later ones land
 * over earlier ones, then pops the group. When the image is disabled, each brush is swapped for a
 * copy with lowered alpha. DrawContent fits the image into a table cell: it checks that the image
 * plus paddings fits, centres it, and draws unless only measuring.
 */
using System;
using System.Collections.Generic;
using SimpleFramework.Controls;
using SimpleFramework.Media;

namespace SimpleFramework
{
    class GeometryImage : IDynamicTableImage
    {
        /// <summary>
        /// When null, ToString falls back to the text "Image".
        /// </summary>
        internal string altText;
        List<GeoDrawing> drawings = new List<GeoDrawing>();
        /// <summary>
        /// Natural size of the image. DrawImage derives its scale factors from it and DrawContent
        /// tests the fit with it. It starts at 0 by 0.
        /// </summary>
        internal SSize Size = new SSize(0d, 0d);

        public GeometryImage()
        {

        }

        public GeometryImage(SSize size)
        {
            Size = size;
        }

        public GeometryImage(SSize size, string altText)
        {
            Size = size;
            this.altText = altText;
        }

        public override string ToString()
        {
            if (altText != null)
                return altText;
            return "Image";
        }

        /// <summary>
        /// Both strings are parsed once, here, and not on each draw. The order of calls is the
        /// order in which the geometries are painted.
        /// </summary>
        internal void AddDrawing(string brush, string geometry)
        {
            SSolidColorBrush b = new SSolidColorBrush(SColor.ParseColor(brush));
            SGeometry g = GraphicsInterface.Current.GeometryParse(geometry);
            GeoDrawing gd = new GeoDrawing(b, g);
            drawings.Add(gd);
        }

        internal void DrawImage(IDrawingContext dc, SPoint pt, bool isEnabled, double width, double height)
        {
            // The factor is target size over natural size. For example, Size.Width 16 and width 32
            // give scaleX 2. An equal size gives exactly 1, so DrawImageScaled adds no scale
            // transform.
            double scaleX = width != Size.Width ? width / Size.Width : 1;
            double scaleY = height != Size.Height ? height / Size.Height : 1;
            DrawImageScaled(dc, pt, isEnabled, scaleX, scaleY);
        }

        internal void DrawImage(IDrawingContext dc, SPoint pt, bool isEnabled)
        {
            DrawImageScaled(dc, pt, isEnabled, 1.0, 1.0);
        }

        internal void DrawImageScaled(IDrawingContext dc, SPoint pt, bool isEnabled, double scaleX, double scaleY)
        {
            STransformGroup tg = GraphicsInterface.Current.CreateTransformGroup();
            // The scale is added only when an axis differs from 1, and it goes into the group
            // before the translation to pt.
            if (scaleX != 1 || scaleY != 1)
                tg.AddChild(GraphicsInterface.Current.CreateScaleTransform(scaleX, scaleY));
            tg.AddChild(GraphicsInterface.Current.CreateTranslateTransform(pt.X, pt.Y));
            // The pushed group holds for every geometry in the loop, and the Pop at the end keeps
            // it from applying to later drawing on dc.
            dc.PushTransform(tg);
            for (int i = 0; i < drawings.Count; i++)
            {
                GeoDrawing gd = drawings[i];
                SGeometry g = gd.Geometry;
                SBrush b;
                if (!isEnabled)
                    b = new SSolidColorBrush(ReduceAlpha(gd.Brush.Color));
                else
                    b = gd.Brush;
                // The pen argument is null, so only the brush is given for each geometry.
                dc.DrawGeometry(b, null, g);
            }
            dc.Pop();
        }

        internal static SColor ReduceAlpha(SColor color)
        {
            byte newAlpha = 38;
            // Colours already at or below the cap keep their alpha. For example, alpha 255 becomes
            // 38, while alpha 20 stays 20. Red, green and blue are always kept.
            if (color.a <= newAlpha) return color;
            return SColor.FromArgb(newAlpha, color.r, color.g, color.b);
        }

        byte ConvertCol(byte val)
        {
            return Math.Max((byte)(val + 180), (byte)(220));
        }

        public DrawingResult DrawContent(IDrawingContext drawingContext, double x, double y, double cellWidth, ColumnHorizontalAlignment horizontalAlignment, double cellHeight, double leftPadding, double rightPadding, bool measureOnly, double topPadding, double bottomPadding, CellStyle cellStyle)
        {
            double imageHeight = Size.Height;
            double imageWidth = Size.Width;
            double requiredWidth = imageWidth + leftPadding + rightPadding;
            double requiredHeight = imageHeight + topPadding + bottomPadding;
            // Either axis overflowing fails the whole fit. For example, an image 40 wide with
            // paddings 5 and 5 needs 50, which fails in a cell 48 wide.
            if (requiredWidth > cellWidth || requiredHeight > cellHeight)
            {
                // On failure the point is (0,0), but both the image size and the required size are
                // still reported, so the caller can learn how much space is needed.
                return new DrawingResult(false, new SPoint(0, 0), imageWidth, requiredWidth, imageHeight, requiredHeight);
            }

            // Centring uses the whole leftover cell space and not the paddings. For example, cell
            // width 100 and image width 40 leave 60, so the image starts 30 past x.
            double paddingsHorizontal = cellWidth - imageWidth;
            double paddingsVertical = cellHeight - imageHeight;
            // default SimpleHorizontalAlignment.Center
            double leftOffset = paddingsHorizontal / 2;
            double topOffset = paddingsVertical / 2;

            SPoint pt = new SPoint(x + leftOffset, y + topOffset);
            if (!measureOnly)
            {
                // A missing cell style counts as enabled.
                bool isEnabled = cellStyle == null || cellStyle.IsEnabled;
                DrawImage(drawingContext, pt, isEnabled);
            }
            return new DrawingResult(true, pt, imageWidth, requiredWidth, imageHeight, requiredHeight);
        }
    }
}
