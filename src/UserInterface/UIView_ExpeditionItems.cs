/*
 * Lists the active expedition's items as pooled icon outputs keyed by item ID. Opening spawns one
 * output per item and sets its state, and a broadcast carrying an item ID string refreshes just
 * that item. UpdateItemState chooses the icon, click behaviour and visibility from the item's
 * state in the expedition metadata. The view closes itself when there are no items or when every
 * output is hidden, and closing returns all outputs to the pool.
 */
using System.Collections.Generic;
using System.IO;
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.UIElements;
using Service.Expedition;
using Service.GameplayCamera;
using SharedData;
using UnityEngine;
using UnityEngine.Events;
using Service;
using Service.Asset;
using Service.Input;
using UnityEngine.UI;
using GentlyUI.ModularUI;

namespace UserInterface {
/// <summary>
/// A list of items from the expedition service with an icon.
/// </summary>
public class UIView_ExpeditionItems : UIView {
	[SerializeField]
	private RectTransform itemContainer;
	
	[InjectService]
	private IExpeditionService expeditionService;
	[InjectService]
	private IAssetService assetService;
	[InjectService]
	private IGameplayCameraService gameplayCameraService;
	
	/// <summary>
	/// Maps item ID to its spawned output. It is recreated on every open and set to null after
	/// close.
	/// </summary>
	private Dictionary<string, UIExpeditionItem> itemOutputs;
	
	private string expeditionItemPath = Path.Join("UI", "Elements", "expeditionItem");

	public override string ViewType => "ITEMS";

	protected override void OnOpenViewStarted(object data = null) {
		base.OnOpenViewStarted(data); 

		itemOutputs = new Dictionary<string, UIExpeditionItem>();
		
		ActiveExpedition activeExpedition = expeditionService.GetActiveExpedition();

		// With no items the view closes at once and spawns nothing.
		if (activeExpedition.items.Count == 0) {
			uiService.CloseView(CanvasType.Expedition, ViewType);
			return;
		}

		foreach (var item in activeExpedition.items) {
			UIExpeditionItem output = UISpawner<UIExpeditionItem>.SpawnUI(
				expeditionItemPath,
				itemContainer);
				
			// Added before UpdateItemState runs, because that method looks the output up by ID.
			itemOutputs.Add(item.Key, output);
				
			UpdateItemState(item.Key);
		}
		
		// One more rebuild after every output exists, so the container's layout covers the full
		// list.
		LayoutRebuilder.ForceRebuildLayoutImmediate(itemContainer);
	}

	public override void BroadcastDataToView(object data) {
		base.BroadcastDataToView(data);

		// Broadcasts that are not strings are ignored.
		if (data is string itemID) {
			UpdateItemState(itemID);
		}
	}

	private void UpdateItemState(string itemID) {
		ActiveExpedition activeExpedition = expeditionService.GetActiveExpedition();
		var itemState = activeExpedition.expeditionMetaData.itemStates[itemID];

		UIExpeditionItem item = itemOutputs[itemID];

		Graph.POIGraph.Item expeditionItem = activeExpedition.items[itemID];
		
		// Items still in the Initial state, or whose icon ID is 0, get the placeholder icon.
		// Otherwise the sprite is loaded by that ID.
		if (itemState == Graph.POIGraph.Data.ItemState.Initial || expeditionItem.icon == 0) {
			//unknown, show placeholder icon
			item.SetIcon(UIData.UIIcons.GetIconSprite("missingRequirements"));
		} else {
			Sprite itemSprite = assetService.GetSprite(expeditionItem.icon);
			item.SetIcon(itemSprite);
		}

		// Active items become clickable and focus the camera on the entity mapped from the item's
		// interactable ID. The entity is resolved once here and captured by the callback.
		if (itemState == Graph.POIGraph.Data.ItemState.Active) {
			int interactableID = activeExpedition.expeditionMetaData.GetEntityByInteractableID(activeExpedition.items[itemID].interactable);

			item.SetClickCallback(() => gameplayCameraService.FocusEntityWithCamera(interactableID));
			item.ShowFocusIndicator(true);
			
			item.Interactable = true;
			item.ToggleUI(true);
		} else if (itemState == Graph.POIGraph.Data.ItemState.Completed) {
			item.RemoveCurrentClickCallback();
			item.ShowFocusIndicator(false);
			
			item.Interactable = false;
			item.ToggleUI(true);
		} else {
			item.ShowFocusIndicator(false);
			
			if (itemState == Graph.POIGraph.Data.ItemState.Hidden) {
				//hidden and not interactable
				item.ToggleUI(false);
			} else {
				item.ToggleUI(true);
			}
		}
		
		item.SetTooltipData(
			new TooltipData(
				item.transform as RectTransform,
				typeof(UIDef_ExpeditionItemTooltip), 
				new UIDef_ExpeditionItemTooltipData() { itemID = itemID }));
		
		LayoutRebuilder.ForceRebuildLayoutImmediate(itemContainer);

		// GetComponentsInChildren ignores inactive objects by default. Once every item output
		// exists, the view closes if none of them is active.
		if (itemOutputs.Count == activeExpedition.items.Count && base.GetComponentsInChildren<UIExpeditionItem>().Length == 0) {
			uiService.CloseView(CanvasType.Expedition, ViewType);
		}
	}

	/// <summary>
	/// Returns each output to the pool before clearing the map.
	/// </summary>
	private void ResetAllItems() {
		foreach (UIExpeditionItem item in itemOutputs.Values) {
			UISpawner<UIExpeditionItem>.ReturnUI(item);
		}
		
		itemOutputs.Clear();
		itemOutputs = null;
	}

	protected override void OnCloseViewFinished() {
		base.OnCloseViewFinished();
		
		ResetAllItems();
	}
}

}
