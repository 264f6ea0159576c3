using SimpleFramework.Input;
using SimpleFramework.Media;

namespace SimpleFramework
{
    /// <summary>
    /// The color theme used to draw the framework.
    /// </summary>
    public class Theme
    {
        public Theme()
        {
        }

        /// <inheritdoc cref="DefaultTheme"/>
        public static DefaultTheme Current { get; set; } = new DefaultTheme(false);
    }
}
