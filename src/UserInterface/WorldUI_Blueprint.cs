/*
 * A blueprint marker with a build button and a select button. Setup stores the world, reads the
 * entity's definition ID from its zone world and runs the base setup. It then replaces the
 * element's own click with the two buttons and subscribes to the zone inventory. On each inventory
 * update, the build button is enabled or disabled and its tooltip changed, depending on whether
 * the zone has the resources for that definition.
 */
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Building;
using Service.ZoneInventory;
using Service.Data;
using Service.EntityManager;
using Service.UI;
using UnityEngine;

namespace UserInterface
{
	public partial class WorldUI_Blueprint : WorldUI, ITooltip, UIServiceImpl.IIgnorePointerOverUI
	{
		[InjectService]
		private IBuildingService buildingService;
		[InjectService]
		private IZoneInventoryService zoneInventoryService;
		[InjectService]
		private IEntityManagerService entityManagerService;
		
		[SerializeField]
		private UIButton buildButton;

		[SerializeField]
		private UIButton selectButton;
		private int entityDefinitionID;
		
		private IUnsubscribable zoneInventorySubscription;

		public virtual void Setup(int? entity, Components.EZEcsWorld world, Vector3 worldPosition, Sprite icon, Bounds bounds = default)
		{
			dataService.UnsubscribeAndSetNull(ref zoneInventorySubscription);
			this.world = world;
			// The definition ID is kept in a field because OnZoneInventoryUpdated checks it on
			// every inventory change.
			entityDefinitionID = entityManagerService.GetZoneWorld(world.ZoneID).GetEntityDefinitionComponent(entity.Value).entityDefinitionID;
			
			base.Setup(entity, worldPosition, icon, bounds);

			// base.Setup has just set SelectEntity as this element's click, so removing it leaves
			// selection to selectButton.
			RemoveCurrentClickCallback();
			
			zoneInventorySubscription = zoneInventoryService._GetZoneInventory(world.ZoneID).SubscribeTo(this,OnZoneInventoryUpdated);
			
			buildButton.SetClickCallback(() =>
			{
				buildingService.BuildBluePrintBuilding(currentEntity.Value, world, false);
			});
			selectButton.SetClickCallback(SelectEntity);

			selectButton.SetTooltipData(new TooltipData(buildButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
			{
				locaHash = 340776683
			}));
		}

		private void OnZoneInventoryUpdated(System.Collections.Generic.Dictionary<int, int> inventory)
		{
			if (buildingService.HasEnoughResourcesToCreateBuilding(world.ZoneID, entityDefinitionID))
			{
				buildButton.SetInteractable(true);

				buildButton.SetTooltipData(new TooltipData(buildButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
				{
					locaHash = -247348358,
					useMaxSize = true
				}));
			}
			else
			{
				buildButton.SetInteractable(false);

				buildButton.SetTooltipData(new TooltipData(buildButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
				{
					locaHash = -487918817
				}));
			}
		}

		public override void OnReturn()
		{
			dataService.UnsubscribeAndSetNull(ref zoneInventorySubscription);
		}

		public override void ResetPooledUI()
		{
			base.ResetPooledUI();
			// Sharing OnReturn releases the inventory subscription on both the return and the
			// reset path.
			OnReturn();
		}
    }
}
