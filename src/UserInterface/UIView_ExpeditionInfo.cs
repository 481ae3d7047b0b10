/*
 * Drives the expedition HUD panel. It shows the POI title, the vehicle behind the end-expedition
 * button, the explorer list, progress toward tech point thresholds, the current tech point total,
 * the instructions and, when the POI produces resources, its production rate. Threshold outputs
 * are spawned once at initialization and kept for the view's lifetime. Explorer outputs and
 * instructions are spawned on each open and despawned when closing finishes. Opening reads the
 * active expedition and subscribes to its progress, the technology service's tech points and the
 * POI's resource production component, and each callback rewrites only its own output.
 */
using System.Collections.Generic;
using System.IO;
using Components;
using Service.Expedition;
using Service.ExpeditionInput;
using UnityEngine;
using Framework.Services;
using UnityEngine.UI;
using Service.Asset;
using Service.Data;
using Service.Input;
using GentlyUI.UIElements;
using UnityEngine.Events;
using Service.IngameUI;
using Service.Technology;
using UnityEngine.EventSystems;
using SharedData;
using Service.GameplayCamera;
using Framework;
using GentlyUI;
using Service;
using Service.EntityManager;
using Service.Localization;
using Service.UIData;
using UnityEngine.Serialization;
using Modsettings;
using GentlyUI.ModularUI;
namespace UserInterface {
/// <summary>
/// Opens if characters packed the stuff and went out.
/// Contains Location, characters to control, ship to escape involves and finish button
/// Has a sideinfo for current story point which could lead to a step to take
/// </summary>
public class UIView_ExpeditionInfo : UIView {
	[InjectService]
	private IExpeditionService expeditionService;
	[InjectService]
	private IEntityManagerService entityManagerService;
	[InjectService]
	private IExpeditionInputService expeditionInputService;
	[InjectService]
	private IIngameUIService ingameUIservice;
	[InjectService]
	private IAssetService assetService;
	[InjectService]
	private ITechnologyService technologyService;
	
	
	[SerializeField]
	private UITextComponent poiNameOutput;
	
	[SerializeField]
	private UIEntityOutput endExpeditionEntity;
	[SerializeField]
	private UIButton endExpeditionButton;
	
	[SerializeField, Space]
	private RectTransform explorersContainer;
	
	[SerializeField, Space]
	private UIExpeditionProgress expeditionProgress;
	
	[SerializeField, Header("Tech Point Info")]
	private UIValueOutput currentTechPointsOutput;
	[SerializeField]
	private RectTransform unlockableTechPointsContainer;
	
	
	public override string ViewType => "EXPEDITIONINFO";

	/// <summary>
	/// Resource path of the pooled progress element that is spawned once per unlock threshold.
	/// </summary>
	private string techPointProgressPath = Path.Join("UI", "Elements", "unlockValueProgress");
	/// <summary>
	/// Filled in OnInitializeView in the same order as the settings' threshold list; every
	/// expedition progress change updates each entry.
	/// </summary>
	private List<UIUnlockValueProgress> techPointProgressOutputs = new ();
	
	[SerializeField, Space, Header("Instructions")]
	private GMAnimatedContainer instructions;
	
	[SerializeField]
	private RectTransform instructionsContent;
	
	[SerializeField, Header("Resource POI Info")]
	private GMAnimatedContainer resourcePOIInfo;
	
	[SerializeField]
	private UITextComponent productionOutput;
	
	/// <summary>
	/// Cached by SetupExpedition. The resource and progress callbacks read their metadata from it,
	/// so it must be set before they subscribe.
	/// </summary>
	private ActiveExpedition activeExpedition;

