/*
 * Builds the entity filters that other systems query and rebuilds them on each save load:
 * OnSaveGameLoaded calls Setup, which takes the inter-zone world and each zone's world from the
 * entity manager and stores the filters, and the getters hand those stored objects back.
 * Inter-zone filters cover units and points of interest. Per-zone filters sit in arrays indexed by
 * zone ID and sized from the zone count read during Setup, so a zoneID outside 0 to count - 1
 * throws. Before Setup runs, the single-filter getters return null and the per-zone getters throw.
 */
using System.Threading.Tasks;

namespace Service.ECSFilter
{
	public class ECSFilterServiceImpl : IECSFilterService, Framework.Services.IService
	{
		/// <summary>
		/// Filters over the inter-zone world.
		/// </summary>
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> filterVehicleWithSettlers;
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> filterSelectedUnits;
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> filterVehicles;

		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> poisFilter;
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> resourcePOIsFilter;

		/// <summary>
		/// One filter per zone, indexed by zone ID; all these arrays share the length taken from
		/// GetZoneCount at the last Setup.
		/// </summary>
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[] zoneBuildingConstructionWarningFilters;
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[] zoneBuildingWarningFilters;
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[] zoneBuildingPausedFilters;
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[] zoneResourceSlotFilters;
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[] inhabitableBuildingsFilters;
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[] zoneBuffBuildingsFilter;
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[] zoneLandingStagesFilter;
		private Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[] zoneBlueprintsFilter;

		/// <summary>
		/// Ends on FilterWorkersComponent instead of FilterTransformComponent and requires no
		/// transform component.
		/// </summary>
		private Leopotam.EcsLite.EcsFilter<Systems.FilterWorkersComponent>[] zoneBuildingsWithoutWorkers;

		/// <summary>
		/// Setup reads both services, so they must be set before it runs.
		/// </summary>
		[Framework.Services.InjectService]
		Service.Zone.IZoneService zoneService;
		[Framework.Services.InjectService]
		EntityManager.IEntityManagerService entityManager;

		public async Task InitializeAsync()
		{
			await Task.Yield();
		}

		public void OnNewSession()
		{
		}

		public void OnExitSession()
		{
		}

		public void OnQuit()
		{
		}

		public async Task OnSaveGameLoaded()
		{
			// Each call replaces the previous filter objects, so a caller that kept an older
			// filter still holds the old one.
			Setup();
			await Task.Yield();
		}

