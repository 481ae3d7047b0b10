/*
 * Drives the visuals of a running upgrade each frame. For every supplied, unpaused timer entity it
 * sets or clears the timer's pause flag from its finish state and passes the timer's progress to
 * two render instances. The parent building's instance gets the remaining share, and the timer's
 * own instance (when it has a RenderComponent) gets the completed share, so the two values always
 * add up to 1. A cancelled timer, tagged destroyed, is read in reverse.
 */
using Leopotam.EcsLite;
using Components;
using Data;
using Service.EntityManager;
using UnityEngine;
using Random = UnityEngine.Random;
 
 
 
namespace Systems
{
    public partial class BuildingUpgradeSystem_Process : DefaultSystem<EZEcsWorld>
    {
        public BuildingUpgradeSystem_Process(EZEcsWorld world) : base(world)
        {
            matPropBuildingProgressID = Shader.PropertyToID("buildingProgress");
        }

        public override void PreInit(EcsSystems systems)
        {
            buildingMatProp = new MaterialPropertyBlock();

            // Only timer entities with both built and requirementsDelivered, and without paused,
            // are picked up. A timer that BuildingUpgradeSystem_Start creates with the paused tag
            // is skipped for as long as that tag stays.
            filterBuildingConstructionProcess = world.Filter<TransformComponent>().Inc<TimerComponent>()
                                                     .Inc<ParentComponent>()
                                                     .TagsSet(EntityStateTags.requirementsDelivered |
                                                              EntityStateTags.built)
                                                     .TagsNotSet(EntityStateTags.paused)
                                                     .Exc<ResourceRequirementsComponent>()
                                                     .End(capacity: 512);

            filterBuildingConstructionProcess?.DEBUG_SetName(nameof(filterBuildingConstructionProcess));
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var entitySurface in filterBuildingConstructionProcess)
            {
                var timerEntity = entitySurface.entity;
                var buildingEntity = world.GetParentComponent(timerEntity).parentEntity;
                if (world.HasResourceRequirementsComponent(timerEntity)) continue;
                ref var timerComponent = ref world.GetTimerComponent(timerEntity);
                var isDestroyed = world.HasTagAll(timerEntity, EntityStateTags.destroyed);
                // The timerPausedFlag is cleared once the timer has finished (earlyFinalization),
                // or once a cancelled run has reached Progress 1. In every other frame it is set
                // again.
                if (world.HasTagAll(timerEntity, EntityStateTags.earlyFinalization) ||
                    (isDestroyed && timerComponent.Progress == 1f))
                    world.RemoveTag(timerEntity, EntityStateTags.timerPausedFlag);
                else
                    world.AddTag(timerEntity, EntityStateTags.timerPausedFlag);

                // Cancelled runs count down. Progress 0.3 gives progress 0.7, so the building
                // instance gets 0.3 and the timer instance 0.7. A normal run at Progress 0.3 gives
                // the building 0.7 and the timer 0.3.
                var progress = isDestroyed ? 1f - timerComponent.Progress : timerComponent.Progress;
                
                ref var render = ref world.GetRenderComponent(buildingEntity);
                renderService.SetInstanceBuildBuilding(render.renderInstanceID, true);
                renderService.SetInstanceProgress(render.renderInstanceID, 1f - progress);

                if (world.HasRenderComponent(timerEntity, out var renderComponent))
                {
                    renderService.SetInstanceBuildBuilding(renderComponent.renderInstanceID, true);
                    renderService.SetInstanceProgress(renderComponent.renderInstanceID, progress);
                }
            }
        }

        public override void Destroy(EcsSystems systems)
        {
        }
    }
}
