/*
 * Builds the depot inspector. A town-center depot gets a grid of toggles, one per anti-radiation
 * resource buff, that allow or block zone consumption of that resource. A storage with a zero base
 * value for all categories limits the resource list to its overridden categories and shows a
 * counter fed by the work-area query. Every depot ends with a detailed resource list
 * sub-definition.
 */
using Components;
using Data;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Graph.POIGraph.Events;
using static Modsettings.Radiation;
using Service;
using Service.CoarseGrid;
using Service.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UserInterface;

namespace UserInterface
{
	public partial class UIDef_InspectorDepot : UIDef_InspectorBuilding
	{
		public UIDef_InspectorDepot(UIDefinitionContainer container, object data = null)
			: base(container, data)
		{

		}

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);

			List<int> showResourceCategoriesOnly = null;

			bool hasTownCenter = this.world.HasTownCenterComponent(this.entity);

			// Together with hasTownCenter, this decides whether the resource list shows its item
			// tab.
			var isLandingStage = this.entityDefinition.ID == ModIndexAccess.building_landingStage;
			if (hasTownCenter)
			{
				base.AddHeadline(1853599687, null, false);

				base.AddContent_GridFixedColumns(4, 50f, Vector2.one * 15f, new RectOffset(15, 15, 0, 0));

				List<AntiRadiationResources> resourceBuffs = assetService.GetSettings().radiation.resourceBuffs;
				var itemCount = resourceBuffs.Count;
				// resourceID is declared inside the loop body, so each toggle's callback and
				// tooltip capture their own ID rather than the last one in the loop.
				for (int i = 0, imax = itemCount; i < imax; i++)
				{
					int resourceID = resourceBuffs[i].resourceID;
					// The starting checkmark comes from the zone consumption service, and clicking
					// it flips that service state.
					var s = base.AddToggle("toggle_checkmark_icon", this.IsConsumptionActive(resourceID),
						_isOn => ToggleResourceConsumption(_isOn, resourceID), null, assetService.GetSprite(resourceID)) as UIToggle;
					s.SetTooltipData(new TooltipData(s.transform as RectTransform, typeof(UIDef_ResourceTooltip),
						new UIDef_ResourceTooltipData() { resourceDataType = UIResourceOutput.ResourceDataType.ZoneInventory, resourceID = resourceID, zoneWorldIndex = world.ZoneID }));
				}
				base.EndContent();
			}

			StorageComponent storage;
			// Categories are restricted only when the storage gives no capacity to all categories
			// by default. Otherwise showResourceCategoriesOnly stays null and is passed to the
			// list as is.
			if (this.world.HasStorageComponent(this.entity, out storage) && storage.baseValueForAllCategories == 0)
			{
				// Collect the overridden storage categories
				showResourceCategoriesOnly = new List<int>();
				var storageOverrides = storage.overrideBaseValue;
				for (int i = 0, imax = storageOverrides.Length; i < imax; i++)
				{
					int buildingType = storageOverrides[i].categoryID;
					showResourceCategoriesOnly.Add(buildingType);
				}

				// The counter's icon comes from the UI data registered for QueryType.QTSlow.
				var queryType = this.uiDataService.GetUIDataForEnum<QueryType>((int)QueryType.QTSlow);

				Sprite spriteCategory = this.assetService.GetSprite(queryType.iconHash);

				var content = base.AddContent_GridFixedColumns(3, 50f);

				//this shows the storage modification buildings
				this.boostedBuildingsOutput = this.AddValueOutput("0", spriteCategory,
					typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData() { icon = spriteCategory, title = 996687160, description = -151157382 }, 0, TextAnchor.MiddleCenter);
				this.EndContent();
				// The alignment is set on the returned grid after EndContent, so it still applies
				// to the grid that holds the counter.
				content.childAlignment = TextAnchor.MiddleCenter;
			}

			base.AddHeadline(-492011863, null, false);
			RectTransform container = this.currentContainer;
			// The settler category is always excluded from the list, whichever categories are
			// shown.
			UIDetailedResourceListData data2 = new UIDetailedResourceListData
			{
				slotID = -1,
				resourceCategoriesToShow = showResourceCategoriesOnly,
				ignoreCategories = new List<int> { _ResCategoryID.resourceSettler },
				world = this.world,
				showItemTab = hasTownCenter || isLandingStage,
			};
			base.SpawnSubDefinition<UIDef_DetailedResourceList>(container, data2);
		}
		private bool IsConsumptionActive(int resourceID)
		{
			return this.zoneConsumptionService.IsResourceConsumptionAllowed(this.world.ZoneID, resourceID);
		}

		/// <summary>
		/// The new state comes from the service, not from isOn: an allowed resource is disallowed
		/// and a disallowed one is allowed.
		/// </summary>
		private void ToggleResourceConsumption(bool isOn, int resourceID)
		{
			if (this.zoneConsumptionService.IsResourceConsumptionAllowed(this.world.ZoneID, resourceID))
			{
				this.zoneConsumptionService.DisallowConsumption(this.world.ZoneID, resourceID);
			}
			else
			{
				this.zoneConsumptionService.AllowConsumption(world.ZoneID, resourceID);
			}
		}
		protected override void OnQueryChanged()
		{
			base.OnQueryChanged();
			// boostedBuildingsOutput exists only when the storage-override branch in CreateUI ran,
			// so other depots skip the label update.
			bool flag = this.boostedBuildingsOutput == null;
			if (!flag)
			{
				//get the results from the query
				List<CoarseQueryResult> queryResults = this.workAreaQuery.QueryResults;

				// The counter shows how many entities the work-area query found, formatted by the
				// in-game UI service.
				this.boostedBuildingsOutput.SetLabel(ingameUIService.FormatNumberToString(queryResults.Count, false, false));
			}
		}
	}
}
