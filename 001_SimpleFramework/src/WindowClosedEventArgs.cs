/*
 * Carries the WindowResult a SimpleWindow closed with to Closed handlers.
 */
namespace SimpleFramework
{
    using System;

    public class WindowClosedEventArgs : EventArgs
    {
        public WindowResult WindowResult;
        public WindowClosedEventArgs() { }
    }
}
