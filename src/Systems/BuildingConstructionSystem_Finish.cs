/*
 * Completes the construction phase for buildings whose timer has set the finishing tags, and for
 * cancelled blueprints; both go through FinishBuildingConstruction. Whether the linked timer
 * carries the destruction tag mask decides the branch. A normal finish restores scale and workers,
 * drops BuildingConstructionComponent, refreshes zone state and the nearby malus, and announces
 * the building. The other branch refunds costs, releases workers and occupation, and marks the
 * building for destruction. In both branches the timer is unregistered, its builders are released
 * and it is destroyed, and the renderers get a final progress of 1 or 0.
 */
using UnityEngine;
using Leopotam.EcsLite;
using Components;
using Data;
using Service;

namespace Systems
{
	public partial class BuildingConstructionSystem_Finish : EntityManager.DefaultSystem<EZEcsWorld>
	{
		public BuildingConstructionSystem_Finish( EZEcsWorld world )
			: base( world )
		{
			matPropBuildingProgressID = Shader.PropertyToID( "buildingProgress" );
		}

		public override void PreInit( EcsSystems systems )
		{
			// One property block is reused for every renderer of every building.
			buildingMatProp = new MaterialPropertyBlock();

			filterFinishedConstruction = world.Filter<BuildingConstructionComponent>()
											  .TagsSet( 2952790049ul )
											  .End( 512 );

			filterCancelBlueprint = world.Filter<BuildingConstructionComponent>()
										 .TagsSet( 2256200276115457ul )
										 .End( 512 );

			filterFinishedConstruction?.DEBUG_SetName( nameof( filterFinishedConstruction ) );

			zonestateData = zoneStateService.GetZoneStateData( world.ZoneID );
		}

		public override void Init( EcsSystems systems )
		{
		}

		public override void Run( EcsSystems systems, float dt = 0.0f )
		{
			foreach( (int entity, NoFilterData nullComponent) in filterFinishedConstruction )
			{
				FinishBuildingConstruction( entity, false );
			}

			foreach( (int entity, NoFilterData nullComponent) in filterCancelBlueprint )
			{
				FinishBuildingConstruction( entity, true );
			}
		}

		private void FinishBuildingConstruction( int finishedBuilding, bool blueprint )
		{
			ref BuildingConstructionComponent buildingConstructionComponent = ref world.GetBuildingConstructionComponent( finishedBuilding );
			// Copied first, because the component field is reset to 0 further down.
			int constructionTimerEntity = buildingConstructionComponent.constructionTimerEntity;

			// A timer id of 0 means there is no timer, which counts as a normal finish.
			bool destruction = constructionTimerEntity != 0 && world.HasTagAll( buildingConstructionComponent.constructionTimerEntity,
																				4398046511105ul );

			world.RemoveTag( finishedBuilding, 268435457ul );
			world.RemoveTag( finishedBuilding, 2147483649ul );

			if( destruction == false )
			{
				Extensions.SetUniformScale( ref world.GetTransformComponent( finishedBuilding ), finishedBuilding, 1.0f, world );

				if( world.HasWorkersComponent( finishedBuilding ) == true )
				{
					// Workers are restored only when a target was stored, that is, when
					// storedTarget is above 0.
					if( world.GetWorkersComponent( finishedBuilding ).storedTarget > 0u )
					{
						workerService.RestoreWorkerTarget( finishedBuilding, world );
					}
				}

				// Deleted before the zone-state update and the finished event, so their handlers
				// no longer see the building as under construction.
				world.DelBuildingConstructionComponent( finishedBuilding );
				zonestateData._ForceUpdate();

				if( world.HasDeBuffComponent( finishedBuilding ) == true )
				{
					buildingService.RecalculateSameBuildingsNearbyMalusForBuilding( finishedBuilding, world, true );
				}

				if( world.HasBuildingInhabitantsComponent( finishedBuilding ) == true )
				{
					settlerService.RedistributeHomelessSettlers( world.ZoneID );
				}

				// BuffSystem_ZoneStateInfluenceSystem subscribes to this event and recalculates
				// production influence on its next Run.
				buildingService._TriggerNewBuildingFinished( finishedBuilding );
			}
			else
			{
				if( blueprint == false )
				{
					// Cancelled blueprints skip the refund; any other teardown gets the full
					// building costs back.
					BuildingCostsComponent buildingCostsComponent = world.GetBuildingCostsComponent( finishedBuilding );
					zoneInventoryService.AddResourceAmount( world.ZoneID, buildingCostsComponent.buildingCosts, false );
				}

				em.MarkEntityForDestruction( world, finishedBuilding );
				world.AddTag( finishedBuilding, 4398046511105ul );

				WorkersComponent workersComponent;
				if( world.HasWorkersComponent( finishedBuilding, out workersComponent ) == true )
				{
					workerService.SetWorkerTarget( finishedBuilding, 0, world, false, true );

					if( blueprint == false )
					{
						zoneProfessionService.DecreaseProfessionLimit(
							world.ZoneID, workersComponent.allowedProfession, workersComponent.maxWorkerAmount );
					}
				}

				EntityOccupationComponent entityOccupationComponent;
				if( world.HasEntityOccupationComponent( finishedBuilding, out entityOccupationComponent ) == true )
				{
					buildingService.UnoccupyEntity( entityOccupationComponent.occupiedEntity, finishedBuilding );
				}

				zoneQueryService._UnregisterBuilding( finishedBuilding, world );
			}

			// The builder limit is lowered by the timer's maxWorkerAmount.
			// BuildingConstructionSystem_Start set that value from maxBuilders, the same amount it
			// raised the limit by.
			if( constructionTimerEntity != 0 )
			{
				zoneQueryService._UnregisterBuilding( constructionTimerEntity, world );
				// Read before SetWorkerTarget changes the timer's workers.
				WorkersComponent workersComponent = world.GetWorkersComponent( constructionTimerEntity );
				workerService.SetWorkerTarget( constructionTimerEntity, 0, world, false, false );

				if( blueprint == false )
				{
					zoneProfessionService.DecreaseProfessionLimit(
						world.ZoneID, _ProfessionID.builder, workersComponent.maxWorkerAmount );
				}

				em.MarkEntityForDestruction( world, constructionTimerEntity );
				// Reset so the component no longer points at the destroyed timer.
				buildingConstructionComponent.constructionTimerEntity = 0;
			}

			if( world.HasRenderComponent( finishedBuilding ) == true )
			{
				ref RenderComponent renderComponent = ref world.GetRenderComponent( finishedBuilding );
				renderService.SetInstanceBuildBuilding( renderComponent.renderInstanceID, false );
				// Destruction leaves the shader progress at 0, and a finished building at 1.
				buildingMatProp.SetFloat( matPropBuildingProgressID, destruction ? 0.0f : 1.0f );

				if( renderComponent._renderers != null )
				{
					for( int r = 0; r < renderComponent._renderers.Length; r++ )
					{
						renderComponent._renderers[r].SetPropertyBlock( buildingMatProp );
					}
				}
			}
		}

		public override void Destroy( EcsSystems systems )
		{
		}
	}
}
