using System;

namespace UserInterface
{
    /// <summary>
    /// Data of the toolbar view: its title and the definition it shows.
    /// </summary>
    public class UIView_ToolbarData
    {
        public int titleLocaHash;
        public Type definitionType;
    }
}
