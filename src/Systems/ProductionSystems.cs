/*
 * Three systems step a production building through its cycle by tags. ProductionSystem_Start picks
 * up manual producers that are not in production and have no resource requirements, initialises
 * their timer and flags them for a production check. ProductionSystem_Finish pushes the output of
 * entities in production and awaiting a check into the zone inventory, going idle on success or on
 * hold when it does not fit. ProductionSystem_FinishLimitedProductions retries held limited
 * productions and lifts the hold once the inventory can take another batch.
 */
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.Statistics;
using UnityEngine;

namespace Systems
{
    public partial class ProductionSystem_Finish : DefaultSystem<EZEcsWorld>
    {

        public ProductionSystem_Finish(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
            
        }

        public override void Init(EcsSystems systems)
        {
            
        }

        public override void PreInit(EcsSystems systems)
        {
            // In production and awaiting a check, not yet idle.
            filter_productionFinished = world.Filter<ProductionComponent>()
                .TagsSet(TagsUtil.TagMask(EntityTags.Production,EntityTags.NeedsProductionCheck,EntityTags.InProduction))
                .TagsNotSet(TagsUtil.TagMask(EntityTags.IdleProduction))
                .End();
            filter_productionFinished.DEBUG_SetName("filter_productionFinished");
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            
            foreach (var entityTuple in filter_productionFinished)
            {
                int entityId = entityTuple.Item1;
                ref var productionComponent = ref world.GetProductionComponent(entityId);
                
                // When the output does not fit, ProductionOnHold is added but NeedsProductionCheck
                // stays, so the entity is tried again each run.
                if (!zoneInventoryService.TryToAdd(world.ZoneID,productionComponent.outputResources))
                {
                    world.AddTag(entityId, EntityTags.ProductionOnHold);
                }
                else
                {
                    // Statistics are recorded only for output that was actually added.
                    resourceProductionInfoService.ResourcesProduced(productionComponent.outputResources);
                    world.AddTag(entityId, EntityTags.IdleProduction);
                    // Adding IdleProduction and dropping the check tag each take the entity out of
                    // this filter.
                    world.RemoveTag(entityId, EntityTags.NeedsProductionCheck);
                }
            }
        }
    }

    public partial class ProductionSystem_FinishLimitedProductions : DefaultSystem<EZEcsWorld>
    {
        public ProductionSystem_FinishLimitedProductions(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
            
        }

        public override void Init(EcsSystems systems)
        {
            
        }

        public override void PreInit(EcsSystems systems)
        {
            // Held limited productions that are no longer in production or awaiting a check.
            filter_productionOnHold = world.Filter<ProductionComponent>()
                .TagsSet(TagsUtil.TagMask(EntityTags.ProductionLimitedDone,EntityTags.ProductionOnHold))
                .TagsNotSet(TagsUtil.TagMask(EntityTags.InProduction,EntityTags.NeedsProductionCheck))
                .End();
            filter_productionOnHold.DEBUG_SetName("filter_productionFinished");
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var entityTuple in filter_productionOnHold)
            {
                int entityId = entityTuple.Item1;
                ref var productionComponent = ref world.GetProductionComponent(entityId);
                
                // Nothing changes when the output still does not fit, so the entity keeps matching
                // and is retried.
                if (zoneInventoryService.TryToAdd(world.ZoneID, productionComponent.outputResources))
                {
                    world.RemoveTag(entityId, EntityTags.InProduction);
                    world.RemoveTag(entityId, EntityTags.ProductionLimitedDone);
                    world.AddTag(entityId, EntityTags.IdleProduction);
                    // The hold is lifted only if a further batch of the same output would also
                    // fit; otherwise ProductionOnHold stays while the removal of
                    // ProductionLimitedDone takes the entity out of this filter.
                    if (zoneInventoryService.CanAdd(world.ZoneID, productionComponent.outputResources))
                    {
                        world.RemoveTag(entityId, EntityTags.ProductionOnHold);
                    }
                    
                }
            }
        }
    }
    public partial class ProductionSystem_Start : DefaultSystem<EZEcsWorld>
    {
        public ProductionSystem_Start(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
            
        }

        public override void Init(EcsSystems systems)
        {
            
        }

        public override void PreInit(EcsSystems systems)
        {
            // Manual producers not in production, not new, not under a main nav graph check, and
            // without outstanding resource requirements.
            filter_newProductionBuildings = world.Filter<ProductionComponent>()
                .TagsSet(TagsUtil.TagMask(EntityTags.Production,EntityTags.ManualProduction ))
                .TagsNotSet(TagsUtil.TagMask(EntityTags.InProduction,EntityTags.NewProduction,EntityTags.MainNavGraphCheck))
                .Exc<ResourceRequirementsComponent>()
                .End();
            filter_newProductionBuildings.DEBUG_SetName("filter_newProductionBuildings");
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            
            foreach (var entityTuple in filter_newProductionBuildings)
            {
                int entityId = entityTuple.Item1;
                
                world.GetTagMaskEnum(entityId);
                ref var entityTransf = ref world.GetProductionComponent(entityId);
                ref var timerComponent = ref world.GetOrAddTimerComponent(entityId);
                // The timer gets productionTime and productionTime minus LastExtraTime; with 10
                // and 3 that is Init(10, 7). EntityRequirementsSystem resets the extra time on
                // NewProduction buildings whose entity requirement fails.
                timerComponent.Init(entityTransf.productionTime,entityTransf.productionTime - timerComponent.LastExtraTime);
                // HasProductionPipeline is one of the tags ProductionQueueSystem requires before
                // it pops the next queue element.
                world.AddTag(entityId, EntityTags.HasProductionPipeline);
                world.AddTag(entityId, EntityTags.NeedsProductionCheck);
                // Removing IdleProduction matters because ProductionSystem_Finish skips idle
                // entities.
                world.RemoveTag(entityId, NatureTags.Vegetation,EntityTags.IdleProduction);
            }

        }
    }
}
