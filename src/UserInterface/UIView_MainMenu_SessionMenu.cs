/*
 * Session menu view of the main menu, built from its definition type.
 */
namespace UserInterface
{
    public class UIView_MainMenu_SessionMenu : UIView_MainMenuBaseWithDefinition<UIDef_MainMenu_SessionMenu>
    {
        protected override bool ShouldBlurBackground => true;
        public override string ViewType => "SessionMenu";
    }
}
