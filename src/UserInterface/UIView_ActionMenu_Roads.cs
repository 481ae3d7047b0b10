/*
 * The roads tab of the action menu sets itself up from UIDef_ActionMenu_Roads under its own view
 * type when the view is initialized.
 */
namespace UserInterface
{
    using GentlyUI.ModularUI;

    public class UIView_ActionMenu_Roads : UIView
    {
        public override string ViewType => "ActionMenu_Roads";

        protected override void OnInitializeView()
        {
            Setup(UIRoot, ViewType, typeof(UIDef_ActionMenu_Roads));
        }
    }
}
