/*
 * Event data naming the TableColumn affected, as passed to ColumnResized handlers.
 */
using System;

namespace SimpleFramework.Controls
{
    internal class ColumnUpdatedEventArgs : EventArgs
    {
        internal TableColumn Column { get; set; }

        public ColumnUpdatedEventArgs()
        {

        }
    }
}
