/*
 * Hit-tests and resizes rectangles under the mouse. IsOnRectangle and GetRectangleResizeEdge share
 * one mutable edge tolerance, so changing it widens or narrows both the hover area and the grab
 * bands. GetRectangleResizeEdge names the edge or corner under a point. RectDragResize then moves
 * that edge to the mouse and reports the edge after any flip, and GetRectSides orders two corner
 * points into sides.
 */
namespace SimpleFramework;

public class DragFunctions
{
    internal static double RectMouseoverEdgeTolerance = 5.0;

    internal static bool IsOnRectangle(SRect rect, SPoint pt)
    {
        // The point counts as on the rectangle when it lies inside the rectangle grown by the
        // tolerance on every side; with tolerance 5, a rectangle from (0,0) to (100,50) accepts
        // points from (-5,-5) to (105,55).
        if (!(pt.X < rect.Left - RectMouseoverEdgeTolerance) && !(pt.X > rect.Right + RectMouseoverEdgeTolerance) && !(pt.Y < rect.Top - RectMouseoverEdgeTolerance))
        {
            return !(pt.Y > rect.Bottom + RectMouseoverEdgeTolerance);
        }

        return false;
    }

    public static RectEdge GetRectangleResizeEdge(SRect rect, SPoint pt)
    {
        double cornerSize = 10.0;
        // Bands are tested left, right, top, bottom in that order, so on a rectangle ten units
        // wide or less a point in both side bands resolves to the left side. Corners reach 10
        // units along each edge: for (0,0)-(100,50), (3,8) gives TopLeft and (50,-2) gives Top.
        if (pt.X >= rect.Left - RectMouseoverEdgeTolerance && pt.X <= rect.Left + RectMouseoverEdgeTolerance)
        {
            if (pt.Y <= rect.Top + cornerSize)
            {
                return RectEdge.TopLeft;
            }

            if (pt.Y >= rect.Bottom - cornerSize)
            {
                return RectEdge.BottomLeft;
            }

            return RectEdge.Left;
        }

        if (pt.X >= rect.Right - RectMouseoverEdgeTolerance && pt.X <= rect.Right + RectMouseoverEdgeTolerance)
        {
            if (pt.Y <= rect.Top + cornerSize)
            {
                return RectEdge.TopRight;
            }

            if (pt.Y >= rect.Bottom - cornerSize)
            {
                return RectEdge.BottomRight;
            }

            return RectEdge.Right;
        }

        if (pt.Y >= rect.Top - RectMouseoverEdgeTolerance && pt.Y <= rect.Top + RectMouseoverEdgeTolerance)
        {
            if (pt.X <= rect.Left + cornerSize)
            {
                return RectEdge.TopLeft;
            }

            if (pt.X >= rect.Right - cornerSize)
            {
                return RectEdge.TopRight;
            }

            return RectEdge.Top;
        }

        if (pt.Y >= rect.Bottom - RectMouseoverEdgeTolerance && pt.Y <= rect.Bottom + RectMouseoverEdgeTolerance)
        {
            if (pt.X <= rect.Left + cornerSize)
            {
                return RectEdge.BottomLeft;
            }

            if (pt.X >= rect.Right - cornerSize)
            {
                return RectEdge.BottomRight;
            }

            return RectEdge.Bottom;
        }

        return RectEdge.None;
    }

    public static (SRect r, RectEdge resizeEdge) RectDragResize(SPoint mousePt, SRect rect, RectEdge dragEdge)
    {
        bool isTopEdgeDown = dragEdge == RectEdge.Top || dragEdge == RectEdge.TopLeft || dragEdge == RectEdge.TopRight;
        bool isLeftEdgeDown = dragEdge == RectEdge.Left || dragEdge == RectEdge.TopLeft || dragEdge == RectEdge.BottomLeft;
        // The sides opposite the dragged edge stay put, also when the drag flips past them.
        double fixedX = isLeftEdgeDown ? rect.Right : rect.Left;
        double fixedY = isTopEdgeDown ? rect.Bottom : rect.Top;
        // Once the mouse crosses the opposite side, the flags flip and the mouse becomes the
        // moving side; while the mouse stays between the sides, the flags keep the value taken
        // from the dragged edge.
        if (mousePt.Y < rect.Top)
        {
            isTopEdgeDown = true;
        }
        else if (mousePt.Y > rect.Bottom)
        {
            isTopEdgeDown = false;
        }

        if (mousePt.X < rect.Left)
        {
            isLeftEdgeDown = true;
        }
        else if (mousePt.X > rect.Right)
        {
            isLeftEdgeDown = false;
        }

        SPoint topLeft = new SPoint(isLeftEdgeDown ? mousePt.X : fixedX, isTopEdgeDown ? mousePt.Y : fixedY);
        SPoint bottomRight = new SPoint(isLeftEdgeDown ? fixedX : mousePt.X, isTopEdgeDown ? fixedY : mousePt.Y);
        // Single-edge drags keep the other axis at the rectangle's own extent and report the edge
        // after any flip. Example: dragging Bottom of (0,0)-(100,50) to Y = -20 fixes Y at 0,
        // flips to Top and returns (0,-20)-(100,0) with Top, so feeding that rectangle and edge
        // back into the next call keeps 0 as the anchor.
        if (dragEdge == RectEdge.Top || dragEdge == RectEdge.Bottom)
        {
            dragEdge = (isTopEdgeDown ? RectEdge.Top : RectEdge.Bottom);
            topLeft.X = rect.Left;
            bottomRight.X = rect.Right;
        }
        else if (dragEdge == RectEdge.Left || dragEdge == RectEdge.Right)
        {
            dragEdge = (isLeftEdgeDown ? RectEdge.Left : RectEdge.Right);
            topLeft.Y = rect.Top;
            bottomRight.Y = rect.Bottom;
        }
        else if (isTopEdgeDown)
        {
            dragEdge = (isLeftEdgeDown ? RectEdge.TopLeft : RectEdge.TopRight);
        }
        else
        {
            dragEdge = (isLeftEdgeDown ? RectEdge.BottomLeft : RectEdge.BottomRight);
        }

        return (r: new SRect(topLeft, bottomRight), resizeEdge: dragEdge);
    }

    internal static (double top, double bottom, double left, double right) GetRectSides(SPoint pt1, SPoint pt2)
    {
        double top;
        double bottom;
        // Orders two arbitrary corner points into sides; for (10,40) and (30,5) it returns top 5,
        // bottom 40, left 10, right 30.
        if (pt1.Y > pt2.Y)
        {
            bottom = pt1.Y;
            top = pt2.Y;
        }
        else
        {
            bottom = pt2.Y;
            top = pt1.Y;
        }

        double left;
        double right;
        if (pt1.X > pt2.X)
        {
            right = pt1.X;
            left = pt2.X;
        }
        else
        {
            right = pt2.X;
            left = pt1.X;
        }

        return (top, bottom, left, right);
    }

    public DragFunctions()
    {
    }
}
