/*
 * Stores four independently settable corner radii, either all set to one value or given one by
 * one.
 */
namespace SimpleFramework
{
    public class SCornerRadius
    {
        double _topLeft;
        double _topRight;
        double _bottomLeft;
        double _bottomRight;

        // Constructors
        public SCornerRadius(double uniformRadius)
        {
            // One value sets all four corners to the same radius.
            _topLeft = _topRight = _bottomLeft = _bottomRight = uniformRadius;
        }

        /// <summary>
        /// The arguments go clockwise from the top left: topLeft, topRight, bottomRight,
        /// bottomLeft. This is not the order the fields are declared in.
        /// </summary>
        public SCornerRadius(double topLeft, double topRight, double bottomRight, double bottomLeft)
        {
            _topLeft = topLeft;
            _topRight = topRight;
            _bottomRight = bottomRight;
            _bottomLeft = bottomLeft;
        }

        // Properties
        public double TopLeft
        {
            get { return _topLeft; }
            set { _topLeft = value; }
        }

        public double TopRight
        {
            get { return _topRight; }
            set { _topRight = value; }
        }

        public double BottomRight
        {
            get { return _bottomRight; }
            set { _bottomRight = value; }
        }

        public double BottomLeft
        {
            get { return _bottomLeft; }
            set { _bottomLeft = value; }
        }
    }
}