		public void Setup()
		{
			var _interWorld = entityManager.GetInterWorld();

			// Settler units that have an inventory and a transform, excluding Starter ones.
			filterVehicleWithSettlers = _interWorld.Filter<Components.UnitComponent>()
				.Inc<Components.SlotBasedInventoryComponent>() //has inventory
				.Inc<Components.TransformComponent>()
				.TagsSet(Constants.UnitTag.Settler)
				.TagsNotSet(Constants.UnitTag.Starter)
				.End<Systems.FilterTransformComponent>();

			// Units with both pathfinding and a path, with Landed | Walking passed to TagsSet,
			// excluding Starter ones.
			filterSelectedUnits = _interWorld.Filter<Components.UnitComponent>()
				.Inc<Components.PathfinderComponent>()
				.Inc<Components.PathComponent>()
				.Inc<Components.TransformComponent>()
				.TagsSet(Constants.UnitTag.Landed | Constants.UnitTag.Walking)
				.TagsNotSet(Constants.UnitTag.Starter)
				.End<Systems.FilterTransformComponent>();

			// Needs Landed but no path components, and excludes settlers, resource processors and
			// Starter units.
			filterVehicles = _interWorld.Filter<Components.UnitComponent>()
				.Inc<Components.TransformComponent>()
				.TagsSet(Constants.UnitTag.Landed)
				.TagsNotSet(Constants.UnitTag.Settler | Constants.UnitTag.ResourcesProcessor | Constants.UnitTag.Starter)
				.End<Systems.FilterTransformComponent>();

			// Points of interest with an inventory, excluding Starter ones; resource POIs are
			// matched by their production component alone, with no tag test.
			poisFilter = _interWorld.Filter<Components.POIInventoryComponent>()
				.Inc<Components.TransformComponent>()
				.TagsNotSet(Constants.UnitTag.Starter)
				.End<Systems.FilterTransformComponent>();
			resourcePOIsFilter = _interWorld.Filter<Components.POIResourceProductionComponent>()
				.Inc<Components.TransformComponent>()
				.End<Systems.FilterTransformComponent>();

			// debug names
			filterVehicleWithSettlers.DEBUG_SetName("filterVehicleWithSettlers");
			filterSelectedUnits.DEBUG_SetName("filterSelectedUnits");
			filterVehicles.DEBUG_SetName("filterVehicles");
			poisFilter.DEBUG_SetName("poisFilter");
			resourcePOIsFilter.DEBUG_SetName("resourcePOIsFilter");

			// Zone IDs at or above this count get no filters.
			var zoneCount = zoneService.GetZoneCount();
			zoneBuildingConstructionWarningFilters = new Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[zoneCount];
			zoneBuildingWarningFilters = new Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[zoneCount];
			zoneBuildingPausedFilters = new Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[zoneCount];
			zoneResourceSlotFilters = new Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[zoneCount];
			inhabitableBuildingsFilters = new Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[zoneCount];
			zoneBuffBuildingsFilter = new Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[zoneCount];
			zoneLandingStagesFilter = new Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[zoneCount];
			zoneBlueprintsFilter = new Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[zoneCount];

			zoneBuildingsWithoutWorkers = new Leopotam.EcsLite.EcsFilter<Systems.FilterWorkersComponent>[zoneCount];

			for (int i = 0; i < zoneCount; i++)
			{
				// Each zone has its own world, so each per-zone filter sees only that zone's
				// entities.
				var _zoneWorld = entityManager.GetZoneWorld(i);

				// Completed buildings tagged as needing workers and able to have them; the workers
				// component is the only component required.
				zoneBuildingsWithoutWorkers[i] = _zoneWorld.Filter<Components.WorkersComponent>().TagsSet(Constants.UnitTag.RequiredWorker | Constants.UnitTag.BuildingCanHaveWorkers | Constants.UnitTag.BuildingCompleted).End<Systems.FilterWorkersComponent>();

				// Warnings for buildings still under construction; the next filter takes landed
				// buildings instead and also leaves out blueprints and those hidden by an
				// unplayable event. Both exclude OperationalDrawPaused.
				zoneBuildingConstructionWarningFilters[i] = _zoneWorld.Filter<Components.BuildingWarningComponent>()
					.Inc<Components.TransformComponent>()
					.TagsSet(Constants.UnitTag.OperationalDrawWarning | Constants.UnitTag.BuildingUnderConstruction)
					.TagsNotSet(Constants.UnitTag.OperationalDrawPaused)
					.End<Systems.FilterTransformComponent>();
				zoneBuildingWarningFilters[i] = _zoneWorld.Filter<Components.BuildingWarningComponent>()
					.Inc<Components.TransformComponent>()
					.TagsSet(Constants.UnitTag.Landed | Constants.UnitTag.OperationalDrawWarning)
					.TagsNotSet(Constants.UnitTag.Blueprint | Constants.UnitTag.OperationalDrawPaused | Constants.UnitTag.HiddenByUnplayableEvent)
					.End<Systems.FilterTransformComponent>();
				// Paused buildings are listed here even when they also carry the warning tag.
				zoneBuildingPausedFilters[i] = _zoneWorld.Filter<Components.BuildingCategoryComponent>()
					.Inc<Components.TransformComponent>()
					.TagsSet(Constants.UnitTag.Landed | Constants.UnitTag.OperationalDrawPaused)
					.TagsNotSet(Constants.UnitTag.Blueprint)
					.End<Systems.FilterTransformComponent>();
				// Landed blueprints, excluding CreatorBuilding ones.
				zoneBlueprintsFilter[i] = _zoneWorld.Filter<Components.BuildingCategoryComponent>()
					.Inc<Components.TransformComponent>()
					.TagsSet(Constants.UnitTag.Landed | Constants.UnitTag.Blueprint)
					.TagsNotSet(Constants.UnitTag.CreatorBuilding)
					.End<Systems.FilterTransformComponent>();

				// Every resource slot that has a transform, with no tag test.
				zoneResourceSlotFilters[i] = _zoneWorld.Filter<Components.ResourceSlotComponent>()
					.Inc<Components.TransformComponent>()
					.End<Systems.FilterTransformComponent>();

				// Inhabitable buildings, zone buffs and landing stages share one pattern: Landed
				// and not HiddenByUnplayableEvent, differing only in the main component.
				inhabitableBuildingsFilters[i] = _zoneWorld.Filter<Components.BuildingInhabitantsComponent>()
					.Inc<Components.TransformComponent>()
					.TagsSet(Constants.UnitTag.Landed)
					.TagsNotSet(Constants.UnitTag.HiddenByUnplayableEvent)
					.End<Systems.FilterTransformComponent>();

				zoneBuffBuildingsFilter[i] = _zoneWorld.Filter<Components.ZoneBuffComponent>()
					.Inc<Components.TransformComponent>()
					.TagsSet(Constants.UnitTag.Landed)
					.TagsNotSet(Constants.UnitTag.HiddenByUnplayableEvent)
					.End<Systems.FilterTransformComponent>();

				zoneLandingStagesFilter[i] = _zoneWorld.Filter<Components.UnitRelevantComponent>()
					.Inc<Components.TransformComponent>()
					.TagsSet(Constants.UnitTag.Landed)
					.TagsNotSet(Constants.UnitTag.HiddenByUnplayableEvent)
					.End<Systems.FilterTransformComponent>();
			}
		}

