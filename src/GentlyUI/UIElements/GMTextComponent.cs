using TMPro;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// The text element of GentlyUI (a TextMeshPro text that the UI definitions and pools know by
    /// type).
    /// </summary>
    public class GMTextComponent : TextMeshProUGUI
    {
    }
}
