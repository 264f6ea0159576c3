/*
 * Event data with the width and height before and after a resize; ScrollableTable receives it
 * through TableBodySizeChanged.
 */
using System;

namespace SimpleFramework.Controls
{
    public class SizeChangedEventArgs
    : EventArgs
    {
        public double PreviousWidth { get; set; }

        public double NewWidth { get; set; }

        public double PreviousHeight { get; set; }

        public double NewHeight { get; set; }

        public SizeChangedEventArgs()
        {

        }
    }
}
