/*
 * Default main menu view, opened as "Main", which spawns its definition and moves the camera to
 * position 0.
 */
namespace UserInterface
{
    public class UIView_MainMenu_DefaultMenu : UIView_MainMenuBaseWithDefinition<UIDef_MainMenu_DefaultMenu>
    {
        public override string ViewType => "Main";
        protected override int SetCameraPosition => 0;
    }
}
