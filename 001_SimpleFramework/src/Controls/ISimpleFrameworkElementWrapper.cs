namespace SimpleFramework.Controls
{
    /// <summary>
    /// Something that carries a framework element, such as a table cell that shows one.
    /// </summary>
    public interface ISimpleFrameworkElementWrapper
    {
        SimpleFrameworkElement FrameworkElement { get; }
    }
}
