/*
 * Tutorial menu view of the main menu, built from its definition type.
 */
namespace UserInterface
{
    public class UIView_MainMenu_TutorialMenu : UIView_MainMenuBaseWithDefinition<UIDef_MainMenu_TutorialMenu>
    {
        protected override bool ShouldBlurBackground => true;
        public override string ViewType => "TutorialMenu";
    }
}