	protected override void OnInitializeView() {
		base.OnInitializeView();

		// One progress output per configured threshold. Each gets the threshold value and a label
		// of "+" followed by its tech point reward, so a threshold granting 2 points reads "+2".
		List<Modsettings.ExpeditionSettings.ExpeditionProgressThreshold> unlockThresholds = assetService.GetSettings().expeditionSettings.unlockThresholds;
		
		for (int i = 0, count = unlockThresholds.Count; i < count; i++) {
			var threshold = unlockThresholds[i];
			UIUnlockValueProgress progress = UISpawner<UIUnlockValueProgress>.SpawnUI(techPointProgressPath, unlockableTechPointsContainer);

			progress.Setup(
				threshold.threshold,
				UIData.UIIcons.GetIconSprite("techPoint"),
				"+" + threshold.techPoints.ToString(),
				new TooltipData(
					progress.transform as RectTransform,
					typeof(UIDef_ShortTooltip),
					new UIDef_ShortTooltipData() {
						locaHash = 1507528937,
						useMaxSize = true
					}));
			
			techPointProgressOutputs.Add(progress);
		}
		
		// Registered once at initialization rather than on open, so reopening the view does not
		// stack further click handlers.
		endExpeditionButton.OnClick.AddListener(EndExpedition);
		
		currentTechPointsOutput.SetTooltipData(
			new TooltipData(
				currentTechPointsOutput.transform as RectTransform,
				typeof(UIDef_SimpleTooltip),
				new UIDef_SimpleTooltipData() {
					icon = UIData.UIIcons.GetIconSprite("techPoint"),
					title = -320533135,
					description = 759735315
				}));
	}

	protected override void OnOpenViewStarted(object data = null) {
		base.OnOpenViewStarted(data);
		
		SetupExpedition();
		SetupInstructions();
		
		// Hidden instantly on each open. Only the production callback below shows it again, so a
		// POI without a production component keeps it hidden.
		resourcePOIInfo.HideContainer(true);
		
		// fireCreationIfAlreadyPresent makes the handler run at once when the POI already has the
		// component. The same handler is passed for both callback slots.
		dataService.SubscribeToComponent<POIResourceProductionComponent>(
			this, 
			activeExpedition.expeditionMetaData.entity, 
			OptionsComponentSubscription.fireCreationIfAlreadyPresent, 
			OnResourcePOIChanged, 
			OnResourcePOIChanged);
	}

	#region Resource Info

	/// <summary>
	/// Ignores its arguments and rebuilds the text from the expedition metadata: the stage at
	/// currentProductionStageIndex in the POI set's stage list, and only the first resource of that
	/// stage.
	/// </summary>
	private void OnResourcePOIChanged(int _entity, POIResourceProductionComponent _comp) {
		SharedData.Data.POIs.POIResourceProductionStage currentStage =
			activeExpedition.expeditionMetaData.ingamePOISet
				.resourceProductionStages[activeExpedition.expeditionMetaData.currentProductionStageIndex];

		Data.ResourceAmount producedResource = currentStage.resources[0];
		
		// The rate comes from the stage interval and the produced amount. It is then formatted and
		// inserted, together with the resource's text sprite, into the localized line.
		float resourceProductionRate =
			ingameUIservice.CalculateRPMValue(
				currentStage.interval,
				producedResource.Amount);
		
		Dictionary<string, string> replacements = new () {
			{"resource", assetService.GetTextSprite(producedResource.ResourceID)},
			{"rpm", ingameUIservice.FormatRPMToString(resourceProductionRate, true)}
		};
		
		productionOutput.SetTextByLocaHash(1309407421, replacements);
		
		resourcePOIInfo.ShowContainer();
	}

	#endregion

	#region Expedition Setup
	
	/// <summary>
	/// Any broadcast re-reads the active expedition and reruns the full setup; the data argument is
	/// not inspected.
	/// </summary>
	public override void BroadcastDataToView(object data) {
		base.BroadcastDataToView(data);
		
		SetupExpedition();
	}

