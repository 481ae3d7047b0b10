using UnityEngine.UI;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// The image element of GentlyUI (an Image that the UI definitions and pools know by type).
    /// </summary>
    public class GMImageComponent : Image
    {
    }
}
