/*
 * Starts the demolition of each building that has costs and matching tags but no
 * BuildingConstructionComponent. As with construction, it creates a timer entity parented to the
 * building with a copied transform, a malus debuff and builder workers, linked through
 * BuildingConstructionComponent. The timer lasts workTime times destroyFactor and sets FINISHED on
 * the building when it ends. The building's own workers are released and builders are requested
 * for the timer.
 */
using UnityEngine;
using Components;
using Framework;
using Leopotam.EcsLite;
using Data;
using Service;

namespace Systems
{
	public partial class BuildingDestructionSystem_Start : EntityManager.DefaultSystem<EZEcsWorld>
	{
		public BuildingDestructionSystem_Start( EZEcsWorld world )
			: base( world )
		{
		}

		public override void PreInit( EcsSystems systems )
		{
			filterDestructionBuildings = world.Filter<BuildingCostsComponent>()
											  .TagsSet( 4831838209ul )
											  .TagsNotSet( 268435457ul )
											  .Exc<BuildingConstructionComponent>()
											  .End( 512 );

			filterDestructionBuildings?.DEBUG_SetName( "filterBuildingsThatNeedsToBeBuilt" );
		}

		public override void Init( EcsSystems systems )
		{
		}

		public override void Run( EcsSystems systems, float dt = 0.0f )
		{
			foreach( (int entity, NoFilterData nullComponent) in filterDestructionBuildings )
			{
				BuildingCostsComponent buildingCostsComponent = world.GetBuildingCostsComponent( entity );

				//create a costruction timer for the building destruction.
				int constructionTimer = world.NewEntity( 1ul );
				world.AddParentComponent( constructionTimer ).parentEntity = entity;

				world.AddTag( constructionTimer, 536870913ul );
				world.AddTag( constructionTimer, 140737488355329ul );

				// For example, workTime 20 and destroyFactor 0.5 give a duration of 10.
				float destructionTime = buildingCostsComponent.workTime * buildingCostsComponent.destroyFactor;
				timerService.CreateTimer( entity, constructionTimer, destructionTime, false );

				ref DeBuffComponent debuffComponent = ref world.AddDeBuffComponent( constructionTimer );
				debuffComponent._Init( entity, false );

				TransformComponent transformComponent = world.GetTransformComponent( entity );
				world.AddTransformComponent( constructionTimer ) = transformComponent;

				//calculate the nearby malus if placed inside existing buildings
				float constructionMalus = buildingService.CalculateConstructionMalusForEntity( entity, world );
				debuffComponent.SetConstructionMalusFactor( constructionMalus );

				world.AddTimerSetFlagAfterFinishComponent( constructionTimer ).Init( entity, EntityTagBits.FINISHED );
				world.AddWorkersComponent( constructionTimer ).Init( _ProfessionID.builder, buildingCostsComponent.maxBuilders );

				// Raised by maxBuilders. BuildingDestructionSystem_Finish lowers it by the timer's
				// maxWorkerAmount, which Init set to the same count.
				zoneProfessionService.IncreaseProfessionLimit(
					world.ZoneID, _ProfessionID.builder, buildingCostsComponent.maxBuilders );

				ref BuildingConstructionComponent buildingConstructionComponent = ref world.AddBuildingConstructionComponent( entity );
				buildingConstructionComponent.constructionTimerEntity = constructionTimer;

				zoneQueryService._RegisterBuilding( constructionTimer, world );

				buildingService.SetBuildingActive( entity, true, true, true );

				if( world.HasWorkersComponent( entity ) == true )
				{
					WorkersComponent component = world.GetWorkersComponent( entity );
					// The building's target drops to 0 and its limit is lowered; a cancelled
					// demolition raises it again in BuildingDestructionSystem_Finish.
					workerService.SetWorkerTarget( entity, 0, world, false, true );

					WorkersComponent workersComponent = world.GetWorkersComponent( entity );

					zoneProfessionService.DecreaseProfessionLimit(
						world.ZoneID, workersComponent.allowedProfession, workersComponent.maxWorkerAmount );
				}

				workerService.SetWorkerTarget( constructionTimer, buildingCostsComponent.maxBuilders, world, true, true );


				// Adds the mask this filter excludes, so the building stays out while tagged;
				// BuildingDestructionSystem_Finish removes it.
				world.AddTag( entity, 268435457ul );
			}
		}

		public override void Destroy( EcsSystems systems )
		{
		}
	}
}
