/*
 * Lists a category's buildings as pooled toggles in a scroll view, starts building mode for the
 * toggle that becomes active, and keeps counts and unlock states current. OnZoneChanged
 * re-subscribes to the zone's per-type building lists, and OnBuildingAmountsChanged stores them
 * and refreshes the counts on every pooled item. OnUpdateItem sets up the toggle for
 * buildings[dataIndex] whenever the scroll view binds an item, and OnReturnItem removes a released
 * item from the group. PostCreateUI links the group with building mode in both directions: an
 * active toggle starts the mode, and the mode ending switches all toggles off.
 */
using System.Collections.Generic;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Components;
using Data.Technology;
using Service.Asset;
using Service.Building;
using Service.Data;
using Service.EntityManager;
using Service.Technology;
using Service.UI;
using Service.UIData;
using Service.ZoneQuery;
using UnityEngine;
using UnityEngine.EventSystems;
namespace UserInterface
{
	public partial class UIDef_ActionMenu_Buildings : UIDefinitionZone
	{
		[InjectService]
		private IUIDataService uiDataService;

		[InjectService]
		private IAssetService assetService;

		[InjectService]
		private IEntityManagerService entityManager;

		[InjectService]
		private IBuildingService buildingService;

		[InjectService]
		private IUIService uiService;

		[InjectService]
		private IZoneQueryService zoneQueryService;

		[InjectService]
		private ITechnologyService technologyService;

		/// <summary>
		/// Building definition IDs, indexed by the scroll view's data index in OnUpdateItem.
		/// </summary>
		private int[] buildings;

		private UIBuildingModeToggle prefab;

		private GMToggleGroup toggleGroup;

		private GMPooledScrollView pooledScrollView;

		private IUnsubscribable buildingAmountSubscription;

		/// <summary>
		/// Latest per-type building lists for the current zone. Only each list's Count is shown. It
		/// stays null until the first notification arrives.
		/// </summary>
		private Dictionary<int, List<int>> _buildingAmounts;

		private UIBuildingModeToggle lastProductionChainToggle;

		/// <summary>
		/// Loads the prefab on first access and caches the component afterwards.
		/// </summary>
		private UIBuildingModeToggle Prefab
		{
			get
			{
				if (prefab == null)
				{
					prefab = UIPrefabLoader.LoadUIElement("toggle_buildMenu").GetComponent<UIBuildingModeToggle>();
				}
				return prefab;
			}
		}

		public UIDef_ActionMenu_Buildings(UIDefinitionContainer container, object data = null)
			: base(container, data)
		{
		}

		protected override void OnZoneChanged()
		{
			// Drops the previous zone's subscription first, so that notifications for the old zone
			// cannot overwrite the counts of the new one.
			if (buildingAmountSubscription != null)
			{
				buildingAmountSubscription.Unsubscribe();
				buildingAmountSubscription = null;
			}
			currentZoneWorld = entityManager.GetZoneWorld(CurrentZoneID);
			buildingAmountSubscription = zoneQueryService.GetBuildingsPerTypes(CurrentZoneID).SubscribeTo(this, OnBuildingAmountsChanged);
		}

		private void OnBuildingAmountsChanged(Dictionary<int, List<int>> buildings)
		{
			_buildingAmounts = buildings;
			UpdateBuildingAmountOnBuildingToggles();
		}

		public override void PostCreateUI(object data = null)
		{
			base.PostCreateUI(data);
			// ToggleBuildingMode ignores a null active toggle, so turning every toggle off does
			// not stop building mode from here.
			toggleGroup.OnActiveToggleChanged.AddListener(ToggleBuildingMode);
			buildingService.GetBuildingModeActiveObservable().SubscribeTo(this, delegate(bool isActive)
			{
				if (!isActive)
				{
					// Keeps the toggles in sync when building mode ends elsewhere.
					toggleGroup.SetAllTogglesOff();
				}
			});
			// triggerOnSetup is false, so only later unlocks are handled. Initial states come from
			// Setup in OnUpdateItem.
			technologyService.GetRecentlyUnlockedTechnologiesObservable().SubscribeTo(this, OnTechnologiesChanged, triggerOnSetup: false);
		}

