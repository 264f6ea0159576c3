// Stand-in for the platform back end: transforms with real matrix and point maths, read live when painted.
using System.Collections.Generic;
using SimpleFramework;
using SimpleFramework.Media;

namespace PlatformStub
{
    /// <summary>
    /// A translation whose X and Y are read each time it is used.
    /// </summary>
    public class StubTranslateTransform : STranslateTransform
    {
        public override double X { get; set; }

        public override double Y { get; set; }

        public override Matrix Value => new Matrix(1, 0, 0, 1, X, Y);

        public override SPoint Transform(SPoint point)
        {
            return new SPoint(point.X + X, point.Y + Y);
        }
    }

    /// <summary>
    /// A scale about the origin.
    /// </summary>
    public class StubScaleTransform : STransform
    {
        public readonly double ScaleX;
        public readonly double ScaleY;

        public StubScaleTransform(double scaleX, double scaleY)
        {
            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        public override Matrix Value => new Matrix(ScaleX, 0, 0, ScaleY, 0, 0);

        public override SPoint Transform(SPoint point)
        {
            return new SPoint(point.X * ScaleX, point.Y * ScaleY);
        }
    }

    /// <summary>
    /// Children applied in the order they were added.
    /// </summary>
    public class StubTransformGroup : STransformGroup
    {
        private readonly List<STransform> children = new List<STransform>();

        public override void AddChild(STransform transform)
        {
            children.Add(transform);
        }

        public override STransformGroup Clone()
        {
            var clone = new StubTransformGroup();
            clone.children.AddRange(children);
            return clone;
        }

        public override Matrix Value
        {
            get
            {
                Matrix value = Matrix.Identity;
                foreach (var child in children)
                    value = value * child.Value;
                return value;
            }
        }

        public override SPoint Transform(SPoint point)
        {
            foreach (var child in children)
                point = child.Transform(point);
            return point;
        }
    }
}
