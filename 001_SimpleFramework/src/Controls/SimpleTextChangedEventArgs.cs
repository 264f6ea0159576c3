using System;

namespace SimpleFramework.Controls
{
    /// <summary>
    /// The text of a text box after it changed.
    /// </summary>
    internal class SimpleTextChangedEventArgs : EventArgs
    {
        internal string NewText { get; }

        internal SimpleTextChangedEventArgs(string newText)
        {
            NewText = newText;
        }
    }
}
