// Stand-in for the platform back end: geometries that keep their data (rectangle, stream figures, parsed path markup).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using SimpleFramework;
using SimpleFramework.Media;

namespace PlatformStub
{
    /// <summary>
    /// A geometry made of figures, each a list of points; Kind tells how it was made.
    /// </summary>
    public class StubGeometry : SStreamGeometry
    {
        public readonly string Kind;
        public readonly List<List<SPoint>> Figures = new List<List<SPoint>>();

        public StubGeometry(string kind)
        {
            Kind = kind;
        }

        public static StubGeometry FromRect(SRect rect)
        {
            var geometry = new StubGeometry("Rect");
            geometry.Figures.Add(new List<SPoint> { rect.TopLeft, rect.TopRight, rect.BottomRight, rect.BottomLeft });
            return geometry;
        }

        /// <summary>
        /// Reads path markup: an optional fill rule (F0/F1), then M, L, H, V and Z commands, absolute
        /// in upper case and relative in lower case; numbers after a command repeat it.
        /// </summary>
        public static StubGeometry Parse(string pathData)
        {
            var geometry = new StubGeometry("Path");
            List<SPoint> figure = null;
            SPoint current = new SPoint(0, 0);
            char command = ' ';
            var tokens = Regex.Matches(pathData, @"[A-Za-z]|-?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?");
            for (int i = 0; i < tokens.Count; i++)
            {
                string token = tokens[i].Value;
                if (char.IsLetter(token[0]))
                {
                    command = token[0];
                    if (command == 'F')
                        i++;
                    else if (command == 'z' || command == 'Z')
                        figure = null;
                    continue;
                }
                double Next() => double.Parse(tokens[i++].Value, CultureInfo.InvariantCulture);
                bool relative = char.IsLower(command);
                double x = current.X, y = current.Y;
                // Path markup also defines curve and arc commands (C, Q, S, T, A); here they reach
                // the default case and throw FormatException.
                switch (char.ToUpperInvariant(command))
                {
                    case 'M':
                    case 'L':
                        x = Next() + (relative ? current.X : 0);
                        y = Next() + (relative ? current.Y : 0);
                        break;
                    case 'H':
                        x = Next() + (relative ? current.X : 0);
                        break;
                    case 'V':
                        y = Next() + (relative ? current.Y : 0);
                        break;
                    default:
                        throw new FormatException("Unsupported path command '" + command + "' in " + pathData);
                }
                i--;
                current = new SPoint(x, y);
                if (char.ToUpperInvariant(command) == 'M' || figure == null)
                {
                    figure = new List<SPoint>();
                    geometry.Figures.Add(figure);
                    if (char.ToUpperInvariant(command) == 'M')
                        command = relative ? 'l' : 'L';
                }
                figure.Add(current);
            }
            return geometry;
        }

        public SRect Bounds
        {
            get
            {
                double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
                foreach (var figure in Figures)
                    foreach (var point in figure)
                    {
                        left = Math.Min(left, point.X);
                        top = Math.Min(top, point.Y);
                        right = Math.Max(right, point.X);
                        bottom = Math.Max(bottom, point.Y);
                    }
                return left > right ? new SRect(0, 0, 0, 0) : new SRect(left, top, right - left, bottom - top);
            }
        }

        public override SStreamGeometryContext Open()
        {
            return new Context(this);
        }

        public override void Close()
        {
        }

        /// <summary>
        /// Adds the end point of each segment to the current figure.
        /// </summary>
        private class Context : SStreamGeometryContext
        {
            private readonly StubGeometry geometry;
            private List<SPoint> figure;

            public Context(StubGeometry geometry)
            {
                this.geometry = geometry;
            }

            public override void BeginFigure(SPoint startPoint, bool isFilled, bool isClosed)
            {
                figure = new List<SPoint> { startPoint };
                geometry.Figures.Add(figure);
            }

            public override void LineTo(SPoint point, bool isStroked, bool smoothJoin)
            {
                figure.Add(point);
            }

            public override void PolyLineTo(IList<SPoint> points, bool isStroked, bool smoothJoin)
            {
                figure.AddRange(points);
            }

            /// <summary>
            /// Only the end point of the arc is kept, so Bounds leaves out any part of the arc that
            /// bulges past its end points, unlike real geometry bounds, which include the curve.
            /// </summary>
            public override void ArcTo(SPoint point, SSize size, double rotationAngle, bool isLargeArc, SSweepDirection sweepDirection, bool isStroked, bool smoothJoin)
            {
                figure.Add(point);
            }

            public override void Close()
            {
            }
        }
    }
}
