/*
 * Renders one tier of a research branch: a cell holding spawned research items, an unlock button
 * with its cost, and one info object per state. The owning view calls Setup, SetTechPointLevel and
 * SetRequiredTechPointsDelta, and adds items with AddTech. It then drives the visuals through
 * UpdateUnlockState, which should come after the items and the cost are set because it reads both.
 * While the cell is Unlockable it keeps a techpoint subscription that enables the button only when
 * the global pool covers the cost. ResetCell or a later state change drops that subscription, and
 * selecting an item is not handled here but broadcast to the Research view.
 */
using Data.Technology;
using Framework.Services;
using GentlyUI.Core;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Data;
using Service.Technology;
using Service.UI;
using Service.UIData;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
	//This class is only the visuals for research cells. 
	//It does no logic. All logic gets called from UIViewResearch

	public class UIResearchCell : UIBaseEZ2
	{

		//SERVICES-------------------------------
		[InjectService] 
		private readonly IAssetService assetService = null;
		[InjectService] 
		private readonly IUIDataService uiDataService = null;
		[InjectService] 
		private readonly IUIService uiService = null;
		[InjectService] 
		private readonly ITechnologyService technologyService = null;
		[InjectService] 
		private readonly IDataService dataService = null;

		//VISUALS-------------------------------
		[SerializeField]
		private UIButton unlockButton = null;
		[SerializeField]
		private UIValueOutput unlockCostsOutput = null;

		[Header("State Visuals")]
		[SerializeField]
		private GameObject unlockableInfo = null;

		[SerializeField]
		private GameObject lockedInfo = null;
		[SerializeField]
		private GameObject unlockedInfo = null;

		[SerializeField]
		[Space]
		private GMImageComponent background = null;
		[SerializeField]
		private FlexibleGridLayout container = null;
		[SerializeField]
		private RawImage lockedMask = null;
		[SerializeField]
		private float baseSize = 130;
		[SerializeField]
		private GameObject bottomConnection = null;
		[SerializeField]
		private GMImageComponent[] connectionGraphics = null;

		private string techOutputPath = Path.Join("UI", "Elements", "researchItem");

		protected override void OnEnable()
		{
			base.OnEnable();

			// Scales the mask's UV height with the cell's height so its texture keeps its base
			// size instead of stretching; e.g. a 390-high cell with baseSize 130 gives a UV height
			// of 3.
			lockedMask.uvRect = new Rect(lockedMask.uvRect.x, lockedMask.uvRect.y, lockedMask.uvRect.width, RectTransform.GetHeightByCorners() / baseSize);

			// The height read on enable may predate layout, so it is applied again once the
			// coroutine's wait finishes.
			StartCoroutine(AfterLayoutComplete());
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			// Cancels a pending AfterLayoutComplete; the next OnEnable starts a fresh one.
			StopAllCoroutines();
		}

		private IEnumerator AfterLayoutComplete()
		{
			yield return new WaitForLayoutComplete();
			lockedMask.uvRect = new Rect(lockedMask.uvRect.x, lockedMask.uvRect.y, lockedMask.uvRect.width, RectTransform.GetHeightByCorners() / baseSize);
		}


		//VARIABLES-------------------------------

		private Dictionary<TechnologyBase, UIResearchItem> techOutputs = new Dictionary<TechnologyBase, UIResearchItem>();
		private TechnologyBranch technologyBranch;
		private int techpointLevel;
		/// <summary>
		/// Techpoints needed to unlock this cell; shown on the cost output, compared against the
		/// global pool, and moved to the branch when the button is clicked.
		/// </summary>
		private int requiredPointsDelta;

		/// <summary>
		/// Held only while the cell is Unlockable; replaced or released through
		/// UnsubscribeAndSetNull.
		/// </summary>
		private IUnsubscribable techpointSubscription = null;

		private ResearchCellState state;

		//GETTERS-------------------------------
		public int TechpointLevel { get { return techpointLevel;}}
		public ResearchCellState State { get { return state;} }

		//SETUP-----------------------------------------
		public override void Initialize()
		{
			base.Initialize();
			unlockCostsOutput.Initialize();

			unlockCostsOutput.SetTooltipData(new TooltipData(unlockCostsOutput.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
			{
				locaHash = -320533135
			}));
			// The button's tooltip is anchored to the cost output's transform, the same anchor as
			// the cost tooltip.
			unlockButton.SetTooltipData(new TooltipData(unlockCostsOutput.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
			{
				locaHash = -1448849526
			}));
		}
		public void Setup(TechnologyBranch technologyBranch, bool showBottomConnection = true)
		{
			this.technologyBranch = technologyBranch;
			Color backgroundColor = uiDataService.UnpackSpecializationData((int)technologyBranch).Item2;
			// Keeps the branch color only as a faint tint at 5% opacity.
			backgroundColor.a = 0.05f;
			background.color = backgroundColor;

			bottomConnection.SetActive(showBottomConnection);
		}

		public void SetTechPointLevel(int techpointLevel)
		{
			this.techpointLevel = techpointLevel;
		}
		public void SetRequiredTechPointsDelta(int requiredPointsDelta)
		{
			this.requiredPointsDelta = requiredPointsDelta;
			unlockCostsOutput.SetLabel(requiredPointsDelta.ToString());
		}

		public void AddTech(TechnologyBase tech, GMToggleGroup toggleGroup)
		{
			UIResearchItem techOutput = UISpawner<UIResearchItem>.SpawnUI(techOutputPath, container.transform as RectTransform);
			techOutput.Setup(tech);
			// The lambda captures this item's technology, so each toggle reports its own
			// technology.
			techOutput.SetToggleCallback(_isOn => OnTechSelected(_isOn, tech));
			// Items given the same group behave as one toggle group.
			techOutput.Group = toggleGroup;

			// Dictionary.Add throws on a duplicate key, so each technology can be added to a cell
			// only once.
			techOutputs.Add(tech, techOutput);
		}

		//CLICK CALLBACKS---------------------
		private void OnTechSelected(bool isOn, TechnologyBase tech)
		{
			// Forwards both selection and deselection to the Research view on the Ingame canvas;
			// the cell itself keeps no selection.
			uiService.BroadcastDataToView(CanvasType.Ingame, "Research", new TechSelectionData() { select = isOn, tech = tech });
		}

		//SET STATE------------

		public void UpdateUnlockState(ResearchCellState state)
		{
			this.state = state;

			// Exactly one of the three info objects is active when the state is Locked, Unlocked
			// or Unlockable.
			lockedInfo.SetActive(state == ResearchCellState.Locked);
			unlockedInfo.SetActive(state == ResearchCellState.Unlocked);
			unlockableInfo.SetActive(state == ResearchCellState.Unlockable);

			if(state == ResearchCellState.Unlocked)
			{
				SetColorOfConnections(GentlyUI.UIManager.UISettings.GetColor("icon-default"));
			}
			else
			{
				SetColorOfConnections(GentlyUI.UIManager.UISettings.GetColor("icon-disabled"));
			}

			ToggleUnlockInfo(state == ResearchCellState.Unlockable);
			// The mask shows for every state whose enum value sorts below Unlockable, so the
			// member order of ResearchCellState decides this.
			SetLockedState(state < ResearchCellState.Unlockable);
		}

		private void SetColorOfConnections(Color color)
		{
			for(int i = 0; i < connectionGraphics.Length; i ++)
			{
				connectionGraphics[i].color = color;
			}
		}

		//LOCKED STATE-------------------------------------
		private void SetLockedState(bool isLocked)
		{
			lockedMask.gameObject.SetActive(isLocked);

			// Only the first entry of the current research list counts as in research; an empty
			// list leaves the ID at 0.
			var currentResearch = technologyService.GetCurrentResearchObservable().Value;
			int currentResearchId = 0;
			if(currentResearch.Count > 0)
			{
				currentResearchId = currentResearch[0].technology;
			}

			// Iterates only the items added so far; items added after this call keep the look from
			// their own Setup until the next state update.
			foreach(var entry in techOutputs)
			{
				if(entry.Key.technologyID == currentResearchId)
				{
					entry.Value.ToggleResearchedState(UIResearchItem.ResearchState.InResearch);
				}
				else
				{
					bool researched = technologyService.IsTechnologyUnlocked(entry.Key.technologyID);
					entry.Value.ToggleResearchedState(researched ? UIResearchItem.ResearchState.Researched : UIResearchItem.ResearchState.None);
				}
			}
		}

		//TECHPOINT UNLOCK INFO-------------------------------------
		private void ToggleUnlockInfo(bool show)
		{
			// Drops any earlier subscription first so repeated state updates never stack
			// listeners.
			dataService.UnsubscribeAndSetNull(ref techpointSubscription);

			if (show)
			{
				unlockButton.SetClickCallback(() =>
				{
					// Moves the cost from the global pool to this cell's branch: the branch gains
					// requiredPointsDelta and the pool loses the same amount.
					technologyService.ChangeTechpointsForBranch(technologyBranch, requiredPointsDelta);
					technologyService.ChangeTechpoints(-requiredPointsDelta);
				});

				techpointSubscription = technologyService.TechpointObservable().SubscribeTo(this, (_techpoints) =>
				{
					UpdateUnlockableInfo(_techpoints, false);
				}, false);

				// Sets the button for the current pool right away; later pool changes arrive
				// through the subscription.
				UpdateUnlockableInfo(technologyService.GetTechpoints(), true);
			}
			else
			{
				unlockButton.RemoveCurrentClickCallback();
			}
		}

		private void UpdateUnlockableInfo(int techPoints, bool initialUpdate)
		{
			// E.g. a pool of 40 against a cost of 50 disables the button, and the cost output then
			// shows its warning.
			unlockButton.SetInteractable(techPoints >= requiredPointsDelta, initialUpdate);
			unlockCostsOutput.ToggleWarning(!unlockButton.Interactable, false);
		}

		public void ResetCell()
		{
			// Releases the techpoint subscription so the cell stops reacting to pool changes.
			dataService.UnsubscribeAndSetNull(ref techpointSubscription);
		}

	}
}
