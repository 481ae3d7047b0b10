/*
 * Opens the HUD and toggles the world Warnings view: Warnings are opened when no analytics view is
 * active and closed otherwise.
 */
using Framework.Services;
using Service.AnalyticsView;
using GentlyUI.ModularUI;

namespace UserInterface
{
	public class UIWorldView_HUD : UIView
	{
		[InjectService] private IAnalyticsViewService analyticsViewService;

		public override string ViewType
		{
			get
			{
				return "HUD";
			}
		}

		protected override void OnOpenViewStarted(object data = null)
		{
			base.OnOpenViewStarted(data);

			// The analytics view is read once when the HUD opens; later changes are not observed
			// here.
			if (analyticsViewService.GetCurrentViewObservable().Value == AnalyticsView.None)
			{
				uiService.OpenView(CanvasType.IngameWorld, "Warnings");

			} else
			{
				uiService.CloseView(CanvasType.IngameWorld, "Warnings");
			}
		}
	}
}
