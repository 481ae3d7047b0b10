/*
 * Keeps a BuildingWarningComponent in step with four tag conditions: no workers on a finished
 * building, no builders on a paused construction site, missing requirements, and a reached limit.
 * Each filter has in/out tracking, and only entities that entered or left a filter since its queue
 * was last cleared are touched. Entries set the matching flag, creating the component if needed;
 * exits clear the flag and delete the component once HasWarnings reports none. Every change marks
 * the component dirty.
 */
using Leopotam.EcsLite;
using Components;
using Data;
using Service.EntityManager;
using UnityEngine;
 
 
 
namespace Systems
{
    public partial class BuildingWarningSystem : DefaultSystem<EZEcsWorld>
    {
        public BuildingWarningSystem(EZEcsWorld world) : base(world)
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
            // Two filters feed the same NoWorkers flag: this one for worker entities whose
            // building is paused, and buildingsWithoutWorkers for finished buildings tagged
            // ModifiedWorkers.
            constructionSitesWithoutBuilders = world.Filter<WorkersComponent>().TagsSet(EntityStateTags.buildingPausedFlag |  EntityStateTags.built | EntityStateTags.completed)
                                                    .TagsNotSet(EntityStateTags.destroyed).End(512);
            buildingsWithoutWorkers = world.Filter<BuildingCategoryComponent>().TagsSet(EntityStateTags.completed |  EntityStateTags.built | _Tags.ModifiedWorkers).TagsNotSet(EntityStateTags.destroyed).End(512);
            buildingsWithMissingRequirements = world.Filter<BuildingCategoryComponent>().TagsSet(EntityStateTags.constructionRequirementsMissing |  EntityStateTags.requirementsDelivered | EntityStateTags.built).TagsNotSet(EntityStateTags.destroyed).End(512);
            buildingsWithLimitReached = world.Filter<BuildingCategoryComponent>().TagsSet(EntityStateTags.limitReached |  EntityStateTags.completed |  EntityStateTags.built).TagsNotSet(EntityStateTags.destroyed).End(512);

            // In/out tracking fills the added and removed queues read in Run. Each queue is
            // cleared after its pass, so an entity is handled once per change.
            buildingsWithMissingRequirementsInOut = buildingsWithMissingRequirements.EnableInOut(false);
            buildingsWithoutWorkersInOut = buildingsWithoutWorkers.EnableInOut(false);
            buildingsWithLimitReachedInOut = buildingsWithLimitReached.EnableInOut(false);
            constructionSitesWithoutBuildersInOut = constructionSitesWithoutBuilders.EnableInOut(false);
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            var zone = world.ZoneID;


            if (buildingsWithoutWorkersInOut.HasEntitiesInNewQueue())
            {
                // Entering a filter turns its flag on. GetOrAdd creates the component at the first
                // warning, so one component can collect several flags.
                foreach (int entity in buildingsWithoutWorkersInOut.added)
                {
                    ref var building = ref world.GetOrAddBuildingWarningComponent(entity);
                    building.SetNoWorkers(true);
                    world.MarkDirtyBuildingWarningComponent(entity);
                }

                buildingsWithoutWorkersInOut.ClearAddedQueue();
            }

            if (buildingsWithLimitReachedInOut.HasEntitiesInNewQueue())
            {
                foreach (int entity in buildingsWithLimitReachedInOut.added)
                {
                    ref var building = ref world.GetOrAddBuildingWarningComponent(entity);
                    building.SetLimitReached(true);
                    world.MarkDirtyBuildingWarningComponent(entity);
                }

                buildingsWithLimitReachedInOut.ClearAddedQueue();
            }

            if (buildingsWithMissingRequirementsInOut.HasEntitiesInNewQueue())
            {
                foreach (int entity in buildingsWithMissingRequirementsInOut.added)
                {
                    ref var building = ref world.GetOrAddBuildingWarningComponent(entity);
                    building.SetMissingRequirements(true);
                    world.MarkDirtyBuildingWarningComponent(entity);
                }

                buildingsWithMissingRequirementsInOut.ClearAddedQueue();
            }

            // Construction sites reuse the NoWorkers flag rather than a flag of their own.
            if (constructionSitesWithoutBuildersInOut.HasEntitiesInNewQueue())
            {
                foreach (int entity in constructionSitesWithoutBuildersInOut.added)
                {
                    ref var building = ref world.GetOrAddBuildingWarningComponent(entity);
                    building.SetNoWorkers(true);
                    world.MarkDirtyBuildingWarningComponent(entity);
                }

                constructionSitesWithoutBuildersInOut.ClearAddedQueue();
            }


            // All entries are handled before any exit, so an entity that entered one filter and
            // left another in this frame ends with the entered flag set and the left flag cleared.
            if (buildingsWithoutWorkersInOut.HasEntitiesInRemovedQueue())
            {
                foreach (int entity in buildingsWithoutWorkersInOut.removed)
                {
                    // GetOrAdd: a removal from another of these filters in this frame may have
                    // deleted the component already (a demolished workplace leaves them at once).
                    ref var building = ref world.GetOrAddBuildingWarningComponent(entity);
                    building.SetNoWorkers(false);
                    world.MarkDirtyBuildingWarningComponent(entity);
                    // Example: a building with both NoWorkers and LimitReached leaves this filter.
                    // NoWorkers is cleared, but LimitReached keeps HasWarnings true, so the
                    // component stays until its last flag goes.
                    if (!building.HasWarnings())
                        world.DelBuildingWarningComponent(entity);
                }

                buildingsWithoutWorkersInOut.ClearRemovedQueue();
            }


            if (buildingsWithMissingRequirementsInOut.HasEntitiesInRemovedQueue())
            {
                foreach (int entity in buildingsWithMissingRequirementsInOut.removed)
                {
                    ref var building = ref world.GetOrAddBuildingWarningComponent(entity);
                    building.SetMissingRequirements(false);
                    world.MarkDirtyBuildingWarningComponent(entity);
                    if (!building.HasWarnings())
                        world.DelBuildingWarningComponent(entity);
                }


                buildingsWithMissingRequirementsInOut.ClearRemovedQueue();
            }

            if (buildingsWithLimitReachedInOut.HasEntitiesInRemovedQueue())
            {
                foreach (int entity in buildingsWithLimitReachedInOut.removed)
                {
                    ref var building = ref world.GetOrAddBuildingWarningComponent(entity);
                    building.SetLimitReached(false);
                    world.MarkDirtyBuildingWarningComponent(entity);
                    if (!building.HasWarnings())
                        world.DelBuildingWarningComponent(entity);
                }

                buildingsWithLimitReachedInOut.ClearRemovedQueue();
            }

            // Leaving this filter clears the same NoWorkers flag that leaving
            // buildingsWithoutWorkers clears above.
            if (constructionSitesWithoutBuildersInOut.HasEntitiesInRemovedQueue())
            {
                foreach (int entity in constructionSitesWithoutBuildersInOut.removed)
                {
                    ref var building = ref world.GetOrAddBuildingWarningComponent(entity);
                    building.SetNoWorkers(false);
                    world.MarkDirtyBuildingWarningComponent(entity);
                    if (!building.HasWarnings())
                        world.DelBuildingWarningComponent(entity);
                }

                constructionSitesWithoutBuildersInOut.ClearRemovedQueue();
            }
        }
    }
}