	/// <summary>
	/// Reads the active expedition and fills every expedition-dependent output. Both
	/// OnOpenViewStarted and BroadcastDataToView call it.
	/// </summary>
	private void SetupExpedition() {
		activeExpedition = expeditionService.GetActiveExpedition();
		
		EntityDefinitionComponent vehicleDef = entityManagerService.GetInterWorld().GetEntityDefinitionComponent(activeExpedition.vehicle);

		// The end button's entity output shows the expedition vehicle, found by its definition ID
		// in the inter world.
		endExpeditionEntity.Setup(vehicleDef.entityDefinitionID);
		
		poiNameOutput.SetTextByLocaHash(activeExpedition.expeditionMetaData.eventContainer.title);
		
		endExpeditionButton.SetTooltipData(new TooltipData(
			endExpeditionButton.transform as RectTransform,
			typeof(UIDef_ShortTooltip),
			new UIDef_ShortTooltipData() {
				locaHash = -240191103
			}));
		
		SpawnExplorerOutputs(activeExpedition.explorerEntities);
		
		expeditionProgress.Setup(activeExpedition.expeditionMetaData);
		
		// Both subscriptions take this view as the subscriber and route changes to the handlers
		// below.
		activeExpedition.expeditionMetaData.currentProgress.SubscribeTo(this, OnExpeditionProgressChanged, true);
		technologyService.TechpointObservable().SubscribeTo(this, OnTechPointsChanged, true);
	}

	private void OnTechPointsChanged(int techPoints) {
		currentTechPointsOutput.SetLabel(ingameUIservice.FormatNumberToString(techPoints));
	}

	/// <summary>
	/// Turns solved interactions into a fraction of the event's total and passes it to each
	/// threshold output. For example, 3 solved of 12 total gives 0.25.
	/// </summary>
	private void OnExpeditionProgressChanged(int solved) {
		// Both operands are cast to float so the division is not integer division, which would
		// give 0 until every interaction is solved.
		float value = (float) solved / (float) activeExpedition.expeditionMetaData.eventContainer.totalProgressInteractions;
		
		for (int i = 0, count = techPointProgressOutputs.Count; i < count; i++) {
			techPointProgressOutputs[i].UpdateByExepditionProgress(value);
		}
	}

	private void SpawnExplorerOutputs(List<int> explorerEntities) {
		UIDefinitionSpawner.SpawnDefinition<UIDef_ExplorerOutput>(
			explorersContainer, 
			new UIDef_ExplorerOutputData() {
				characters = explorerEntities,
				onCharacterClicked = FocusAndSelectCharacter
			});
	}

	/// <summary>
	/// Click callback for the explorer outputs; it selects the clicked character entity through the
	/// expedition input service.
	/// </summary>
	private void FocusAndSelectCharacter(int characterEntity) {
		expeditionInputService.SelectEntity(characterEntity, true);
	}
	
	/// <summary>
	/// Opens the ENDEXPEDITION view on the expedition canvas and hands it the active expedition's
	/// POI and vehicle entities.
	/// </summary>
	private void EndExpedition() {
		uiService.OpenView(
			CanvasType.Expedition,
			"ENDEXPEDITION",
			new UIView_TransferResources_POIData() {
				poiEntity = activeExpedition.expeditionMetaData.entity,
				vehicleEntity = activeExpedition.vehicle
			});
	}
	
	/// <summary>
	/// Undoes the per-open spawns. The threshold outputs created at initialization stay in place.
	/// </summary>
	protected override void OnCloseViewFinished() {
		base.OnCloseViewFinished();

		UIDefinitionSpawner.DespawnDefinition(explorersContainer);

		ResetInstructions();
	}

	#endregion
	
	#region Instructions

	/// <summary>
	/// The instructions definition gets no data, and the animated container is shown after its
	/// content is spawned.
	/// </summary>
	private void SetupInstructions() {
		UIDefinitionSpawner.SpawnDefinition<UIDef_ExpeditionInstructions>(instructionsContent, null);
		instructions.ShowContainer();
	}

	private void ResetInstructions() {
		UIDefinitionSpawner.DespawnDefinition(instructionsContent);
		instructions.HideContainer(true);
	}

	#endregion
}

}
