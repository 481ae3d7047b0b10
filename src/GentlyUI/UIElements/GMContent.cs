using GentlyUI.ModularUI;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// A layout block (vertical layout, footer, ...) that UI definitions add with AddContent.
    /// </summary>
    public class GMContent : UIContentContainer
    {
    }
}
