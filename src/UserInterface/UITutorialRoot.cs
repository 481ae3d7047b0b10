/*
 * Tutorial canvas root whose reset also closes the INFO view; its view-type names are kept as
 * constants.
 */
namespace UserInterface
{
    public class UITutorialRoot : UIRootEZ2
    {
        public override void OnResetAllViews()
        {
            base.OnResetAllViews();
            CloseView(VIEWS_TUTORIAL.INFO);
        }
    }

    public class VIEWS_TUTORIAL
    {
        public const string INFO = "INFO";
        public const string DIRECTIONS = "DIRECTIONS";
    }
}
