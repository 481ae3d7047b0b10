/*
 * Builds a one-entry selector: a single vehicle icon toggle in a horizontal toggle group, switched
 * on at creation. While on, it spawns UIDef_ActionMenu_Vehicles into the container taken from
 * UIDef_ActionMenu_VehicleSelectionData. The ActionMenu_Vehicles view is fetched in PreCreateUI.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.EntityManager;
using Service.UI;
using UnityEngine;

namespace UserInterface
{
	public class UIDef_ActionMenu_VehicleSelectionSelection : UIDefinitionEZ2
	{
		[InjectService]
		private IAssetService assetService;

		[InjectService]
		private IEntityManagerService entityManager;

		[InjectService]
		private IUIService uiService;

		private UIView_ActionMenu_Vehicles actionMenu;

		private GMToggleGroup toggleGroup;

		private RectTransform vehicleButtonContainer;

		public UIDef_ActionMenu_VehicleSelectionSelection(UIDefinitionContainer container, object data = null)
			: base(container, data)
		{
		}

		public override void PreCreateUI(object data = null)
		{
			base.PreCreateUI(data);
			actionMenu = (UIView_ActionMenu_Vehicles)(object)uiService.GetView(CanvasType.Ingame, "ActionMenu_Vehicles");
		}

		public override void CreateUI(object data = null)
		{
			base.CreateUI(data);
			if (data is UIDef_ActionMenu_VehicleSelectionData)
			{
				UIDef_ActionMenu_VehicleSelectionData vehicleSelectionData = (UIDef_ActionMenu_VehicleSelectionData)data;
				// Kept so that ShowVehiclesForCategory can spawn the vehicle list into this
				// container.
				vehicleButtonContainer = vehicleSelectionData.container;
				// The toggle added between AddToggleGroup and EndToggleGroup joins this group and
				// is set on at once, which spawns the vehicle list through its callback.
				toggleGroup = AddToggleGroup("toggleGroup_horizontal");
				((object)AddToggle("toggle_icon_floating", false, delegate(bool isOn)
				{
					if (isOn)
					{
						ShowVehiclesForCategory();
					}
				}, null, UIData.UIIcons.GetIconSprite("vehicle")) as UIToggle).IsOn = true;
				EndToggleGroup();
			}
			else
			{
				// With any other data no toggle is built and no list is spawned.
				Debug.LogError("Data for UIDef_ActionMenu_BuildingSelection needs to be of type RectTransform.");
			}
		}

		private void ShowVehiclesForCategory()
		{
			SpawnSubDefinition<UIDef_ActionMenu_Vehicles>(vehicleButtonContainer);
		}
	}
}
