/*
 * Event data giving the previous and the new highlighted row numbers when the highlight moves.
 */
using System;

namespace SimpleFramework.Controls
{
    internal class HighlightedRowChangedEventArgs : EventArgs
    {
        internal int OldRow { get; set; }

        internal int NewRow { get; set; }

        public HighlightedRowChangedEventArgs()
        {

        }
    }
}
