/*
 * Event data with the previously and newly selected items, held as plain objects.
 */
using System;

namespace SimpleFramework.Controls
{
    internal class SimpleSelectionChangedEventArgs : EventArgs
    {
        internal object OldItem;
        internal object NewItem;
    }
}
