using System.Collections.Generic;
using Data.Technology;
using Framework.Services;
using Generator;
using Graph.POIGraph.Events;
using Service.Data;

namespace Service.Technology
{
	/// <summary>
	/// Tech points, the research of technologies and the set of unlocked technologies.
	/// </summary>
	[EZService]
	public interface ITechnologyService : IService
	{
		void Tick(float deltaTime);

		/// <summary>
		/// Unlocks the technologies every session starts with, or all of them.
		/// </summary>
		void UnlockBaseLineTechnologies(bool unlockAllTechnologies, bool unlockAllSeeds);
		bool IsTechnologyUnlocked(int technology);
		bool IsBuildingUnlocked(int buildingDefinitionID);
		void UnlockTechnologyImmediately(int technology);
		bool CanUnlockRandomTechnology(RandomTechnologyRewardEvent.RandomTechnologyType randomTechnologyType);

		bool CanTechnologyBeResearched(int technology, int zoneToPayForResources);
		bool TryToResearchTechnology(int technology, int zoneToPayForResources);
		bool TryToCancelResearch(int technology);
		ObservableData<List<ServiceData.Research>> GetCurrentResearchObservable();

		int GetTechpoints();
		void ChangeTechpoints(int deltaAmount);
		ObservableData<int> TechpointObservable();
		void ChangeTechpointsForBranch(TechnologyBranch branch, int deltaTechpointCount);
		ObservableData<int> TechBranchObservable(TechnologyBranch branch);

		ObservableList<int> GetRecentlyUnlockedTechnologiesObservable();
		void ClearRecentlyUnlockedTechnologies();

		/// <summary>
		/// Told by the zone specialization service when a zone's amount of a specialization
		/// changed.
		/// </summary>
		void _ZoneSpecializationChanged(int zoneID, int specialization, int value);
	}
}
