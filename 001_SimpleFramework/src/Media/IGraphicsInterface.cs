using System;
using SimpleFramework.Controls;
using SimpleFramework.Media.Effects;

namespace SimpleFramework.Media
{
    /// <summary>
    /// Graphics back end that a platform layer implements and assigns to GraphicsInterface.Current:
    /// it creates the visuals, transforms, geometries, effects and typefaces the framework draws with.
    /// </summary>
    public interface IGraphicsInterface
    {
        /// <summary>
        /// Device pixels per unit, read by SimpleGraphicsInterface.
        /// </summary>
        double DpiScaleX { get; }

        double DpiScaleY { get; }

        /// <summary>
        /// Raised when the drawing surface changes size; the main window lays itself out again.
        /// </summary>
        event EventHandler<SizeChangedEventArgs> SizeChanged;

        SVisual CreateContainerVisual(int zIndexCount);

        SDrawingVisual CreateDrawingVisual();

        SGeometry CreateRectGeometry(SRect rect);

        SStreamGeometry CreateStreamGeometry();

        /// <summary>
        /// Parses path markup such as "F1M0,0L10,0 10,10z".
        /// </summary>
        SGeometry GeometryParse(string pathData);

        STransformGroup CreateTransformGroup();

        STranslateTransform CreateTranslateTransform();

        STranslateTransform CreateTranslateTransform(double x, double y);

        STransform CreateScaleTransform(double scaleX, double scaleY);

        SEffect CreateDropShadowEffect(SColor color, double shadowDepth, double opacity, double blurRadius);

        /// <summary>
        /// Returns null when the platform has no font of that family.
        /// </summary>
        SGlyphTypeface GetGlyphTypeface(string familyName);

        /// <summary>
        /// Asks for a repaint of the rectangle, or of the whole surface when it is null.
        /// </summary>
        void Invalidate(SRect? rect);

        void CaptureMouse();

        void ReleaseMouseCapture();
    }
}