		private void OnTechnologiesChanged(List<int> newTechs)
		{
			// The scroll view is null after OnDispose.
			if (!(pooledScrollView == null))
			{
				List<UIBehaviour> allItems = pooledScrollView.GetAllItems();
				for (int i = 0; i < allItems.Count; i++)
				{
					UIBuildingModeToggle buildingToggle = (UIBuildingModeToggle)(object)allItems[i];
					TechnologyBuilding technologyForBuilding = assetService.GetTechnologyForBuilding(buildingToggle.EntityID);
					// Unlocks only the toggles whose building technology is in the newly unlocked
					// list. This path never locks a toggle.
					if (technologyForBuilding != null && newTechs.Contains(technologyForBuilding.technologyID))
					{
						buildingToggle.UpdateUnlockState(unlock: true);
					}
				}
			}
		}

		private void ToggleBuildingMode(GMToggle activeToggle)
		{
			if (activeToggle != null)
			{
				UIBuildingModeToggle buildingToggle = (UIBuildingModeToggle)(object)activeToggle;
				buildingService.StartBuildingMode(buildingToggle.EntityID, 0);
			}
		}

		private void OnUpdateItem(Behaviour item, int dataIndex)
		{
			UIBuildingModeToggle buildingToggle = (UIBuildingModeToggle)(object)item;
			int buildingID = buildings[dataIndex];
			assetService.GetEntityDefinition(buildingID).GetComponent<EntityInfoComponent>(out var entityInfo);
			BuildingModeData data = default(BuildingModeData);
			Sprite iconForBuilding = uiDataService.GetIconForBuilding(buildingID, assetService.GetEntityDefinition(buildingID));
			// While building mode runs, only the toggle of the building being placed is set on.
			// Example: placing building 42 turns on the item for 42 and no other. With no building
			// mode, every item is off.
			if (buildingService.GetBuildingModeData(ref data))
			{
				bool isActive = data.buildingDefinitionID == buildingID;
				buildingToggle.Setup(assetService.GetEntityDefinition(buildingID), isActive, null, iconForBuilding, allowHighlighting: true);
			}
			else
			{
				buildingToggle.Setup(assetService.GetEntityDefinition(buildingID), isOn: false, null, iconForBuilding, allowHighlighting: true);
			}
			// Shows the number of entities in the list for this type. Example: a list of 3 entity
			// IDs for building 42 shows 3. If no data has arrived yet, or the type is missing, the
			// count shown is 0.
			if (_buildingAmounts != null && _buildingAmounts.ContainsKey(buildingID))
			{
				buildingToggle.UpdateBuildingCount(_buildingAmounts[buildingID].Count);
			}
			else
			{
				buildingToggle.UpdateBuildingCount(0);
			}
			// The toggle rejoins the group each time it is bound, and OnReturnItem undoes this.
			buildingToggle.Group = toggleGroup;
		}

		private void UpdateBuildingAmountOnBuildingToggles()
		{
			if (!(pooledScrollView == null))
			{
				List<UIBehaviour> allItems = pooledScrollView.GetAllItems();
				for (int i = 0; i < allItems.Count; i++)
				{
					UIBuildingModeToggle buildingToggle = (UIBuildingModeToggle)(object)allItems[i];
					// Only the currently pooled items are refreshed. Items bound later take their
					// counts in OnUpdateItem.
					if (_buildingAmounts.ContainsKey(buildingToggle.EntityID))
					{
						buildingToggle.UpdateBuildingCount(_buildingAmounts[buildingToggle.EntityID].Count);
					}
					else
					{
						buildingToggle.UpdateBuildingCount(0);
					}
				}
			}
		}

		private void OnReturnItem(Behaviour item)
		{
			UIBuildingModeToggle buildingToggle = (UIBuildingModeToggle)(object)item;
			// A recycled item leaves the group, so a returned toggle cannot stay the group's
			// active toggle.
			toggleGroup.UnregisterToggle(buildingToggle);
		}

		public override void OnDispose()
		{
			base.OnDispose();
			pooledScrollView = null;
			if (toggleGroup != null)
			{
				toggleGroup.OnActiveToggleChanged.RemoveListener(ToggleBuildingMode);
				// The listener is removed before the group component is destroyed immediately.
				UnityEngine.Object.DestroyImmediate(toggleGroup);
				toggleGroup = null;
			}
		}
	}
}
