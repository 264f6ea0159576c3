/*
 * Abstract base for row items, giving each one a settable Index.
 */
using System;

namespace SimpleFramework.Controls
{
    internal abstract class RowObject
    {
        internal int Index { get; set; }
        protected RowObject()
        {

        }
    }
}
