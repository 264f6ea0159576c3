namespace SimpleFramework.Media
{
    /// <summary>
    /// GraphicsInterface - for loading graphics resources. Platform repositories must set Current.
    /// </summary>
    public class GraphicsInterface
    {
        /// <summary>
        /// Set by the platform layer before any graphics resources are loaded.
        /// </summary>
        public static IGraphicsInterface Current;
    }
}
