/*
 * Starts construction for buildings that have costs, carry the required tags, and have neither a
 * construction nor a requirements component. For each one it creates a timer entity parented to
 * the building. The timer gets a copied transform, a debuff with the construction malus, a builder
 * WorkersComponent, and a component that tags the building when the timer ends.
 * BuildingConstructionComponent links the two, which also takes the building out of this filter.
 * If the costs cannot be paid, the timer gets a ResourceRequirementsComponent and the profession
 * limits raised earlier are lowered again.
 */
using UnityEngine;
using Components;
using Data;
using Framework;
using Leopotam.EcsLite;
using Service;

namespace Systems
{
	public partial class BuildingConstructionSystem_Start : EntityManager.DefaultSystem<EZEcsWorld>
	{
		public BuildingConstructionSystem_Start( EZEcsWorld world )
			: base( world )
		{
		}
		

		public override void PreInit( EcsSystems systems )
		{
			filterBuildingsThatNeedsToBeBuilt = world.Filter<BuildingCostsComponent> ()
				.TagsSet ( 33ul )
				.TagsNotSet ( 2952790017ul )
				.Exc<BuildingConstructionComponent>()
				.Exc<ResourceRequirementsComponent>()
				.End ( 512 );

			filterBuildingsThatNeedsToBeBuilt?.DEBUG_SetName ( nameof ( filterBuildingsThatNeedsToBeBuilt ) );
		}

		public override void Init ( EcsSystems systems )
		{
		}

		public override void Run ( EcsSystems systems, float dt = 0.0f )
		{
			foreach ( var (entity, nullComponent) in filterBuildingsThatNeedsToBeBuilt )
			{
				var buildingCostsComponent = world.GetBuildingCostsComponent ( entity );

				//create a costruction timer for the building.
				int constructionTimer = world.NewEntity ( 1ul );
				world.AddParentComponent ( constructionTimer ).parentEntity = entity;

				if( world.HasFluffPathComponent( entity, out FluffPathComponent fluffPathComponent ) == true )
				{
					world.AddFluffPathComponent( constructionTimer ) = fluffPathComponent;
				}

				world.AddTag( constructionTimer, 536870913ul );
				world.AddTag( constructionTimer, 140737488355329ul );

				// The timer runs for the building's workTime.
				timerService.CreateTimer ( entity, constructionTimer, buildingCostsComponent.workTime, false );

				ref DeBuffComponent debuffComponent = ref world.AddDeBuffComponent ( constructionTimer );
				debuffComponent._Init ( entity, false );

				var transformComponent = world.GetTransformComponent ( entity );
				// The timer gets a copy of the building's transform before both are registered
				// with the zone query service below.
				world.AddTransformComponent ( constructionTimer ) = transformComponent;

				//calculate the nearby malus if placed inside existing buildings
				var constructionMalus = buildingService.CalculateConstructionMalusForEntity ( entity, world );
				debuffComponent.SetConstructionMalusFactor ( constructionMalus );

				// When the timer ends it adds this mask to the building, the same mask the timer
				// received above.
				world.AddTimerSetFlagAfterFinishComponent ( constructionTimer ).Init ( entity, 536870913ul );
				world.AddWorkersComponent ( constructionTimer ).Init ( _ProfessionID.builder, buildingCostsComponent.maxBuilders );
				// Raised by maxBuilders. BuildingConstructionSystem_Finish lowers it when the
				// timer is destroyed, and the waiting branch below lowers it straight away.
				zoneProfessionService.IncreaseProfessionLimit ( world.ZoneID, _ProfessionID.builder, buildingCostsComponent.maxBuilders );

				ref BuildingConstructionComponent buildingConstructionComponent
					= ref world.AddBuildingConstructionComponent ( entity );

				// Adding this component excludes the building from the filter, so each building is
				// started only once.
				buildingConstructionComponent.constructionTimerEntity = constructionTimer;

				// BuildingConstructionSystem_Process checks the tag added here when deciding to
				// unpause the timer.
				if ( zoneOccupationService.IsZoneOccupationModeActive ()
						|| buildingCostsComponent.workTime == 0 )
				{
					world.AddTag ( constructionTimer, 4503599627370497ul );
				}

				zoneQueryService._RegisterBuilding ( constructionTimer, world );
				zoneQueryService._RegisterBuilding ( entity, world );

				if( world.HasTagAll( entity, EntityTagBits.ACTIVE ) == true )
				{
					world.AddTag( constructionTimer, EntityTagBits.ACTIVE );
				}

				workerService.SetWorkerTarget ( constructionTimer, buildingCostsComponent.maxBuilders, world, true, true );

				//Remove assigned workers of the new building.
				if( world.HasWorkersComponent( entity, out WorkersComponent workersComponent ) == true )
				{
					// The building's own workers are cleared for the construction period, and its
					// profession limit is raised by maxWorkerAmount.
					workerService.SetWorkerAmount( entity, 0, world, true );
					workerService.SetWorkerTarget( entity, 0, world, false, true );

					zoneProfessionService.IncreaseProfessionLimit(
						world.ZoneID, workersComponent.allowedProfession, workersComponent.maxWorkerAmount );
				}

				// BuildingConstructionSystem_Finish removes both tags again.
				world.AddTag ( entity, 268435457ul );
				world.AddTag ( entity, 2147483649ul );

				if( world.HasRenderComponent( entity, out RenderComponent renderComponent ) == true )
				{
					renderService.SetInstanceBuildBuilding( renderComponent.renderInstanceID, true );
					renderService.SetInstanceProgress( renderComponent.renderInstanceID, 0.0f );
				}

				// A null or empty cost array skips payment altogether.
				if ( buildingCostsComponent.buildingCosts != null && buildingCostsComponent.buildingCosts.Length > 0 )
				{
					// A building that already carries the waiting tag short-circuits past
					// TryToRemove, so nothing is taken from the inventory.
					// BuildingConstructionSystem_Process checks the building's tag to show the
					// fixed blueprint progress.
					if ( world.HasTagAll ( entity, 2251799813685249ul )
						|| !zoneInventoryService.TryToRemove ( world.ZoneID, buildingCostsComponent.buildingCosts, Service.Statistics.IStatisticsService.StatisticsRemoveType.DontWrite ) )
					{
						//put building stuff on waiting.
						world.AddTag ( entity, 2251799813685249ul );
						world.AddTag ( constructionTimer, 2251799813685249ul );

						buildingService.SetBuildingActive ( entity, false, true, true );

						//Create ResourceRequirementComponent for entity
						world.AddResourceRequirementsComponent ( constructionTimer )
							.SetResources ( buildingCostsComponent.buildingCosts );
						world.MarkDirtyResourceRequirementsComponent ( constructionTimer );

						// Both limit increases made above are undone while the building waits for
						// resources.
						zoneProfessionService.DecreaseProfessionLimit (
							world.ZoneID, _ProfessionID.builder, buildingCostsComponent.maxBuilders );

						zoneProfessionService.DecreaseProfessionLimit (
							world.ZoneID, workersComponent.allowedProfession, workersComponent.maxWorkerAmount );
					}
				}				
			}
		}

		public override void Destroy ( EcsSystems systems )
		{
		}
	}
}
