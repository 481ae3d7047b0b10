/*
 * Ends a demolition once its timer has tagged a building that still has
 * BuildingConstructionComponent. The component and the tags are removed first, which also takes
 * the building out of this filter. If the timer lacks the destruction mask, the building is torn
 * down. Its costs are refunded through destroyFactor, queued productions are refunded, and
 * occupation and inhabitants are released. The building is then unregistered. Otherwise the
 * demolition counts as cancelled, and the building gets its workers and render state back. The
 * timer entity is cleaned up in both cases.
 */
using UnityEngine;
using Leopotam.EcsLite;
using Components;
using Data;
using Framework;
using Service;

namespace Systems
{
    public partial class BuildingDestructionSystem_Finish : EntityManager.DefaultSystem<EZEcsWorld>
    {
        public BuildingDestructionSystem_Finish(EZEcsWorld world)
            : base(world)
        {
            matPropBuildingProgressID = Shader.PropertyToID("buildingProgress");
        }
        
        public override void PreInit(EcsSystems systems)
        {
            filterFinishedDestruction = world.Filter<BuildingConstructionComponent>()
                .TagsSet(4832100385ul)
                .End(512);

            filterFinishedDestruction?.DEBUG_SetName(nameof(filterFinishedDestruction));
        }
        
        public override void Init(EcsSystems systems)
        {
        }
        
        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var (entity, nullComponent) in filterFinishedDestruction)
            {
                //Just for code readability
                ref BuildingConstructionComponent buildingConstructionComponent =
                    ref world.GetBuildingConstructionComponent(entity);
                // Copied before the component that holds it is deleted below.
                int constructionTimerEntity = buildingConstructionComponent.constructionTimerEntity;
                
                bool destruction = world.HasTagAll(buildingConstructionComponent.constructionTimerEntity,
                    4398046511105ul);
                
                // Removing the component drops the entity from this filter, so each building is
                // handled only once.
                world.DelBuildingConstructionComponent(entity);
                world.RemoveTag(entity, 268435457ul);
                world.RemoveTag(entity, 4294967297ul);
                world.RemoveTag(entity, 4398046511105ul);

                if (destruction == false)
                {
                    em.MarkEntityForDestruction(world, entity);
                    
                    BuildingCostsComponent buildingCostsComponent = world.GetBuildingCostsComponent(entity);
                    // The destroyFactor that scaled the demolition time in
                    // BuildingDestructionSystem_Start is passed here as the refund factor.
                    zoneInventoryService.AddResourceAmountWithFactor(world.ZoneID
                        , buildingCostsComponent.buildingCosts, buildingCostsComponent.destroyFactor, false);
                    
                    //Unoccupy occupied entity
                    if (world.HasEntityOccupationComponent(entity) == true)
                    {
                        EntityOccupationComponent entityOccupationComponent = world.GetEntityOccupationComponent(entity);
                        buildingService.UnoccupyEntity(entityOccupationComponent.occupiedEntity, entity);
                    }

                    if (world.HasProductionQueueComponent(entity) == true)
                    {
                        if (world.HasSpawnEntityComponent(entity) == true)
                        {
                            SpawnEntityComponent spawnEntityComponent = world.GetSpawnEntityComponent(entity);
                            ProductionQueueComponent productionQueueComponent =
                                world.GetProductionQueueComponent(entity);

                            // Each queue entry indexes into possibleEntitySpawns and refunds that
                            // spawn's full building costs. A queue of [2, 2] refunds the costs of
                            // spawn 2 twice, and an empty queue refunds nothing.
                            for (int i = 0, iEnd = productionQueueComponent.productionIndices.Count; i < iEnd; ++i)
                            {
                                assetService.GetEntityDefinition(spawnEntityComponent
                                    .possibleEntitySpawns[productionQueueComponent.productionIndices[i]].entityDefinitionID)
                                    .GetComponent(out BuildingCostsComponent productionBuildingCost);
                                
                                zoneInventoryService.AddResourceAmount(world.ZoneID, productionBuildingCost.buildingCosts, false);
                            }
                        }
                        else
                        {
                            // Without a SpawnEntityComponent the queue cannot be resolved, so an
                            // error is logged and nothing is refunded.
                            Framework.Logger.Error($"DestroyEntity: ProductionQueue but don't know how to " +
                                $"resolve the production queue. [{DebugHelper.instance.GetDebugInfo(entity, false)}]");
                        }
                    }

                    if (world.HasBuildingInhabitantsComponent(entity, out var buildingInhabitantsComponent) == true)
                    {
                        settlerService.MakeSettlersHomelessAndRedistribute(world.ZoneID
                            , buildingInhabitantsComponent.adultSettlerCount, buildingInhabitantsComponent.childSettlerCount);
                    }
                   
                    // Only the teardown branch unregisters the building; a cancelled building
                    // stays registered.
                    zoneQueryService._UnregisterBuilding(entity, world);
                }
                else //Destruction has been canceled
                {
                    if( world.HasWorkersComponent( entity, out WorkersComponent workersComponent ) == true )                    {
                        // Undoes the limit decrease made in BuildingDestructionSystem_Start, then
                        // restores the stored worker target.
                        zoneProfessionService.IncreaseProfessionLimit(
                            world.ZoneID, workersComponent.allowedProfession, workersComponent.maxWorkerAmount );

                        workerService.RestoreWorkerTarget( entity, world );
                    }

                    // Every building reaching this branch is expected to have a RenderComponent.
                    ref RenderComponent renderComponent = ref world.GetRenderComponent( entity );
                    renderService.SetInstanceBuildBuilding( renderComponent.renderInstanceID, false );
                    // The timer's TimerSetFlagAfterFinishComponent from
                    // BuildingDestructionSystem_Start set FINISHED on the building, and clearing
                    // it here undoes that.
                    world.RemoveTag( entity, EntityTagBits.FINISHED );
                }
                
                if (constructionTimerEntity != 0)
                {
                    zoneQueryService._UnregisterBuilding(constructionTimerEntity, world);
                    WorkersComponent workersComponent = world.GetWorkersComponent(constructionTimerEntity);
                    workerService.SetWorkerTarget(constructionTimerEntity, 0, world, false, false);
                    // Lowered by the timer's maxWorkerAmount, mirroring the builder increase in
                    // BuildingDestructionSystem_Start.
                    zoneProfessionService.DecreaseProfessionLimit(
                        world.ZoneID, _ProfessionID.builder, workersComponent.maxWorkerAmount );
                    em.MarkEntityForDestruction(world, constructionTimerEntity);
                }
            }
        }

        public override void Destroy(EcsSystems systems)
        {
        }
    }
}
