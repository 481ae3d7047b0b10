/*
 * Main menu options view, opened as "Options", which spawns the options menu definition with its
 * data.
 */
namespace UserInterface
{
    public class UIView_MainMenu_OptionsMenu : UIView_MainMenuBaseWithDefinition<UIDef_MainMenu_OptionsMenu>
    {
        public override string ViewType => "Options";
    }
}
