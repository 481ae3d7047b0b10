/*
 * Tracks which technologies are unlocked and moves research forward over game time. A technology
 * becomes unlocked in one of three ways: baseline unlocking, an immediate paid unlock, or a
 * research entry whose timer reaches the technology's research time. Tick shares each frame's time
 * among research entries that are not paused. Every unlock goes through Unlock, which adds the ID
 * to the unlocked set and the recently-unlocked list and informs the UI data service. OnNewSession
 * or OnSaveGameLoaded must run first, because every other member reads serviceData.
 */
using Data.Technology;
using Framework.Services;
using Graph.POIGraph.Events;
using Service.Asset;
using Service.Data;
using Service.GameDirector;
using Service.GameTime;
using Service.IngameUI;
using Service.Serializer;
using Service.Statistics;
using Service.UI;
using Service.UIData;
using Service.ZoneInventory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UserInterface;
using static UserInterface.UIData;
using Data;

namespace Service.Technology
{
	public class TechnologyServiceImpl : ITechnologyService
	{
		[InjectService]
		private IAssetService assetService;

		[InjectService]
		private IDataService dataService;

		[InjectService]
		private IGameTimeService gameTimeService = null;

		[InjectService]
		private IUIDataService uiDataService;



		[InjectService]
		private IZoneInventoryService zoneInventoryService;

		[InjectService]
		private IGameDirectorService gameDirectorService;

		[InjectService]
		private IIngameUIService ingameUIservice;

		[InjectService]
		private IUIService uiService;

		private ServiceData serviceData;
#region IService-Functions
		public async Task InitializeAsync() {
			await Task.Yield();
		}

		public void OnExitSession() {
		}

		public void OnNewSession() {
			serviceData = dataService.Get<ServiceData>(true);
			serviceData.unlockedTechnologies = new HashSet<int>();

			// The array is sized by the number of enum values and indexed by the integer cast, so
			// a specialization's value doubles as its slot; this holds only while the enum values
			// run 0 to n-1.
			Array specializationValues = Enum.GetValues(typeof(Components.ZoneSpecializationComponent.Specialization));
			serviceData.zoneSpecializationCurrentMax = new int[specializationValues.Length];
			foreach (Components.ZoneSpecializationComponent.Specialization specialization in specializationValues) {
				serviceData.zoneSpecializationCurrentMax[(int)specialization] = 0;
			}
			SetupTechbranches();
		}


		public void OnQuit() {
		}

		/// <summary>
		/// Patches run in ascending file-format order, so an old save gets every missing field
		/// before SetupTechbranches tops up the branch list.
		/// </summary>
		public async Task OnSaveGameLoaded() {
			serviceData = dataService.Get<ServiceData>(false);

			//patch file version 11
			if (FileFormat.LOADED_FILEFORMAT < 11 && serviceData.techpoints == null) {
				serviceData.techpoints = new ObservableData<int>();
			}
			// Patched before the baseline unlocking below, which adds to this list.
			if (FileFormat.LOADED_FILEFORMAT < 16 && serviceData.recentlyUnlockedTechnologies == null) {
				serviceData.recentlyUnlockedTechnologies = new ObservableList<int>();
			}
			//technologies baseline unlocking changed (for new and exisitng worlds)
			if (FileFormat.LOADED_FILEFORMAT < 12) {
				UnlockBaseLineTechnologies(false, false);
			}
			// Saves older than format 24 lose their branch points and running research. The
			// research list becomes empty, and SetupTechbranches below then adds one zero-point
			// entry per branch.
			if (FileFormat.LOADED_FILEFORMAT < 24) {
				serviceData.techBranchData = new List<ServiceData.TechBranchData>();
				serviceData.currentResearch = new ObservableData<List<ServiceData.Research>>(new List<ServiceData.Research>());
			}
			SetupTechbranches();
			await Task.Yield();
		}

		/// <summary>
		/// Adds entries only for positions past the current count and keeps existing ones. For
		/// example, a save with 3 entries and an enum with 5 values gains entries for the 4th and
		/// 5th values, and its saved points stay. Lookups use techBranchData[(int)branch], so this
		/// matches only while branch values equal their positions.
		/// </summary>
		private void SetupTechbranches() {
			Array branchValues = Enum.GetValues(typeof(TechnologyBranch));
			for (int i = serviceData.techBranchData.Count; i < branchValues.Length; i++) {
				serviceData.techBranchData.Add(new ServiceData.TechBranchData((TechnologyBranch)branchValues.GetValue(i)));
			}
		}

