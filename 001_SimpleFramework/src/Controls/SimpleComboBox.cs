namespace SimpleFramework.Controls
{
    /// <summary>
    /// A combo box; the combo-box menu layout reads only its width.
    /// </summary>
    internal class SimpleComboBox
    {
        internal double Width { get; set; }
    }
}
