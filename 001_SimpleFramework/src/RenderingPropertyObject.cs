/*
 * Base for objects that raise RenderingPropertyChanged with themselves as sender; its handler
 * signature matches SimpleFrameworkElement.RenderingPropertyChangedHandler, which invalidates the
 * element.
 */
using System;

namespace SimpleFramework
{
    public class RenderingPropertyObject
    {
        public event EventHandler RenderingPropertyChanged;

        protected virtual void OnRenderingPropertyChanged(EventArgs e)
        {
            // With no handler attached, nothing is raised.
            RenderingPropertyChanged?.Invoke(this, e);
        }
        public RenderingPropertyObject()
        {
        }
    }
}