		public void Tick(float deltaTime) {
			// Counts the research entries whose isPaused is false, despite the variable's name.
			int pausedResearch = 0;
			for (int i = 0; i < serviceData.currentResearch.Value.Count; i++) {
				if (!serviceData.currentResearch.Value[i].isPaused.Value) {
					pausedResearch++;
				}
			}
			if (pausedResearch > 0) {
				// Splits the elapsed time equally, so running entries together advance by
				// deltaTime. With deltaTime 1.0 and 4 running entries, each timer gains 0.25.
				float perResearchTick = deltaTime / pausedResearch;
				// Walks backwards because finished entries are removed with RemoveAt, and this
				// keeps the remaining lower indices valid.
				for (int i = serviceData.currentResearch.Value.Count - 1; i >= 0; i--) {
					ServiceData.Research research = serviceData.currentResearch.Value[i];
					if (!research.isPaused.Value) {
						research.timer.Value += perResearchTick;
						if (research.timer.Value >= assetService.GetTechnology(research.technology).researchTime) {
							// Clamps the timer to the research time so listeners never see a value
							// above the full duration.
							research.timer.Value = assetService.GetTechnology(research.technology).researchTime;
							Unlock(research.technology);
							serviceData.currentResearch.Value.RemoveAt(i);
							serviceData.currentResearch.MarkDirty();
						}
					}
				}
			}
		}
#endregion IService-Functions

		/// <summary>
		/// Raises the stored maximum for a specialization. It shows one highlight notification when
		/// the new value reaches a technology requirement that the old maximum was below.
		/// </summary>
		public void _ZoneSpecializationChanged(int zoneID, int specialization, int value) {
			int currentValue = serviceData.zoneSpecializationCurrentMax[specialization];

			bool NewLevelUnlocked(TechnologyBase tech) {
				// True when the requirement lies in (currentValue, value]. For example, with an
				// old maximum of 2 and a new value of 5, a requirement of 4 qualifies, while 2 and
				// 6 do not.
				return tech.specializationAmount.amount > currentValue && !(tech.specializationAmount.amount > value);
			}

			// Values equal to or below the stored maximum change nothing, so a specialization that
			// falls and rises again notifies only past its previous peak.
			if (currentValue < value) {
				serviceData.zoneSpecializationCurrentMax[specialization] = value;
				List<TechnologyBase> technologies = assetService.GetAllTechnologies()[specialization];
				for (int i = 0, iEnd = technologies.Count; i < iEnd; ++i) {
					if (NewLevelUnlocked(technologies[i])) {
						(string, Color, string) specializationData = uiDataService.UnpackSpecializationData(specialization);
						string colorHighlightedSpecializationName = (this.ingameUIservice.PutStringIntoQuotes(UIIcons.GetIcon(specializationData.Item3) + " " + specializationData.Item1, specializationData.Item2)) ?? "";

						this.uiService.OpenView(CanvasType.Ingame, "NotificationHighlight", new UIView_NotificationHighlightData
						{
							titleLocaKey = -15366821,
							audioHash = -2002877346,
							replacements = new Dictionary<string, string>
							{
								{ "branch", colorHighlightedSpecializationName },
							},
						});
						// Stops at the first matching technology, so one increase that crosses
						// several requirements still shows a single notification.
						return;
					}
				}
			}
		}

		#region ITechnologyService-functions



		/// <summary>
		/// A building with no technology attached counts as unlocked. Otherwise its technology must
		/// be in the unlocked set.
		/// </summary>
		public bool IsBuildingUnlocked(int buildingDefinitionID) {
			TechnologyBuilding studyTech = assetService.GetTechnologyForBuilding(buildingDefinitionID);
			if (studyTech != null) {
				if (serviceData.unlockedTechnologies.Contains(studyTech.technologyID)) {
					return true;
				}
			} else {
				return true;
			}
			return false;
		}

		public bool IsTechnologyUnlocked(int technology) {
			return serviceData.unlockedTechnologies.Contains(technology);
		}

		public ObservableList<int> GetRecentlyUnlockedTechnologiesObservable() {
			return serviceData.recentlyUnlockedTechnologies;
		}

		public void UnlockTechnologyImmediately(int technology) {
			Unlock(technology);
		}

