using Components;
using Data;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    /// <summary>
    /// Only sets up its filter and the vegetation world; Run does nothing with them.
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
       
        }
    }
}
