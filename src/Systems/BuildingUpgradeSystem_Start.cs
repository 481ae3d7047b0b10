/*
 * Turns each upgrade request into a timer entity parented to the building. The timer gets the
 * upgrade time, the building's transform and fluff path, a debuff carrying the construction malus,
 * builder workers and the upgrade target's visuals. The building gets a
 * BuildingConstructionComponent pointing at the timer, plus the destroying tag; both take it out
 * of this system's filter, so one request yields one timer. BuildingUpgradeSystem_Finish later
 * undoes the registrations and limits set here.
 */
using Leopotam.EcsLite;
using Components;
using Data;
using Service.EntityManager;
using UnityEngine;
 
 
 
namespace Systems
{
    /// <summary>
    /// Starts an upgrade for each completed building whose upgrade was requested, has no missing
    /// requirements, and has no construction underway: it spawns a timer entity that carries the
    /// builders, debuff and visuals.
    /// </summary>
    public partial class BuildingUpgradeSystem_Start : DefaultSystem<EZEcsWorld>
    {
        public BuildingUpgradeSystem_Start(EZEcsWorld world) : base(world)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            // Excluding BuildingConstructionComponent and destroying is what stops a second timer.
            // Both are put on the building further down and removed again by
            // BuildingUpgradeSystem_Finish when the upgrade ends.
            filterBuildingsThatNeedsToBeBuilt = world.Filter<BuildingUpgradeComponent>().TagsSet(EntityStateTags.completed | EZ2EnumPool.TagEnum.BuildingUpgradeStart)
                                                     .TagsNotSet(EntityStateTags.constructionRequirementsMissing|EntityStateTags.destroying)
                                                     .Exc<BuildingConstructionComponent>().End(capacity: 512);

            filterBuildingsThatNeedsToBeBuilt?.DEBUG_SetName(nameof(filterBuildingsThatNeedsToBeBuilt));
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var entitySurface in filterBuildingsThatNeedsToBeBuilt)
            {
                var buildingEntity = entitySurface.entity;
                var buildingUpgradeComponent = world.GetBuildingUpgradeComponent(buildingEntity);
                var timerEntity = world.NewEntity();
                ref var parent = ref world.AddParentComponent(timerEntity);
                parent.parentEntity = buildingEntity;

                world.AddTag(timerEntity, EntityStateTags.progressBar);
                // Created paused: BuildingUpgradeSystem_Process skips timers with this tag, so the
                // run does not advance until the tag is cleared.
                world.AddTag(timerEntity, EntityStateTags.paused);
                world.AddTag(timerEntity, EntityStateTags.receivable);
                world.AddTag(timerEntity, EntityStateTags.hidden);

                if (world.HasFluffPathComponent(buildingEntity, out var fluffPathComponent)) // add fluff path to new entity if needed
                {
                    world.AddFluffPathComponent(timerEntity) = fluffPathComponent;
                }

                timerService.CreateTimer(buildingEntity, timerEntity, buildingUpgradeComponent.upgradeTime);
                ref var debuff = ref world.AddDeBuffComponent(timerEntity);
                // The debuff is bound to the building, not the timer; the construction malus
                // computed below is then set on it.
                debuff._Init(buildingEntity, false);

                var transformComponent = world.GetTransformComponent(buildingEntity);
                // Copied so the timer sits at the building's position;
                // BuildingUpgradeSystem_Process also requires a TransformComponent on the timer.
                world.AddTransformComponent(timerEntity) = transformComponent;
                var constructionMalus = buildingService.CalculateConstructionMalusForEntity(buildingEntity, world);
                debuff.SetConstructionMalusFactor(constructionMalus);
                ref var earlyFinalizationComponent = ref world.AddTimerSetFlagAfterFinishComponent(timerEntity);
                // When the timer finishes, it sets earlyFinalization on itself. Together with
                // requirementsDelivered, this is what BuildingUpgradeSystem_Finish waits for.
                earlyFinalizationComponent.Init(timerEntity,EntityStateTags.earlyFinalization);
                world.AddWorkersComponent(timerEntity).Init(_ProfessionID.builder, buildingUpgradeComponent.maxBuilders);

                // Raised here by maxBuilders and lowered in BuildingUpgradeSystem_Finish by the
                // timer's WorkersComponent.maxWorkerAmount.
                zoneProfessionService.IncreaseProfessionLimit(world.ZoneID, _ProfessionID.builder, buildingUpgradeComponent.maxBuilders);
                world.AddBuildingConstructionComponent(buildingEntity).constructionTimerEntity = timerEntity;

                //add visual component of upgrade
                if (assetService.GetEntityDefinition(buildingUpgradeComponent.upgradeToEntityDef).GetComponent(out VisualsComponent visualsComponent))
                {
                    // Taken from the definition the building upgrades to, so the timer carries the
                    // target's visuals rather than the current building's.
                    world.AddVisualsComponent(timerEntity) = visualsComponent;
                }

                zoneQueryService._RegisterBuilding(timerEntity, world);
                // Requests maxBuilders workers for the timer; BuildingUpgradeSystem_Finish sets
                // this target back to 0 and unregisters the timer from the zone query.
                workerService.SetWorkerTarget(timerEntity, buildingUpgradeComponent.maxBuilders, world,true, true);
                world.AddTag(buildingEntity, EntityStateTags.destroying);

                if (world.HasTagAll(buildingEntity, EntityStateTags.readyToBeBuilt))
                {
                    world.AddTag(timerEntity, EntityStateTags.readyToBeBuilt);
                }
                
            }
        }

        public override void Destroy(EcsSystems systems)
        {
        }
    }
}
