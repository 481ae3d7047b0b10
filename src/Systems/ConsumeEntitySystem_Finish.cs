using Components;
using Data;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    /// <summary>
    /// Starts the next harvest cycle of a consumer building whose paused work timer ran out, once
    /// its output is in the zone inventory: its target in the vegetation world is released when
    /// used up, the requirement step takes the next iteration, and the timer runs again.
    /// </summary>
    public partial class ConsumeEntitySystem_Finish : DefaultSystem<EZEcsWorld>
    {
        public ConsumeEntitySystem_Finish(EZEcsWorld world) : base(world)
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
            filterConsumeEntityBuildings = world.Filter<ConsumeEntityComponent>().TagsSet(
                    EntityStateTags.readyToBeConverted | EntityStateTags.productive | EntityStateTags.built)
                .End(512);

            vegetationWorld = entityManager.GetVegetationWorld(world.ZoneID);
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var entity in filterConsumeEntityBuildings)
            {
                var entityID = entity.entity;
                // ProductionSystem_Finish clears this once the output is delivered; a full
                // inventory keeps the building waiting.
                if (world.HasTagAll(entityID, EntityTags.NeedsProductionCheck))
                {
                    continue;
                }

                if (world.HasTargetComponent(entityID, out var targetComponent) && !vegetationWorld.IsEntityValid(targetComponent.targetEntity))
                {
                    world.DelTargetComponent(entityID);
                }

                world.AddTag(entityID, EntityTags.NeedsRecipeElementInitialization);
                // Without the pause mark the timer starts its next cycle.
                world.RemoveTag(entityID, EntityStateTags.readyToBeConverted | EntityTags.IdleProduction);
            }
        }
    }
}
