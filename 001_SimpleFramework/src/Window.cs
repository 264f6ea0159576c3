/*
 * Declares an abstract element exposing a settable window size, and a static holder for the
 * current window interface.
 */
using SimpleFramework.Input;
using SimpleFramework.Media;

namespace SimpleFramework
{
    public abstract class WindowFrameworkElement : SimpleFrameworkElement
    {
        public abstract SSize WindowSize { get; set; }
    }

    public class WindowInterface
    {
        public static IWindowInterface Current;
    }
}
