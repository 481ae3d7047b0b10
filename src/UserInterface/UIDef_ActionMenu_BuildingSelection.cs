/*
 * Builds one icon toggle per building category, in the order set by the UI settings' category
 * sorting, and requires UIDef_ActionMenu_BuildingSelectionData as its data. When a toggle turns
 * on, it spawns a UIDef_ActionMenu_Buildings sub-definition for that category into the container
 * given in the data, and records the category on the ActionMenu_Buildings view fetched in
 * PreCreateUI. All toggles join the data's toggle group and carry a tooltip built from the
 * category's sprite and its name and description hashes. Each toggle is registered for
 * highlighting under its category ID. OnDispose reverses the group and highlight registrations and
 * returns the pooled dictionary.
 */
using System.Collections.Generic;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Modsettings;
using Service.Asset;
using Service.EntityManager;
using Service.UI;
using Service.UIHighlighting;
using UnityEngine;
using UnityEngine.Pool;
namespace UserInterface
{
	public class UIDef_ActionMenu_BuildingSelection : UIDefinitionEZ2
	{
		[InjectService]
		private IAssetService assetService;

		[InjectService]
		private IEntityManagerService entityManager;

		[InjectService]
		private IUIService uiService;

		[InjectService]
		private IUIHighlightingService uiHighlightService;

		private UIView_ActionMenu_Buildings actionMenu;

		private int[] allCategories;

		private Dictionary<int, GMToggle> toggles;

		private UIDef_ActionMenu_BuildingSelectionData selectionData;

		/// <summary>
		/// Category whose toggle starts switched on. It is set only while still null, so it is
		/// fixed once and kept for this instance's lifetime.
		/// </summary>
		private int? initialCategoryToShow;

		public UIDef_ActionMenu_BuildingSelection(UIDefinitionContainer container, object data = null)
			: base(container, data)
		{
		}

		public override void PreCreateUI(object data = null)
		{
			base.PreCreateUI(data);
			// Fetched before CreateUI so that ShowBuildingForCategory can write
			// lastActiveBuildingCategory on this view.
			actionMenu = (UIView_ActionMenu_Buildings)(object)uiService.GetView(CanvasType.Ingame, "ActionMenu_Buildings");
		}

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);
			if (data is UIDef_ActionMenu_BuildingSelectionData)
			{
				UIDef_ActionMenu_BuildingSelectionData buildingSelectionData = (UIDef_ActionMenu_BuildingSelectionData)data;
				selectionData = buildingSelectionData;
				UISettings uiSettings = assetService.GetSettings().uiSettings;
				allCategories = uiSettings.buildingCategorySorting;
				// Pooled dictionary keyed by category ID, which OnDispose must release. A category
				// ID that appears twice in the sorting array would make Add throw.
				toggles = CollectionPool<Dictionary<int, GMToggle>, KeyValuePair<int, GMToggle>>.Get();
				int i = 0;
				for (int count = allCategories.Length; i < count; i++)
				{
					int cat = allCategories[i];
					// This runs only in the first iteration. Example: with sorting {5, 2, 9} and
					// categoryToOpen 9, the initial category is 9; without categoryToOpen it is 5.
					if (!initialCategoryToShow.HasValue)
					{
						initialCategoryToShow = cat;
						if (buildingSelectionData.categoryToOpen.HasValue)
						{
							initialCategoryToShow = buildingSelectionData.categoryToOpen.Value;
						}
					}
					// The lambda captures the per-iteration cat, so each toggle opens its own
					// category. Switching a toggle off does nothing here.
					UIToggle categoryToggle = (object)AddToggle("toggle_icon_floating", false, delegate(bool isOn)
					{
						if (isOn)
						{
							ShowBuildingForCategory(cat);
						}
					}, null, assetService.GetSprite(cat)) as UIToggle;
					UISettings.UIDataPack buildingCategoryUIDataPack = uiSettings.GetBuildingCategoryUIDataPack(cat);
					UIDef_SimpleTooltipData tooltipContent = new UIDef_SimpleTooltipData();
					tooltipContent.icon = assetService.GetSprite(cat);
					tooltipContent.title = buildingCategoryUIDataPack.nameLocaHash;
					tooltipContent.description = buildingCategoryUIDataPack.descriptionLocaHash;
					TooltipData tooltipData = new TooltipData(buildingSelectionData.tooltipTarget, typeof(UIDef_SimpleTooltip), tooltipContent);
					categoryToggle.SetTooltipData(tooltipData);
					toggles.Add(cat, categoryToggle);
					UIToggle toggle = categoryToggle;
					int categoryID = cat;
					int? initialCategory = initialCategoryToShow;
					// Only the toggle of the initial category starts on. This is set before the
					// toggle is assigned to the shared group.
					toggle.IsOn = categoryID == initialCategory;
					categoryToggle.Group = selectionData.toggleGroup;
					// Registered under the category ID, which is the same key OnDispose uses to
					// unregister.
					uiHighlightService.RegisterGenericUIHighlight(cat, categoryToggle);
				}
			}
			else
			{
				// With any other data no toggles are built and the dictionary is never obtained.
				Debug.LogError("Data for UIDef_ActionMenu_BuildingSelection needs to be of type UIDef_ActionMenu_BuildingSelectionData.");
			}
		}

		private void ShowBuildingForCategory(int categoryID)
		{
			// The category ID is passed as the sub-definition's data.
			SpawnSubDefinition<UIDef_ActionMenu_Buildings>(selectionData.container, categoryID);
			actionMenu.lastActiveBuildingCategory = categoryID;
		}

		public override void OnDispose()
		{
			foreach (KeyValuePair<int, GMToggle> toggle in toggles)
			{
				// Detaches each toggle from the shared group so the group keeps no reference to
				// disposed toggles.
				toggle.Value.Group = null;
				uiHighlightService.UnregisterGenericUIHighlight(toggle.Key);
			}
			toggles.Clear();
			// The dictionary is cleared before release so the pool hands out an empty one.
			CollectionPool<Dictionary<int, GMToggle>, KeyValuePair<int, GMToggle>>.Release(toggles);
			toggles = null;
			base.OnDispose();
		}
	}
}
