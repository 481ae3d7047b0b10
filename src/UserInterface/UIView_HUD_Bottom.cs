/*
 * Declares the lower HUD view, identified by the view type LowerHUD.
 */
namespace UserInterface
{
    public class UIView_HUD_Bottom : UIView
    {
        public override string ViewType => "LowerHUD";
    }
}
