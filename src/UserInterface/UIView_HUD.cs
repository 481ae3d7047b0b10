/*
 * When the HUD view starts closing, it also asks the ingame UI service to stop all active modes.
 */
using Framework.Services;
using Service.IngameUI;

namespace UserInterface
{
    public class UIView_HUD : UIView
    {
        [InjectService] private IIngameUIService ingameUIService;

        public override string ViewType => "HUD";

        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();
            ingameUIService.TryStopAllModes(false, true);
        }
    }
}
