/*
 * Tears down every entity tagged Invalidated. Entities that also have a BuildingCategoryComponent
 * first go through building cleanup: zone-query unregistration, neighbour malus recalculation and
 * an ambient sound refresh for non-start buildings, terrain detail recovery unless tagged Vanish,
 * trade-route revalidation for landing stages, and target removal. Then every invalidated entity
 * that is still alive loses its grid cell flags and its parent and child links, and is deleted.
 * One found already dead is logged and remembered in a set so later runs skip it.
 */
using System;
using System.Collections.Generic;
using Components;
using Data;
using Framework.Services;
using Leopotam.EcsLite;
using Newtonsoft.Json;
using Service.Audio;
using Service.Backtrace;
using Service.Building;
using Service.CoarseGrid;
using Service.EntityManager;
using Service.Grid;
using Service.Render;
using Service.Terrain;
using Service.TradeRoute;
using Service.ZoneQuery;
using UnityEngine;
using static Components.MWAGlobal;

namespace Systems
{
	public class DestroyEntitySystem : DefaultSystem<EcsWorld>
	{
		[InjectService] private ITerrainService  terrainService;
		[InjectService] private IZoneQueryService zoneQueryService;

		[InjectService] private IGridService        gridService;
		[InjectService] private IBuildingService    buildingService;
		[InjectService] private IAudioService       audioService;
		[InjectService] private ITradeRouteService  tradeRouteService;

		[InjectService] private IBacktraceService backtraceService;

		EcsFilter<NoFilterData> filter_destroyBuildings;
		EcsFilter<NoFilterData> filter_destroyResources;
		EcsFilter<NoFilterData> filter_destroyEntities;

		// Cache
		private List<CoarseQueryResult> queryResultNearbyBuildings = new List<CoarseQueryResult>();

		/// <summary>
		/// Entity ids found already dead when their destruction was attempted. The main loop skips
		/// any id in this set, so each such id is warned about only once for the life of the
		/// system.
		/// </summary>
		HashSet<int> invalidEntities = new HashSet<int>();
		
		public DestroyEntitySystem( EcsWorld world ) : base( world ) { }

		public override void Destroy( EcsSystems systems ) { }

		public override void Init( EcsSystems systems ) { }
		
		public override void PreInit( EcsSystems systems )
		{
			filter_destroyBuildings = world.Filter<BuildingCategoryComponent>().TagsSet( EcsTags.Invalidated ).End();
			filter_destroyEntities  = world.Filter( EcsTags.Invalidated ).End();
		}


		public override void Run( EcsSystems systems, float dt = 0 )
		{
			// Building cleanup runs first because it still reads components such as
			// EntityDefinitionComponent and TransformComponent, which are gone once DelEntity
			// below has run.
			DestroyBuildingLogic();

			// handle deletion of other entities
			foreach ( (int entity, _) in filter_destroyEntities )
			{
				if ( invalidEntities.Contains (entity) ) continue;
				if ( world.IsEntityAliveInternal( entity ))
				{
					gridService.RemoveCellFlagsForEntity( entity );
					// Removes this entity from its parent's child list so the parent does not keep
					// a dead id.
					if (HasParentComponent (entity, out var parentComponent))
					{
						int parent = parentComponent.parentEntity;
						if (IsEntityValid(parent) && HasChildrenComponent(parent))
						{
							ref var parentChildrenComponent = ref GetChildrenComponent (parent);
							if (parentChildrenComponent.childEntities != null)
							{
								parentChildrenComponent.RemoveChild (entity);
							}
						}
					}
					if (HasChildrenComponent(entity, out var childrenComponent))
					{
						if (childrenComponent.childEntities != null)
						{
							foreach (int child in childrenComponent.childEntities)
							{
								// A child's ParentComponent is removed only when it still points
								// to this entity, so a child that has since been reparented keeps
								// its link.
								if (IsEntityValid(child) && HasParentComponent(child, out var childParentComponent) && childParentComponent.parentEntity == entity)
								{
									DelParentComponent (child);
								}
							}
						}
					}
					world.DelEntity( entity );
				}
				else
				{
					invalidEntities.Add (entity);
					Debug.LogWarning ($"Tried to destroy a destroyed entity![{entity}]");
					// Building the debug string for a dead entity may throw; the exception is
					// caught so the loop goes on with the remaining entities.
					try
					{
						Debug.LogWarning ($"False Negative-Test:\n{DebugHelper.instance.GetDebugInfoString (entity, true)}");
					}
					catch (Exception)
					{
						Debug.LogWarning ($"False negative-test threw error");
					}
				}
			}
		}

		private void DestroyBuildingLogic()
		{
			foreach ( (int entity, _) in filter_destroyBuildings )
			{
				// The cast assumes this system runs on an EZEcsWorld; any other world type throws
				// here.
				EZEcsWorld ezWorld = (EZEcsWorld)world;

				if ( zoneQueryService._IsRegistered( entity ) )
				{
					zoneQueryService._UnregisterBuilding( entity, ezWorld );
				}
				
				EntityDefinitionComponent edc = ezWorld.GetEntityDefinitionComponent( entity );
				if ( !world.HasTagAll( entity, EcsTags.IsStartBuilding ) )
				{
					if ( ezWorld.HasDeBuffComponent( entity, out var deBuff ) && deBuff.malusOnSameBuildingsInFieldOfInfluence )
					{
						FieldOfInfluenceComponent foi           = ezWorld.GetFieldOfInfluenceComponent( entity );
						TransformComponent        transformComp = ezWorld.GetTransformComponent(entity);
						// The call leaves nearby buildings of the same definition within the
						// influence radius in the cached list. The loop then recalculates the
						// malus for each of them on its own, with recalculateOthers false.
						buildingService.CalculateSameBuildingsNearbyMalus(edc.entityDefinitionID, transformComp._position, foi.radius, ezWorld, queryResultNearbyBuildings);
						for (int i = 0, len = queryResultNearbyBuildings.Count; i < len; i++)
						{
							var result = queryResultNearbyBuildings[i];
							buildingService.RecalculateSameBuildingsNearbyMalusForBuilding(result.entity, ezWorld, recalculateOthers: false);
						}
					}
					audioService.UpdateAmbientSounds();
				}

				if ( !world.HasTagAll( entity, EcsTags.Vanish ) )
					terrainService.RecoverDetailMeshIDs( entity );

				if ( edc.entityDefinitionID == Data.ModIndexAccess.building_landingStage )
				{
					tradeRouteService.ValidateAllTradeRoutesWithZone(ezWorld.ZoneID);
				}

				buildingService.RemoveTargetFromBuilding( entity, ezWorld );
			}
		}
	}
}
