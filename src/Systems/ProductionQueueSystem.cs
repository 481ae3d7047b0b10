/*
 * Moves manual-production buildings from their production queue onto the next recipe element.
 * RemoveTagPrepare clears the initialisation tag from manual producers whose current element was
 * never set up, and marks converters as having all resource requirements done.
 * ManualProductionInitializer pops the next queue index for refilling producers, writes it into
 * the spawn or conversion component, re-sets NeedsRecipeElementInitialization and marks the
 * element initialised. Since that flag is now true, RemoveTagPrepare leaves the re-set tag in
 * place for systems that filter on it, such as SpawnEntityRequirementsSystem.
 */
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

using Components;

namespace Systems
{
    public partial class ProductionQueueSystem : DefaultSystem<EZEcsWorld>
    {
        public ProductionQueueSystem(EZEcsWorld world) : base(world)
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
            // Manual producers waiting on element initialisation with no outstanding resource
            // requirements.
            filterTagPrepareResources = world.Filter<ManualProductionComponent>()
                                             .Exc<ResourceRequirementsComponent>()
                                             .TagsSet(TagsUtil.TagMask(EntityTags.NeedsRecipeElementInitialization,
                                                                       EntityTags.ManualProduction))
                                             .End();
            // Producers refilling their queue that have a pipeline and are working on the current
            // production, but are not idle, producing, or already cleared of resource
            // requirements.
            filterManualProductionWithQueue
                = world.Filter<ManualProductionComponent>()
                       .Inc<ProductionQueueComponent>()
                       .Exc<ResourceRequirementsComponent>()
                       .TagsSet(TagsUtil.TagMask(EntityTags.ProductionQueueRefilling,
                                                 EntityTags.HasProductionPipeline,
                                                 EntityTags.WorkingOnCurrentProduction))
                       .TagsNotSet(TagsUtil.TagMask(EntityTags.IdleProduction,
                                                    EntityTags.Production,
                                                    EntityTags.AllResourceRequirementsDone))
                       .End();
        }
        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            // Runs before the initializer, so an element set up in this run is only seen by
            // RemoveTagPrepare on a later run, when currentElementInitialized is already true.
            RemoveTagPrepare();
            ManualProductionInitializer();
        }

        void RemoveTagPrepare()
        {
            foreach (var entityTuple in filterTagPrepareResources)
            {
                int entity = entityTuple.Item1;
                if (!world.GetManualProductionComponent(entity).currentElementInitialized)
                {
                    world.RemoveTag(entity, EntityTags.NeedsRecipeElementInitialization);
                    if (world.HasConvertResourcesComponent(entity))
                    {
                        // Only entities with a ConvertResourcesComponent are marked
                        // AllResourceRequirementsDone here; others just lose the initialisation
                        // tag.
                        world.AddTag(entity, EntityTags.AllResourceRequirementsDone);
                    }
                }
            }
        }

        void ManualProductionInitializer()
        {
            foreach (var entityTuple in filterManualProductionWithQueue)
            {
                int entity = entityTuple.Item1;
                // The popped index serves as a spawn definition id for spawners and as a recipe
                // index for converters.
                int idx = buildingService.ProductionQueuePopNextIdx(world, entity);
                ref var manualProductionComponent = ref world.GetManualProductionComponent(entity);
                if (world.HasSpawnEntityComponent(entity))
                {
                    world.GetSpawnEntityComponent(entity).currentDefintionID = idx;
                    // Clearing AllResourceRequirementsDone and re-adding the initialisation tag
                    // sends the entity back through requirement checks for the new element.
                    world.RemoveTag(entity, EntityTags.AllResourceRequirementsDone);
                    world.AddTag(entity, EntityTags.NeedsRecipeElementInitialization);
                    manualProductionComponent.currentElementInitialized = true;
                }
                else if (world.HasConvertResourcesComponent(entity))
                {
                    world.GetConvertResourcesComponent(entity).currentRecipeIdx = idx;
                    world.RemoveTag(entity, EntityTags.AllResourceRequirementsDone);
                    world.AddTag(entity, EntityTags.NeedsRecipeElementInitialization);
                    manualProductionComponent.currentElementInitialized = true;
                } else
                {
                    // An entity with neither component only logs an error; its tags are left as
                    // they were.
                    Framework.Logger.Error("ProductionQueueSystem working on entity that has no known recipient! [" + DebugHelper
                                .instance.GetDebugInfoString(entity) + "]");
                }
                
            }
        }
    }
}
