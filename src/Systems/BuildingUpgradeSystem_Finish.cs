using Leopotam.EcsLite;
using Components;
using Data;
using Service.EntityManager;
using UnityEngine;
using Random = UnityEngine.Random;
 
 
 
namespace Systems
{
    /// <summary>
    /// Ends an upgrade once its timer entity has run out with requirements delivered: finishes the
    /// upgrade, or rolls it back and refunds the cost when the upgrade was cancelled.
    /// </summary>
    public partial class BuildingUpgradeSystem_Finish : DefaultSystem<EZEcsWorld>
    {
        public BuildingUpgradeSystem_Finish(EZEcsWorld world) : base(world)
        {
            matPropBuildingProgressID = Shader.PropertyToID("buildingProgress");
        } 

        public override void PreInit(EcsSystems systems)
        {
            buildingMatProp = new MaterialPropertyBlock();

            // TagsSet with several flags is read here as requiring all of them, so only timer
            // entities that have run out (the flag their timer sets on finishing) and are supplied
            // are picked up.
            filterFinishedUpgrade = world.Filter<ParentComponent>().Inc<WorkersComponent>()
                                   .TagsSet(EntityStateTags.earlyFinalization |
                                            EntityStateTags.requirementsDelivered)
                                   .End(capacity: 512);

            filterShowMesh = world.Filter<BuildingCategoryComponent>().Inc<RenderComponent>()
                                  .Exc<BuildingConstructionComponent>()
                                  .TagsSet(EntityStateTags.built).End(capacity: 512);

            filterFinishedUpgrade?.DEBUG_SetName("filterFinishedConstruction");
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            FinishUpgrade();
        }

        private void FinishUpgrade()
        {
            foreach (var entitySurface in filterFinishedUpgrade)
            {
                var timerEntity = entitySurface.entity;
                // The timer entity's parent is the building that is being upgraded, as set when
                // the start system creates the timer.
                var buildingEntity = world.GetParentComponent(timerEntity).parentEntity;
                
                // Read before the timer is marked for destruction, because the branch below
                // depends on whether the upgrade was cancelled rather than completed: the
                // cancellation (BuildingService.ToggleBuildingConstructionCancellation) marks the
                // timer deconstructing and runs it back.
                var isDestroyed = world.HasTagAll(timerEntity, EntityTagBits.DECONSTRUCTING);
                
                if (timerEntity != 0)
                {
                   
                    // Builders are released and the builder profession limit is lowered by the
                    // same maxWorkerAmount that was added at start, so the zone's limit stays
                    // balanced.
                    zoneQueryService._UnregisterBuilding(timerEntity, world);
                    var workersComponent = world.GetWorkersComponent(timerEntity);
                    workerService.SetWorkerTarget(timerEntity, 0, world, false, false);
                    zoneProfessionService.DecreaseProfessionLimit(world.ZoneID, _ProfessionID.builder, workersComponent.maxWorkerAmount);

                    em.MarkEntityForDestruction(world, timerEntity);
                }

                // These tags are cleared on the building itself, not on the timer, so the building
                // leaves the destroying state whichever way the upgrade ended.
                world.RemoveTag(buildingEntity, EntityStateTags.destroying);
                world.RemoveTag(buildingEntity, EZ2EnumPool.TagEnum.BuildingUpgradeStart | EntityTagBits.DECONSTRUCTING);
                world.RemoveTag(buildingEntity, EntityStateTags.earlyFinalization);

                // Removing the construction component lets the start filter, which excludes it,
                // see this building again later.
                world.DelBuildingConstructionComponent(buildingEntity);

                if (!isDestroyed)
                {
                    buildingService._UpgradeBuilding(world, buildingEntity);
                }
                else
                {
                    // Cancel path: the full upgradeCosts are refunded and the normal mesh is shown
                    // again, whatever progress had been made.
                    var upgradeBuildingComponent = world.GetBuildingUpgradeComponent(buildingEntity);
                    zoneInventoryService.AddResourceAmount(world.ZoneID, upgradeBuildingComponent.upgradeCosts, false);
                    ref var render = ref world.GetRenderComponent(buildingEntity);
                    renderService.SetInstanceBuildBuilding(render.renderInstanceID, false);
                    world.RemoveTag(buildingEntity, EntityStateTags.hidden);
                   
                }
            }
        }

        public override void Destroy(EcsSystems systems)
        {
        }
    }
}