		/// <summary>
		/// Does nothing while the tutorial is active. Otherwise it unlocks every startUnlocked
		/// technology, plus all seeds and/or all non-seed technologies when the matching flag is
		/// set.
		/// </summary>
		public void UnlockBaseLineTechnologies(bool unlockAllTechnologies, bool unlockAllSeeds) {
			if (gameDirectorService.IsTutorialActive()) {
				return;
			}
			foreach (var kvp in assetService.GetAllTechnologies()) {
				List<TechnologyBase> technologies = kvp.Value;
				for (int i = 0, iEnd = technologies.Count; i < iEnd; ++i) {
					bool isSeedTechnology = technologies[i] is TechnologySeed;
					if (technologies[i].startUnlocked || (unlockAllSeeds && isSeedTechnology) || (unlockAllTechnologies && !isSeedTechnology)) {
						Unlock(technologies[i].technologyID);
					}
				}
			}
			if (unlockAllTechnologies) {
				for (int i = 0; i < serviceData.techBranchData.Count; i++) {
					// Sets each branch to 999 points without notifying listeners.
					serviceData.techBranchData[i].techpoints.SetValueWithoutNotify(999);
				}
			}
			// Empties the recently-unlocked list so that baseline unlocks do not stay listed as
			// recent.
			ClearRecentlyUnlockedTechnologies();
		}

