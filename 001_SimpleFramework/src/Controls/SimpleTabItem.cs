/*
 * Content panel for one tab. It holds the header text, the header rectangle and row that
 * SimpleTabControl writes on each draw and reads for hit-testing, and a Selected event the control
 * raises.
 */
using System;
using SimpleFramework.Media;
using SimpleFramework.Input;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// Associated with a <see cref="SimpleTabControl"/> header element.
    /// </summary>
    internal class SimpleTabItem : SimplePanel
    {
        public string Header { get; set; } = "";

        internal SRect HeaderRect;
        internal int HeaderRow;

        internal event EventHandler<SimpleSelectionChangedEventArgs>? Selected;
        internal virtual void OnSelected(SimpleSelectionChangedEventArgs e)
        {
            Selected?.Invoke(this, e);
        }
    }
}
