/*
 * Shows the inventory of the active expedition's POI. Opening sets the header title and spawns a
 * POI inventory definition for the POI entity into the view's definition container, and closing
 * despawns it. Tick is empty, so the view does no per-frame work.
 */
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using SharedData;
using Service.Asset;
using Service.Expedition;
using Service.Input;
using Service.IngameUI;
using Service.Localization;
using Service.UIData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Modsettings;
using Service;
using Service.EntityManager;

namespace UserInterface {
/// <summary>
/// Display inventory of poi during expedition
/// </summary>
public class UIView_ExpeditionInventory : UIView, IUITickable {

	[InjectService]
	private IExpeditionService expeditionService;


	[SerializeField]
	private UIHeader header;
	
	private ActiveExpedition activeExpedition;

	public override string ViewType => "INVENTORY";
	
	protected override void OnOpenViewStarted(object data = null) {
		base.OnOpenViewStarted(data);
		
		header.SetLocalizedTitle(1982654508);

		// Read on every open, so the inventory follows whichever expedition is active at that
		// time.
		activeExpedition = expeditionService.GetActiveExpedition();
		
		UIDefinitionSpawner.SpawnDefinition<UIDef_POIInventory>(definitionContainer, new UIDef_POIInventoryData() { poiEntity = activeExpedition.expeditionMetaData.entity });
	}

	
	protected override void OnCloseViewFinished() {
		base.OnCloseViewFinished();
		
		UIDefinitionSpawner.DespawnDefinition(definitionContainer);
	}

	public void Tick(float unscaledDeltaTime) {
	}

}

}
