/*
 * Lists every road type as pooled toggles in a scroll view. Turning one on starts road build mode
 * with its type, and turning all off stops it. When road build mode ends elsewhere, every toggle
 * is switched off. A technology unlock re-binds the displayed items, so each toggle's interactable
 * state follows its road's technology.
 */
using System.Collections.Generic;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Modsettings.Roads;
using Service.Asset;
using Service.Technology;
using Service.Roads;
using UnityEngine;
namespace UserInterface
{
	public partial class UIDef_ActionMenu_Roads : UIDefinitionEZ2
	{
		[InjectService]
		private IAssetService assetService;

		[InjectService]
		private ITechnologyService technologyService;

		[InjectService]
		private IRoadsService roadService;

		private RoadType[] allRoads;

		private GMPooledScrollView pooledScrollView;

		private GMToggleGroup toggleGroup;

		private UIRoadToggle prefab;

		private UIRoadToggle Prefab
		{
			get
			{
				if (prefab == null)
				{
					prefab = UIPrefabLoader.LoadUIElement("toggle_roadMenu").GetComponent<UIRoadToggle>();
				}
				return prefab;
			}
		}

		public UIDef_ActionMenu_Roads(UIDefinitionContainer container, object data = null)
			: base(container, data)
		{
		}

		public override void PostCreateUI(object data = null)
		{
			base.PostCreateUI(data);
			// Unlike the building menu, a null active toggle stops road build mode.
			toggleGroup.OnActiveToggleChanged.AddListener(ToggleRoadBuildingMode);
			roadService.GetBuildingModeActiveObservable().SubscribeTo(this, delegate(bool isActive)
			{
				if (!isActive)
				{
					toggleGroup.SetAllTogglesOff();
				}
			});
			technologyService.GetRecentlyUnlockedTechnologiesObservable().SubscribeTo(this, delegate(List<int> _)
			{
				// Re-runs OnUpdateItem for each displayed item, which recomputes the interactable
				// state from technology.
				pooledScrollView.UpdateAllDisplayedItems();
			});
		}

		private void ToggleRoadBuildingMode(GMToggle activeToggle)
		{
			if (activeToggle != null)
			{
				UIRoadToggle roadToggle = (UIRoadToggle)(object)activeToggle;
				roadService.StartBuildMode(roadToggle.RoadType.roadType);
			}
			else
			{
				roadService.StopBuildMode(true, true);
			}
		}

		private void OnUpdateItem(Behaviour item, int dataIndex)
		{
			UIRoadToggle roadToggle = (UIRoadToggle)(object)item;
			RoadType roadType = allRoads[dataIndex];
			roadToggle.Setup(roadType);
			// A freshly bound item shows as on when it matches the road type currently being
			// built, so scrolling keeps it in sync with the ongoing mode.
			roadToggle.IsOn = roadService.GetBuildModeRoadType() == roadToggle.RoadType.roadType;
			roadToggle.Group = toggleGroup;
			// Roads whose technology is not yet unlocked are still listed, but their toggles
			// cannot be used.
			roadToggle.SetInteractable(technologyService.IsTechnologyUnlocked(roadType.technology), false);
		}

		/// <summary>
		/// A released item leaves the group before it is reused.
		/// </summary>
		private void OnReturnItem(Behaviour item)
		{
			UIRoadToggle toggle = (UIRoadToggle)(object)item;
			toggleGroup.UnregisterToggle(toggle);
		}
	}
}
