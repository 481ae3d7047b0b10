/*
 * Places a world-space label for each interaction point group of the active expedition's event and
 * shows the labels while the pause input is held. Labels are spawned hidden on open, placed at the
 * group's interactable entity or at the POI entity, and kept in a map keyed by group. Tick shows
 * or hides them as the input is pressed and released. An expedition service listener re-evaluates
 * which labels qualify while they are displayed. Closing returns the labels to the pool and
 * removes the listener.
 */
using System.Collections.Generic;
using System.IO;
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Modsettings;
using Service;
using Service.EntityManager;
using Service.Expedition;
using Service.GraphLogic;
using Service.Input;
using Service.Localization;
using UnityEngine;

namespace UserInterface {
/// <summary>
/// Display all available interaction points with indicator on screen
/// </summary>
public partial class UIView_InteractionPoints : UIView, IUITickable {
	[SerializeField]
	private RectTransform interactionPointContainer; 
	
	[InjectService]
	private IExpeditionService expeditionService;
	[InjectService]
	private IEntityManagerService entityManagerService;
	[InjectService]
	private IInputService inputService;
	[InjectService]
	private IGraphLogicService graphLogicService;
	[InjectService]
	private ILocalizationService localizationService;
	
	
	private ActiveExpedition activeExpedition;
	
	/// <summary>
	/// Maps each group to its label. Filled in SetupExpedition and emptied on close.
	/// </summary>
	private Dictionary<Graph.POIGraph.InteractionPointGroup, WorldUI> interactionPointUIs = new Dictionary<Graph.POIGraph.InteractionPointGroup, WorldUI>();

	private string worldInteractionPointsPrefabPath = Path.Join("UI", "Elements", "worldLabel");

	public override string ViewType => "INTERACTIONPOINTS";
	
	/// <summary>
	/// True while the labels are shown. It makes show and hide act only when the pause input
	/// changes.
	/// </summary>
	private bool interactionPointsDisplayed;

	protected override void OnOpenViewStarted(object data = null) {
		base.OnOpenViewStarted(data);
		
		// Cached before SetupExpedition, which reads entity positions from it.
		interWorld = entityManagerService.GetInterWorld();
		
		SetupExpedition();

		expeditionService.AddInteractionGroupChangeListener(OnInteractionPointsUpdated);
	}

	#region Setup
	private void SetupExpedition() {
		activeExpedition = expeditionService.GetActiveExpedition();

		List<Graph.POIGraph.InteractionPointGroup> interactionPointGroups =
			activeExpedition.expeditionMetaData.eventContainer.interactionPointGroups;

		for (int i = 0, count = interactionPointGroups.Count; i < count; i++) {
			var group = interactionPointGroups[i];

			WorldUI labelUI = UISpawner<WorldUI>.SpawnUI(worldInteractionPointsPrefabPath, interactionPointContainer);

			Vector3 position;

			int? interactableEntity = null;
			
			// Groups without an interactable ID use the POI entity's position and pass a null
			// entity to the label.
			if (string.IsNullOrWhiteSpace(group.interactableId)) {
				position = interWorld.GetTransformComponent(activeExpedition.expeditionMetaData.entity)._position;
			} else {
				interactableEntity = activeExpedition.expeditionMetaData.GetEntityByInteractableID(group.interactableId);
				
				position = interWorld.GetTransformComponent(interactableEntity.Value)._position;
			}
			
			labelUI.Setup(interactableEntity, position);
			
			labelUI.SetLabel(localizationService.GetLocalization(group.name));

			// Hidden until the pause input is held.
			labelUI.AllowToShow(false, false);
			
			interactionPointUIs.Add(group, labelUI);
		}
	}
	#endregion

	#region Update Elements

	/// <summary>
	/// Listener for interaction group changes. It does nothing while the labels are hidden, because
	/// ShowInteractionPoints evaluates them the next time they are shown.
	/// </summary>
	private void OnInteractionPointsUpdated() {
		if (interactionPointsDisplayed) {
			foreach (var pair in interactionPointUIs) {
				if (ShouldShowIndicator(pair.Key, interWorld)) {
					pair.Value.AllowToShow(true, true);
				} else {
					pair.Value.AllowToShow(false, true);
				}
			}
		}
	}

	#endregion

	#region Reset
	
	protected override void OnCloseViewFinished() {
		base.OnCloseViewFinished();

		ResetInteractionPoints();
		
		expeditionService.RemoveInteractionGroupChangeListener(OnInteractionPointsUpdated);
	}

	private void ResetInteractionPoints() {
		foreach (var pair in interactionPointUIs) {
			UISpawner<WorldUI>.ReturnUI(pair.Value);
		}
		
		interactionPointUIs.Clear();
	}
	#endregion

	#region Show/Hide

	/// <summary>
	/// Only groups that pass ShouldShowIndicator are shown; the rest stay hidden.
	/// </summary>
	private void ShowInteractionPoints() {
		if (interactionPointsDisplayed == false) {
			foreach (var pair in interactionPointUIs) {
				if (ShouldShowIndicator(pair.Key, interWorld)) {
					pair.Value.AllowToShow(true, true);
				}
			}

			interactionPointsDisplayed = true;
		}
	}

	/// <summary>
	/// Hides every label, whatever its group's visibility.
	/// </summary>
	private void HideInteractionPoints() {
		if (interactionPointsDisplayed) {
			foreach (var pair in interactionPointUIs) {
				pair.Value.AllowToShow(false, true);
			}

			interactionPointsDisplayed = false;
		}
	}

	/// <summary>
	/// Labels stay up only while the pause input is held, and releasing it hides them all.
	/// </summary>
	public void Tick(float unscaledDeltaTime) {
		bool show = inputService.GetCurrentInputState().gamespeedPause.held;

		if (show) {
			ShowInteractionPoints();
		} else {
			HideInteractionPoints();
		}
	}

	//this will ask the logic graph service if any interaction point of the group is visible
	private bool ShouldShowIndicator(Graph.POIGraph.InteractionPointGroup group, Components.EZInterWorld interWorld) {
		// Labels of destroyed entities are never shown. Otherwise the group qualifies as soon as
		// one interaction point is visible, and the loop stops there. The interactable flag from
		// the graph logic is not used.
		int entity = activeExpedition.expeditionMetaData.GetEntityByInteractableID(group.interactableId);

		if (interWorld.HasTagAll(entity, EntityTagBits.DESTROYED)) {
			return false;
		}
		
		bool show = false;

		for (int i = 0, count = group.interactionPoints.Count; i < count; i++) {
			graphLogicService.GetPOIInteractionPointVisibility(group.interactionPoints[i], activeExpedition,
				out bool optionVisibility, out bool optionInteractable);

			if (optionVisibility) {
				show = true;
				break;
			}
		}

		return show;
	}
	#endregion
}
}
