using System;

namespace SimpleFramework
{
    /// <summary>
    /// The new size only; the old size is not carried.
    /// </summary>
    public class SimpleSizeChangedEventArgs : EventArgs
    {
        public SSize NewSize { get; set; }
    }
}
