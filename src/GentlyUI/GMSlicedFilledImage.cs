using UnityEngine.UI;

namespace GentlyUI
{
    /// <summary>
    /// A sliced image that is also filled by fillAmount (progress bars with borders), known to the
    /// UI by its own type.
    /// </summary>
    public class GMSlicedFilledImage : Image
    {
    }
}
