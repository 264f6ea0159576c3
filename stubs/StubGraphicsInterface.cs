// Stand-in for the platform back end: the graphics factory, window surface size, repaint requests and mouse capture.
using System;
using SimpleFramework;
using SimpleFramework.Controls;
using SimpleFramework.Media;
using SimpleFramework.Media.Effects;

namespace PlatformStub
{
    /// <summary>
    /// Creates in-memory visuals, transforms, geometries and effects; knows the fonts Arial,
    /// Tahoma and Courier New.
    /// </summary>
    public class StubGraphicsInterface : IGraphicsInterface
    {
        public double DpiScaleX { get; set; } = 1.0;

        public double DpiScaleY { get; set; } = 1.0;

        public event EventHandler<SizeChangedEventArgs> SizeChanged;

        public SSize Size { get; private set; }

        /// <summary>
        /// Counts repaint requests.
        /// </summary>
        public int InvalidateCount { get; private set; }

        public bool MouseCaptured { get; private set; }

        public void SetSize(double width, double height)
        {
            var args = new SizeChangedEventArgs { PreviousWidth = Size.Width, PreviousHeight = Size.Height, NewWidth = width, NewHeight = height };
            Size = new SSize(width, height);
            SizeChanged?.Invoke(this, args);
        }

        public SVisual CreateContainerVisual(int zIndexCount)
        {
            return new StubContainerVisual(zIndexCount);
        }

        public SDrawingVisual CreateDrawingVisual()
        {
            return new StubDrawingVisual();
        }

        public SGeometry CreateRectGeometry(SRect rect)
        {
            return StubGeometry.FromRect(rect);
        }

        public SStreamGeometry CreateStreamGeometry()
        {
            return new StubGeometry("Stream");
        }

        public SGeometry GeometryParse(string pathData)
        {
            return StubGeometry.Parse(pathData);
        }

        public STransformGroup CreateTransformGroup()
        {
            return new StubTransformGroup();
        }

        public STranslateTransform CreateTranslateTransform()
        {
            return new StubTranslateTransform();
        }

        public STranslateTransform CreateTranslateTransform(double x, double y)
        {
            return new StubTranslateTransform { X = x, Y = y };
        }

        public STransform CreateScaleTransform(double scaleX, double scaleY)
        {
            return new StubScaleTransform(scaleX, scaleY);
        }

        public SEffect CreateDropShadowEffect(SColor color, double shadowDepth, double opacity, double blurRadius)
        {
            return new StubDropShadowEffect { Color = color, ShadowDepth = shadowDepth, Opacity = opacity, BlurRadius = blurRadius };
        }

        public SGlyphTypeface GetGlyphTypeface(string familyName)
        {
            switch (familyName)
            {
                case "Arial":
                case "Tahoma":
                    return new StubGlyphTypeface(0.5);
                case "Courier New":
                    return new StubGlyphTypeface(0.6);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The call only increments the counter and ignores the rectangle; nothing is repainted
        /// until Paint is called.
        /// </summary>
        public void Invalidate(SRect? rect)
        {
            InvalidateCount++;
        }

        public void CaptureMouse()
        {
            MouseCaptured = true;
        }

        public void ReleaseMouseCapture()
        {
            MouseCaptured = false;
        }
    }
}
