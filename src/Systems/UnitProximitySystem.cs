/*
 * Every half second, each non-explorer unit looks for nearby unit-relevant entities on the coarse
 * grid. It then checks from each candidate's side whether the unit lies within that candidate's
 * own detection range. Matches are stored, redirected to their parent, in the unit's
 * UnitProximityComponent, and undiscovered POIs among them are discovered. The component is
 * removed when nothing matches and marked dirty only when its set of entities changes. The three
 * lists are shared scratch buffers reused across units and passes.
 */
using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;
using Service.CoarseGrid;
using Service.EntityManager;
using Service.POI;
using SharedData.Data.POIs;
using UnityEngine;

namespace Systems
{
	public partial class UnitProximitySystem : DefaultSystem<EZInterWorld>
	{
		public UnitProximitySystem(EZInterWorld world) : base(world)
		{
			entitiesToQueryResult = new List<CoarseQueryResult>();
			unitQueryResults = new List<CoarseQueryResult>();
			entitiesInProximity = new List<int>();
		}

		public override void Destroy(EcsSystems systems)
		{
		}

		public override void Init(EcsSystems systems)
		{
			// The countdown starts at 0.5, so the first pass runs half a second after Init.
			timeUntilNextQuery = 0.5f;
		}

		public override void PreInit(EcsSystems systems)
		{
			unitFilter = world.Filter(37ul).TagsNotSet(ComponentTags.Explorer).End(512);
			// The first query selects ACTIVE candidates with UnitRelevantComponent that lack the
			// excluded tags; the second finds units around one candidate.
			entitiesToQueryQuery = new CoarseQueryBuilder(world).IncComponent<UnitRelevantComponent>()
				.SetTags(EntityTagBits.ACTIVE)
				.SetTagsNotSet(2256202423599233ul)
				.Finish();
			unitQuery = new CoarseQueryBuilder(world).SetTags(5ul)
				.TagsSomeSet(4160ul)
				.Finish();
		}

		public override void Run(EcsSystems systems, float deltaTime = 0)
		{
			timeUntilNextQuery -= deltaTime;
			// The interval resets to 0.5 instead of carrying the overshoot, so at about 60 frames
			// per second a pass runs roughly every 30 frames.
			if (!(timeUntilNextQuery > 0))
			{
				timeUntilNextQuery = 0.5f;
				ProcessFilter(unitFilter);
			}
		}

		private void ProcessFilter(EcsFilter<NoFilterData> filter)
		{
			foreach (var item in filter)
			{
				int unit = item.Item1;
				entitiesInProximity.Clear();
				TransformComponent transform = world.GetTransformComponent(unit);
				// Keeps the unit itself out of its own candidate list.
				entitiesToQueryQuery.SetIgnoreEntity(unit);
				if (!coarseGridService.QueryNearestEntitiesInRadius(coarseGridService.GlobalGridIDAll,
					    transform._position,
					    ENTITIES_TO_QUERY_RADIUS,
					    entitiesToQueryQuery,
					    entitiesToQueryResult))
				{
					world.DelUnitProximityComponentIfPresent(unit);
					continue;
				}

				for (int i = 0, lim = entitiesToQueryResult.Count; i < lim; i++)
				{
					int entity = entitiesToQueryResult[i].entity;
					Vector3 unitRelevantPos = entity.GetGlobalEcsWorld().GetTransformComponent(entity)._position;
					// The search is two-sided. A candidate found within ENTITIES_TO_QUERY_RADIUS
					// of the unit only counts if the unit is also inside the candidate's range:
					// the POI set radius when it has metadata, otherwise the default.
					float detectionRange = DEFAULT_UNIT_QUERY_RADIUS;
					ExpeditionMetaData poiMetaData = poiService.GetPOI(entity);
					if (poiMetaData != null)
					{
						detectionRange = poiMetaData.ingamePOISet.radius;
					}

					unitQuery.SetIgnoreEntity(entity);
					if (coarseGridService.QueryNearestEntitiesInRadius(coarseGridService.GlobalGridIDAll,
						    unitRelevantPos,
						    detectionRange,
						    unitQuery,
						    unitQueryResults) &&
					    unitQueryResults.ContainsEntity(unit))
					{
						// A child entity is recorded as its parent, so several children of one
						// parent can add the parent more than once; the Contains check in the
						// merge below still stores it once.
						UnitRelevantComponent unitComp = entity.GetUnitRelevantComponent();
						if (unitComp.parent != 0)
						{
							entity = unitComp.parent;
						}

						entitiesInProximity.Add(entity);
						if (world.IsEntityValid(entity) && world.HasPOIComponent(entity))
						{
							ref POIComponent poi = ref world.GetPOIComponent(entity);
							if (poi.poiState == POIState.UNDISCOVERED)
							{
								poiService.OnPOIDiscovered(entity, ref poi);
							}
						}
					}
				}

				// Merges instead of replacing. Stale entries are removed back to front so RemoveAt
				// never shifts an index still to be visited, then new ones are appended. Example:
				// stored [4,7], found [7,9] gives 4 removed, 9 added, and a dirty mark.
				if (entitiesInProximity.Count > 0)
				{
					ref UnitProximityComponent unitProxComp = ref world.GetOrAddUnitProximityComponent(unit);
					// A freshly added component has no list yet.
					unitProxComp.entitiesInProximity ??= new List<int>();
					bool isEntitiesInProximityChanged = false;
					for (int i = unitProxComp.entitiesInProximity.Count - 1; i >= 0; i--)
					{
						int prevEntityInProximity = unitProxComp.entitiesInProximity[i];
						if (!entitiesInProximity.Contains(prevEntityInProximity))
						{
							unitProxComp.entitiesInProximity.RemoveAt(i);
							isEntitiesInProximityChanged = true;
						}
					}

					for (int i = 0, lim = entitiesInProximity.Count; i < lim; i++)
					{
						int entityInProximity = entitiesInProximity[i];
						if (!unitProxComp.entitiesInProximity.Contains(entityInProximity))
						{
							unitProxComp.entitiesInProximity.Add(entityInProximity);
							isEntitiesInProximityChanged = true;
						}
					}

					if (isEntitiesInProximityChanged)
					{
						world.MarkDirtyUnitProximityComponent(unit);
					}
				}
				else
				{
					world.DelUnitProximityComponentIfPresent(unit);
				}
			}
		}
	}
}
