namespace SimpleFramework.Controls
{
	using System.Collections.Generic;

	// Summary:
	//     Represents a tool bar menu button.
	internal class ToolBarMenuButton : ToolBarButton
    {
        /// <summary>
        /// ShowMenu adds only the items that are visible at the moment the menu opens.
        /// </summary>
        internal List<SimpleMenuItem> items = new List<SimpleMenuItem>();

		internal ToolBarMenuButton(ToolBarBase parent)
            : base(parent)
        {
        }
    }
}
