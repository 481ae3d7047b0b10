/*
 * Marks conversion entities whose production has finished, picked by a fixed tag mask. It adds the
 * same tag value that ConvertResourcesSystem_Init adds and
 * ConvertResourcesSystem_PrepareProduction removes, and it resets manual-production progress so
 * the next element starts uninitialized.
 */
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    public class ConvertResourcesSystem_Finish : DefaultSystem<EZEcsWorld>
    {
        private EcsFilter<NoFilterData> filter_productionFinished;

        public ConvertResourcesSystem_Finish(EZEcsWorld world) : base(world)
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
            filter_productionFinished = world.Filter<ConvertResourcesComponent>()
                .TagsSet(137975824417ul)
                .End();
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var (activeConvertBuildingEntity, _) in filter_productionFinished)
            {
                world.AddTag(activeConvertBuildingEntity, 17179869185ul);

                // Only entities that have a manual production component carry this flag; other
                // entities just get the tag.
                if (world.HasManualProductionComponent(activeConvertBuildingEntity))
                    world.GetManualProductionComponent(activeConvertBuildingEntity).currentElementInitialized = false;
            }
        }
    }
}
