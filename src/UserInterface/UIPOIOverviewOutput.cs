/*
 * One point-of-interest entry in an overview list. Setup loads the entry's expedition data and
 * world position and builds its tooltip. Tick turns a pointer hover over the entry into a ping on
 * the large map. The ping is added once on enter and removed on exit, and ResetPing is the single
 * place that removes it. Setup and the pool reset both clear any active ping before the entry is
 * reused.
 */
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Service.EntityManager;
using Service.Input;
using Service.POI;
using Service.IngameUI;
using UnityEngine;
using Service.Localization;

namespace UserInterface
{
	public class UIPOIOverviewOutput : UIBaseEZ2, ITooltip, GentlyUI.IUITickable, IPooledUIResetter
	{
		// ------------------------------------------------------------ //
		// INJECTED SERVICES ------------------------------------------ //
		// ------------------------------------------------------------ //
		[InjectService] IPOIService poiService;
		[InjectService] IInputService inputService;
		[InjectService] IIngameUIService ingameUIServiceImpl;
		[InjectService] IEntityManagerService entityManagerService;

		// ------------------------------------------------------------ //
		// SERIALIZED FIELDS ------------------------------------------ //
		// ------------------------------------------------------------ //
		[SerializeField] private UIExpeditionProgress expeditionProgress;
		[SerializeField] private RectTransform requirementsContainer;
		[SerializeField] private GameObject highlight;

		// ------------------------------------------------------------ //
		// PRIVATE FIELDS --------------------------------------------- //
		// ------------------------------------------------------------ //
		private int entity;
		private ExpeditionMetaData expeditionMetaData;
		private Vector3 position;
		/// <summary>
		/// True while a ping for this entry is shown on the large map, so that add and remove are
		/// broadcast only once each.
		/// </summary>
		private bool pingActive;
		private TooltipData tooltipData;
		public UIPOIOverviewOutput()
		{
			var core = Framework.Core.GetInstance();
			core?.InjectServicesFor(this);
		}
		public void Setup(int poiEntity, bool doHighlight)
		{
			// This must run before the position changes, because the remove broadcast is sent with
			// the position stored from the previous Setup.
			ResetPing();
			entity = poiEntity;
			expeditionMetaData = poiService.GetPOI(entity);
			expeditionProgress.Setup(expeditionMetaData);
			position = entityManagerService.GetInterWorld().GetTransformComponent(entity)._position;
			// The highlight can start on independently of hovering. A later hover exit turns it
			// off only if a ping was active at that point.
			highlight.SetActive(doHighlight);

			var tooltipData = new UIDef_POITooltipData()
            {
				expeditionMeta = expeditionMetaData
			};
			this.tooltipData = new TooltipData(RectTransform, typeof(UIDef_POITooltip), tooltipData);
		}
        public void Tick(float unscaledDeltaTime)
		{
			var inputState = inputService.GetCurrentInputState();
			if (RectTransformUtility.RectangleContainsScreenPoint(RectTransform, inputState.pointerPosition, GentlyUI.UIManager.UICamera))
			{
				if (!pingActive)
				{
					// Adds a single ping at the entry's world position to the map named
					// "LargeMap", and lights the highlight while the pointer stays over the entry.
					ingameUIServiceImpl.BroadcastMinimapPingData(new MinimapPingData() { addPings = new() { position } }, "LargeMap");
					highlight.SetActive(true);
					pingActive = true;
				}
			}
			else
			{
				ResetPing();
			}
		}
		private void ResetPing()
        {
			if (pingActive)
			{
				ingameUIServiceImpl.BroadcastMinimapPingData(new MinimapPingData() { removePings = new() { position } }, "LargeMap");
				highlight.SetActive(false);
				pingActive = false;
			}
		}
        public void CreatePooledUICache()
        {
        }
        public void ResetPooledUI()
        {
			// Clearing the tooltip means a pooled entry offers none until Setup runs again.
			tooltipData = null;
			ResetPing();
		}
        public TooltipData GetTooltipData()
        {
            return tooltipData;
        }
	}
}
