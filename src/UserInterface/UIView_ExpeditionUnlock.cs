/*
 * Shows a queue of unlock popups. Each popup is either a message with a title and subtitle, or a
 * technology with a title and an icon output. Data from opening or from broadcasts goes through
 * EnqueueData, which puts technology entries ahead of messages and drops repeated messages. Tick
 * counts an eight-second timer down, hides the popup once the time has run out and the pointer is
 * off it, and pulls the next entry; mainContainer's OnHide event is also wired to TryShowNext.
 * Spawned icon outputs are returned to the pool before the next entry and on reset.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Components;
using Data.Technology;
using Framework.Services;
using GentlyUI;
using GentlyUI.UIElements;
using Modsettings;
using Service.Asset;
using Service.Audio;
using Service.Input;
using Service.Technology;
using Service.UIData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Service;
using Service.Expedition;
using GentlyUI.ModularUI;

namespace UserInterface {
/// <summary>
/// Message entry. IsEqual treats two messages as equal when both the title and subtitle hashes
/// match, and EnqueueData uses this to skip duplicates.
/// </summary>
public class UIView_ExpeditionUnlockData_Message : UIView_ExpeditionUnlockData_Base {
	public int title;
	public int subTitle;

	public bool IsEqual(UIView_ExpeditionUnlockData_Base other) {
		if (other is UIView_ExpeditionUnlockData_Message message && message.title == title && message.subTitle == subTitle) {
			return true;
		}

		return false;
	}
}
/// <summary>
/// Technology entry. The constructor sets putInFront, so these entries queue ahead of message
/// entries.
/// </summary>
public class UIView_ExpeditionUnlockData_Technology : UIView_ExpeditionUnlockData_Base {
	public int title;
	public int technologyID;

	public UIView_ExpeditionUnlockData_Technology() {
		putInFront = true;
	}
}

/// <summary>
/// putInFront defaults to false, so only entries that set it are moved forward in the queue.
/// </summary>
public class UIView_ExpeditionUnlockData_Base {
	public bool putInFront;
}

/// <summary>
/// Popup Notification for new unlocks of techs or messages. Can have unlockDatas in queue
/// </summary>
public class UIView_ExpeditionUnlock : UIView, IUITickable {

	[InjectService]
	private IAssetService assetService;
	[InjectService]
	private IUIDataService uiDataService;
	[InjectService]
	private IInputService inputService;
	
	[SerializeField] 
	private GMAnimatedContainer mainContainer;
	
	[SerializeField]
	private UITextComponent titleOutput;
	[SerializeField]
	private UITextComponent subtitleOutput;

	[SerializeField, Space]
	private GMAnimatedContainer titleContainer;
	[SerializeField]
	private GMAnimatedContainer subContainer;
	[SerializeField]
	private GMAnimatedContainer subHeadlineContainer;
	
	[SerializeField]
	private GMAnimatedContainer[] titleArrows;
	
	[SerializeField, Space]
	private GMSlicedFilledImage timerOutput;

	/// <summary>
	/// Pending entries; index 0 is shown next.
	/// </summary>
	private List<UIView_ExpeditionUnlockData_Base> unlockInfoQueue = new List<UIView_ExpeditionUnlockData_Base>();
	/// <summary>
	/// Outputs spawned for the entry on screen; ClearCurrentOutputs returns them to the pool.
	/// </summary>
	private List<UIBehaviour> spawnedSubInfos = new List<UIBehaviour>();

	private string technologyOutputPath = Path.Join("UI", "Elements", "technologyOutput");

	/// <summary>
	/// Seconds of unscaled time an entry stays before it may be hidden.
	/// </summary>
	const float SHOWTIME = 8f;

	/// <summary>
	/// Remaining show time. While it is above zero TryShowNext does nothing, so the current entry
	/// cannot be replaced early.
	/// </summary>
	private float timer;
	
	public override string ViewType => "EXPEDITIONUNLOCK";

	protected override void OnOpenViewStarted(object data = null) {
		base.OnOpenViewStarted(data);
		
		// Data received below is only enqueued, so the first entry appears through a later Tick or
		// OnHide call.
		Hide(true);

		// Subscribed on each open and removed in ResetAll, which both the close handler and
		// ResetView call.
		mainContainer.OnHide += TryShowNext;

		if (data is UIView_ExpeditionUnlockData_Base unlockData) {
			OnDataReceived(unlockData);
		}
	}

	public override void BroadcastDataToView(object data) {
		base.BroadcastDataToView(data);
		
		if (data is UIView_ExpeditionUnlockData_Base unlockData) {
			OnDataReceived(unlockData);
		}
	}

	private void OnDataReceived(UIView_ExpeditionUnlockData_Base data) {
		EnqueueData(data);
	}

	/// <summary>
	/// Inserts a front entry before the first non-front entry, which keeps front entries in arrival
	/// order. For example, the queue [TechA, MsgB, MsgC] plus TechD gives swapIndex 1 and [TechA,
	/// TechD, MsgB, MsgC]. A message equal to any queued entry is dropped; the entry on screen has
	/// already left the queue and is not compared.
	/// </summary>
	private void EnqueueData(UIView_ExpeditionUnlockData_Base data) {
		int swapIndex = -1;
		
		for (int i = 0, count = unlockInfoQueue.Count; i < count; i++) {
			var existingData = unlockInfoQueue[i];
			
			if (swapIndex < 0 && data.putInFront && existingData.putInFront == false) {
				swapIndex = i;
			}
			
			if (data is UIView_ExpeditionUnlockData_Message message && message.IsEqual(existingData)) {
				return;
			}
		}
		
		if (swapIndex >= 0) {
			unlockInfoQueue.Insert(swapIndex, data);
			return;
		} 
		
		unlockInfoQueue.Add(data);
	}

	private void TryShowNext() {
		// Does nothing while the current entry still has time left.
		if (timer > 0f) {
			return;
		}
		
		// Old icon outputs are cleared even when the queue is empty.
		ClearCurrentOutputs();
		
		if (unlockInfoQueue.Count > 0) {
			var unlockData = unlockInfoQueue[0];
			unlockInfoQueue.RemoveAt(0);
			OutputUnlockInfo(unlockData);
		}
	}

	/// <summary>
	/// Restarts the timer, fills the texts and shows the container. Messages use the subheadline,
	/// and technologies use the icon row.
	/// </summary>
	private void OutputUnlockInfo(object data) {
		StartTimer();
		
		if (data is UIView_ExpeditionUnlockData_Message messageUnlock) {
			titleOutput.SetTextByLocaHash(messageUnlock.title);
			subtitleOutput.SetTextByLocaHash(messageUnlock.subTitle);
			
			Show(false, true);
		} else if (data is UIView_ExpeditionUnlockData_Technology techUnlock) {
			titleOutput.SetTextByLocaHash(techUnlock.title);
			
			TechnologyBase technologyData = assetService.GetTechnology(techUnlock.technologyID);

			// Building technologies show the building's icon with an entity tooltip, but only when
			// its definition has an EntityInfoComponent; otherwise no icon output is spawned.
			if (technologyData is TechnologyBuilding buildingData) {
				//needs icon for building
				EntityDefinition buildingDefinition = assetService.GetEntityDefinition(buildingData.building);
				Sprite icon = uiDataService.GetIconForBuilding(buildingData.building, buildingDefinition);

				if (buildingDefinition.GetComponent<EntityInfoComponent>(out var comp)) {
					UITechnologyOutput tech = UISpawner<UITechnologyOutput>.SpawnUI(technologyOutputPath, subContainer.transform as RectTransform);
					
					tech.Setup(icon, new TooltipData(
						tech.transform as RectTransform,
						typeof(UIDef_EntityTooltip),
						new UIDef_EntityTooltipData() {
							id = buildingData.building,
							skipZoneInfo = true
						}));
					
					spawnedSubInfos.Add(tech);
				}
			} else {
				// Other technologies load their sprite by technology ID and use a simple tooltip
				// built from their UI name and description hashes.
				Sprite icon = assetService.GetSprite(technologyData.technologyID);
				
				UITechnologyOutput technologyOutput = UISpawner<UITechnologyOutput>.SpawnUI(technologyOutputPath, subContainer.transform as RectTransform);
				technologyOutput.Setup(icon,new TooltipData(
					technologyOutput.transform as RectTransform,
					typeof(UIDef_SimpleTooltip),
					new UIDef_SimpleTooltipData() {
						icon = icon, 
						title = technologyData.ui.nameLocaHash, 
						description = technologyData.ui.descriptionLocaHash
					}));
				
				spawnedSubInfos.Add(technologyOutput);
			}
			
			Show(false, false);
		}
		
		// The sound plays for any data passed in, including types that match neither branch.
		audioService.PlaySoundUI(1543868804);
	}

	protected override void OnCloseViewFinished() {
		base.OnCloseViewFinished();

		// ResetAll unsubscribes from OnHide before Hide runs, so this hide cannot start the next
		// entry.
		ResetAll();
		
		Hide(true);
	}

	/// <summary>
	/// Each frame checks whether the pointer is over the popup, counts the timer down, and decides
	/// whether to hide the popup or show the next entry.
	/// </summary>
	public void Tick(float unscaledDeltaTime) {
		InputServiceImpl.CurrentInputState state = inputService.GetCurrentInputState();
		bool isPointerOverUI = RectTransformUtility.RectangleContainsScreenPoint(mainContainer.transform as RectTransform,
			state.pointerPosition, UIManager.UICamera);
		
		if (timer > 0f) {
			//clamp because of initial load with high delta
			unscaledDeltaTime = Mathf.Min(unscaledDeltaTime, 0.033333335f);
			
			// With the clamp, each tick removes at most about 1/30 s. A 0.5 s frame counts as
			// 0.0333 s, so the 8 s timer spans at least 240 ticks.
			timer -= unscaledDeltaTime;
			
			UpdateTimerOutput();
			
			// If time runs out while the pointer is over the popup, it stays visible; later ticks
			// in the else branch hide it once the pointer leaves.
			if (timer <= 0f) {
				if (isPointerOverUI == false) {
					Hide(false);
				}
			}
		} else {
			// With the timer at zero, a visible popup is hidden as soon as the pointer is off it.
			// Otherwise, pending entries are pulled through TryShowNext.
			if (mainContainer.gameObject.activeSelf && isPointerOverUI == false) {
				Hide(false);
			} else if (unlockInfoQueue.Count > 0) {
				TryShowNext();
			}
		}
	}

	private void UpdateTimerOutput() {
		// The fill grows from 0 to 1 as time passes, and alpha follows at 0.4 times the fill. For
		// example, a timer of 6 gives a fill of 0.25 and an alpha of 0.1.
		timerOutput.fillAmount = 1f - timer / SHOWTIME;
		Color color = timerOutput.color;
		color.a = timerOutput.fillAmount * .4f;
		timerOutput.color = color;
	}

	private void StartTimer() {
		timer = SHOWTIME;
		
		UpdateTimerOutput();
	}

	/// <summary>
	/// useSubTitle selects the subheadline for messages and the icon row otherwise; the unused
	/// container is hidden instantly.
	/// </summary>
	private void Show(bool instant, bool useSubTitle) {
		mainContainer.ShowContainer(instant);
		titleContainer.ShowContainer(instant);

		if (useSubTitle) {
			subContainer.HideContainer(true);
			subHeadlineContainer.ShowContainer(instant);
		} else {
			subContainer.ShowContainer(instant);
			subHeadlineContainer.HideContainer(true);
		}
		
		ToggleArrows(true, instant);
	}
	
	private void Hide(bool instant) {
		mainContainer.HideContainer(instant);
		titleContainer.HideContainer(instant);
		subContainer.HideContainer(instant);
		subHeadlineContainer.HideContainer(instant);
		
		ToggleArrows(false, instant);
	}

	private void ToggleArrows(bool show, bool instant) {
		for (int i = 0, count = titleArrows.Length; i < count; i++) {
			if (show) {
				titleArrows[i].ShowContainer(instant);
			} else {
				titleArrows[i].HideContainer(instant);
			}
		}
	}

	/// <summary>
	/// Only UITechnologyOutput entries go back to the pool, but the list is cleared in every case.
	/// </summary>
	private void ClearCurrentOutputs() {
		for (int i = 0, count = spawnedSubInfos.Count; i < count; i++) {
			var spawned = spawnedSubInfos[i];
			
			if (spawned is UITechnologyOutput tech) {
				UISpawner<UITechnologyOutput>.ReturnUI(tech);
			}
		}
		
		spawnedSubInfos.Clear();
	}

	/// <summary>
	/// Clears the queue and the outputs and zeroes the timer, so the next open starts with nothing
	/// pending.
	/// </summary>
	private void ResetAll() {
		mainContainer.OnHide -= TryShowNext;
		
		unlockInfoQueue.Clear();
		
		ClearCurrentOutputs();

		timer = 0;
	}

	public override void ResetView() {
		base.ResetView();
		
		ResetAll();
	}
}

}
