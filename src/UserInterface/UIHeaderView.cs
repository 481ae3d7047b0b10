/*
 * Header that adds a sub-label text output, set through SetSubLabel, to the inherited title, icon
 * and close button.
 */
namespace UserInterface
{
    public class UIHeaderView : UIHeader
    {
        [UnityEngine.SerializeField]
        private UITextComponent subLabelOutput;

        public void SetSubLabel(string subLabel)
        {
            subLabelOutput.SetText(subLabel);
        }
    }
}
