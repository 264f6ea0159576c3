namespace SimpleFramework.Controls
{
    /// <summary>
    /// A SelectionBox is visual element whose sole purpose is to superimpose visual elements on
    /// top of other UI elements.
    /// </summary>
    internal abstract class SelectionBoxBase
    {
        /// <summary>
        /// Each returns true only if the attach or detach succeeded; the manager keeps its state on
        /// false.
        /// </summary>
        internal abstract bool AddToParent();
        internal abstract bool RemoveFromParent();
        internal abstract SimpleFrameworkElement Parent { get; }
    }
}