		/// <summary>
		/// Returns true only for a locked technology whose branch holds at least techpointCost
		/// points, whose specialization requirement is at or below the recorded maximum, whose
		/// prerequisites are all unlocked and, when it has resource costs, whose costs the given
		/// zone holds in full.
		/// </summary>
		public bool CanTechnologyBeUnlocked(int technology, int zoneToPayForResources) {
			if (IsTechnologyUnlocked(technology) == false) {
				TechnologyBase technoBase = assetService.GetTechnology(technology);
				// The branch entry is found by casting the branch to an index, which relies on the
				// ordering SetupTechbranches builds.
				ServiceData.TechBranchData techBranchData = serviceData.techBranchData[(int)technoBase.techBranch];
				if (technoBase.techpointCost <= techBranchData.techpoints.Value && technoBase.specializationAmount.amount <= serviceData.zoneSpecializationCurrentMax[(int)technoBase.specializationAmount.specialization]) {
					if (technoBase.neededTechnologies.Count > 0) {
						foreach (int needed in technoBase.neededTechnologies) {
							if (IsTechnologyUnlocked(needed) == false) {
								return false;
							}
						}
					}
					ResourceAmount[] costs = technoBase.resourceCost;
					if (costs != null && costs.Length > 0 && zoneInventoryService.HasAllResources(zoneToPayForResources, costs) == false) {
						return false;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Takes the resource cost from the zone and unlocks at once, with no research timer. The
		/// removal is recorded with DontWrite for statistics.
		/// </summary>
		public bool TryToUnlockTechnology(int technology, int zoneToPayForResources) {
			if (CanTechnologyBeUnlocked(technology, zoneToPayForResources)) {
				TechnologyBase technoBase = assetService.GetTechnology(technology);
				ResourceAmount[] costs = technoBase.resourceCost;
				if (costs != null && costs.Length > 0) {
					zoneInventoryService.TryToRemove(zoneToPayForResources, costs, IStatisticsService.StatisticsRemoveType.DontWrite);
				}
				Unlock(technology);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds one rule to CanTechnologyBeUnlocked: the same technology must not already be in the
		/// research list.
		/// </summary>
		public bool CanTechnologyBeResearched(int technology, int zoneToPayForResources) {
			if (CanTechnologyBeUnlocked(technology, zoneToPayForResources)) {
				for (int i = 0, iEnd = serviceData.currentResearch.Value.Count; i < iEnd; ++i) {
					var research = serviceData.currentResearch.Value[i];
					if (research.technology == technology) {
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Resources are paid when research starts. The paying zone is stored in the entry so that
		/// TryToCancelResearch can refund the same zone.
		/// </summary>
		public bool TryToResearchTechnology(int technology, int zoneToPayForResources) {
			if (CanTechnologyBeResearched(technology, zoneToPayForResources)) {
				TechnologyBase technoBase = assetService.GetTechnology(technology);
				ResourceAmount[] costs = technoBase.resourceCost;
				if (costs != null && costs.Length > 0) {
					zoneInventoryService.TryToRemove(zoneToPayForResources, costs, IStatisticsService.StatisticsRemoveType.DontWrite);
				}
				serviceData.currentResearch.Value.Add(new ServiceData.Research(technology, zoneToPayForResources));
				serviceData.currentResearch.MarkDirty();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Refunds the full resource cost to the zone that paid, however far the timer has run,
		/// then removes the first entry for that technology.
		/// </summary>
		public bool TryToCancelResearch(int technology) {
			if (serviceData.currentResearch.Value != null)
				for (int i = 0, iEnd = serviceData.currentResearch.Value.Count; i < iEnd; ++i) {
					var research = serviceData.currentResearch.Value[i];
					if (research.technology == technology) {
						TechnologyBase technoBase = assetService.GetTechnology(technology);
							ResourceAmount[] costs = technoBase.resourceCost;
						if (costs != null && costs.Length > 0) {
							zoneInventoryService.AddResourceAmount(research.zoneID, costs, false);
						}
						// Returning right after Remove means the loop never continues over the
						// shortened list.
						serviceData.currentResearch.Value.Remove(research);
						serviceData.currentResearch.MarkDirty();
						return true;
					}
				}
			return false;
		}

		/// <summary>
		/// Changes only the first entry for the technology and does nothing when none exists.
		/// ContinueResearch works the same way.
		/// </summary>
		public void PauseResearch(int technology) {
			for (int i = 0, iEnd = serviceData.currentResearch.Value.Count; i < iEnd; ++i) {
				ServiceData.Research research = serviceData.currentResearch.Value[i];
				if (research.technology == technology) {
					research.isPaused.Value = true;
					return;
				}
			}
		}

		public void ContinueResearch(int technology) {
			{
				for (int i = 0, iEnd = serviceData.currentResearch.Value.Count; i < iEnd; ++i) {
					var research = serviceData.currentResearch.Value[i];
					if (research.technology == technology) {
						research.isPaused.Value = false;
						return;
					}
				}
			}
		}

		public ObservableData<List<ServiceData.Research>> GetCurrentResearchObservable() {
			return serviceData.currentResearch;
		}

		/// <summary>
		/// Changes the global point counter, which is separate from the per-branch counters used
		/// for unlock costs.
		/// </summary>
		public void ChangeTechpoints(int deltaAmount) {
			serviceData.techpoints.Value = serviceData.techpoints.Value + deltaAmount;
		}

		public int GetTechpoints() {
			return serviceData.techpoints.Value;
		}

		public ObservableData<int> TechpointObservable() {
			return serviceData.techpoints;
		}

		public void ChangeTechpointsForBranch(TechnologyBranch branch, int deltaTechpointCount) {
			serviceData.techBranchData[(int)branch].techpoints.Value = serviceData.techBranchData[(int)branch].techpoints.Value + deltaTechpointCount;

		}

		public ObservableData<int> TechBranchObservable(TechnologyBranch branch) {
			return serviceData.techBranchData[(int)branch].techpoints;
		}

		public List<ServiceData.TechBranchData> GetTechBranches() {
			return serviceData.techBranchData;
		}
#endregion ITechnologyService-functions

		/// <summary>
		/// Duplicate IDs are ignored. A repeat unlock neither adds a second recently-unlocked entry
		/// nor notifies the UI data service again.
		/// </summary>
		private void Unlock(int technologyID) {
			if (serviceData.unlockedTechnologies.Contains(technologyID) == false) {
				serviceData.unlockedTechnologies.Add(technologyID);
				serviceData.recentlyUnlockedTechnologies.Add(technologyID);
				uiDataService.OnTechnologyUnlocked(technologyID);
			}
		}

		public void ClearRecentlyUnlockedTechnologies() {
			// Clears the underlying list through Value rather than through the ObservableList
			// wrapper.
			serviceData.recentlyUnlockedTechnologies.Value.Clear();
		}

		/// <summary>
		/// True when at least one technology of the requested kind is neither startUnlocked nor
		/// unlocked. Any other type value checks the technologies of every specialization together.
		/// </summary>
		public bool CanUnlockRandomTechnology(RandomTechnologyRewardEvent.RandomTechnologyType randomTechnologyType) {
			if (randomTechnologyType == RandomTechnologyRewardEvent.RandomTechnologyType.Building) {
				List<TechnologyBuilding> technols = assetService.GetAllBuildingTechnologies();
				return HasLockedTechnology(technols);
			}
			if (randomTechnologyType == RandomTechnologyRewardEvent.RandomTechnologyType.Seed) {
				List<TechnologySeed> technols = assetService.GetAllSeedTechnologies();
				return HasLockedTechnology(technols);
			}
			if (randomTechnologyType == RandomTechnologyRewardEvent.RandomTechnologyType.Entity) {
				List<TechnologyEntity> technols = assetService.GetAllEntityTechnologies();
				return HasLockedTechnology(technols);
			}
			// ANY_TECHNOLOGY
			List<TechnologyBase> allTechnols = new List<TechnologyBase>();
			foreach (var technologies in assetService.GetAllTechnologies().Values) {
				allTechnols.AddRange(technologies);
			}
			return HasLockedTechnology(allTechnols);
		}

		/// <summary>
		/// Technologies marked startUnlocked count as available even when their IDs are missing
		/// from the unlocked set.
		/// </summary>
		private bool HasLockedTechnology<T>(List<T> technologies) where T : TechnologyBase {
			for (int i = 0, iEnd = technologies.Count; i < iEnd; ++i) {
				TechnologyBase t = technologies[i];
				if (!(t.startUnlocked || IsTechnologyUnlocked(t.technologyID))) {
					return true;
				}
			}
			return false;
		}
	}
}
