/*
 * Pays each building's outstanding resource requirement from the zone inventory. While a building
 * awaits a production check, each run tries to remove its needed resources. On success the
 * requirements component is deleted and the not-done requirement tag lifted. Until removal
 * succeeds nothing changes, and the building is retried next run.
 */
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.Statistics;
using UnityEngine;

using Components;
using static Components.EntityRequirementsComponent;

namespace Systems
{
    public partial class ResourceRequirementsSystem : DefaultSystem<EZEcsWorld>
    {
        public ResourceRequirementsSystem(EZEcsWorld world) : base(world)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            filterResourceRequirements = world.Filter<ResourceRequirementsComponent>()
                                              .TagsSet(TagsUtil.TagMask(EntityTags.NeedsProductionCheck))
                                              .TagsNotSet(TagsUtil.TagMask(EntityTags.AllResourceRequirementsDone))
                                              .End();
            zoneId = world.ZoneID;
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            ProcessResourceRequirements();
        }

        void ProcessResourceRequirements()
        {
            foreach (var filterEntity in filterResourceRequirements)
            {
                int buildingEntity = filterEntity.Item1;
                
                ref var resourceRequirement = ref world.GetResourceRequirementsComponent(buildingEntity);
                // Resources taken here are recorded with the Removed statistics type.
                if (zoneInvService.TryToRemove(world.ZoneID,resourceRequirement.neededResources, IStatisticsService.StatisticsRemoveType.Removed))
                {
                    // Deleting the component drops the building out of this filter and out of the
                    // exclusion in filters such as ProductionSystem_Start's.
                    world.DelResourceRequirementsComponent(buildingEntity);
                    world.RemoveRequirementTag( buildingEntity, EntityTags.ResourceRequirementsNotDone);
                }
            }
        }

        public override void Destroy(EcsSystems systems)
        {
        }

    }
}
