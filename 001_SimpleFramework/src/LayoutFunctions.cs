/*
 * Places an item inside its container on each axis separately. From the alignment, margins and the
 * item and container sizes, it returns the item's offset from the container's origin and the size
 * the item should take. Alignments that match none of the four cases leave offset 0 and size 0.
 */
using System;

namespace SimpleFramework
{
    class LayoutFunctions
    {
        /// <param name="width">width of item</param>
        /// <param name="containerWidth">width of item's container</param>
        /// <param name="height">height of item</param>
        /// <param name="containerHeight">height of item's container</param>
        internal static (SVector Offset, SSize ContainerSize) CalculateOffsetAndSize(SimpleThickness margin,
            SimpleHorizontalAlignment horizontalAlignment, double width, double containerWidth,
            SimpleVerticalAlignment verticalAlignment, double height, double containerHeight)
        {
            double offsetX = 0;
            double containerX = 0;
            // Left puts the item at the left margin and keeps its own width.
            if (horizontalAlignment == SimpleHorizontalAlignment.Left)
            {
                offsetX = margin.Left;
                containerX = width;
            }
            else if (horizontalAlignment == SimpleHorizontalAlignment.Center)
            {
                // Center splits the leftover width evenly and does not use the margins. For
                // example, container 200 and width 50 give offset 75. A wider item gets a negative
                // offset.
                offsetX = (containerWidth - width) / 2;
                containerX = width;
            }
            else if (horizontalAlignment == SimpleHorizontalAlignment.Right)
            {
                // Right measures back from the container's right edge. For example, container 200,
                // width 50 and right margin 10 give offset 140.
                offsetX = containerWidth - (margin.Right + width);
                containerX = width;
            }
            else if (horizontalAlignment == SimpleHorizontalAlignment.Stretch)
            {
                // Stretch starts at the left margin and takes the width between both margins. For
                // example, container 200 with margins 10 and 20 gives offset 10 and width 170.
                offsetX = margin.Left;
                containerX = containerWidth - (margin.Left + margin.Right);
            }

            double offsetY = 0;
            double containerY = 0;
            // The vertical cases mirror the horizontal ones, with Top and Bottom margins in place
            // of Left and Right.
            if (verticalAlignment == SimpleVerticalAlignment.Top)
            {
                offsetY = margin.Top;
                containerY = height;
            }
            else if (verticalAlignment == SimpleVerticalAlignment.Center)
            {
                offsetY = (containerHeight - height) / 2;
                containerY = height;
            }
            else if (verticalAlignment == SimpleVerticalAlignment.Bottom)
            {
                offsetY = containerHeight - (margin.Bottom + height);
                containerY = height;
            }
            else if (verticalAlignment == SimpleVerticalAlignment.Stretch)
            {
                offsetY = margin.Top;
                containerY = containerHeight - (margin.Top + margin.Bottom);
            }

            var offset = new SVector(offsetX, offsetY);
            // Only the sizes are clamped at zero, so margins wider than the container give a size
            // of 0. Offsets can still be negative.
            var containerSize = new SSize(Math.Max(0, containerX), Math.Max(0, containerY));
            return (offset, containerSize);
        }
    }
}