		/// <summary>
		/// Per-zone getters index the arrays directly, with no range check.
		/// </summary>
		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetInhabitableBuildingsForZone(int zoneID)
		{
			return inhabitableBuildingsFilters[zoneID];
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetInterzoneVehicleWithSettlerFilter()
		{
			return filterVehicleWithSettlers;
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetInterzoneSelectedUnitsFilter()
		{
			return filterSelectedUnits;
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetVehiclesFilter()
		{
			return filterVehicles;
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetBuildingWithProblemsFilterForZone(int zoneID)
		{
			return zoneBuildingWarningFilters[zoneID];
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetBuildingInConstructionWithProblemsFilterForZone(int zoneID)
		{
			return zoneBuildingConstructionWarningFilters[zoneID];
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetBlueprintBuildingsFilterForZone(int zoneID)
		{
			return zoneBlueprintsFilter[zoneID];
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetPausedBuildingsFilterForZone(int zoneID)
		{
			return zoneBuildingPausedFilters[zoneID];
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetResourceSlotsForZone(int zoneID)
		{
			return zoneResourceSlotFilters[zoneID];
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetZoneBuffBuildingsForZone(int zoneID)
		{
			return zoneBuffBuildingsFilter[zoneID];
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetLandingStagesForZone(int zoneID)
		{
			return zoneLandingStagesFilter[zoneID];
		}

		/// <summary>
		/// Returns the array itself, so writing into it changes what GetLandingStagesForZone
		/// returns.
		/// </summary>
		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent>[] GetAllLandingStages()
		{
			return zoneLandingStagesFilter;
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetPOIs()
		{
			return poisFilter;
		}

		public Leopotam.EcsLite.EcsFilter<Systems.FilterTransformComponent> GetResourcePOIs()
		{
			return resourcePOIsFilter;
		}

		/// <summary>
		/// Returns the FilterWorkersComponent variant built in Setup.
		/// </summary>
		public Leopotam.EcsLite.EcsFilter<Systems.FilterWorkersComponent> GetBuildingsWithoutWorkers(int zoneID)
		{
			return zoneBuildingsWithoutWorkers[zoneID];
		}
	}
}
