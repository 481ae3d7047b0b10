/*
 * Every frame, copies the output resources and work time of each productive, built consumer that
 * is not being destroyed into its ProductionComponent. It also recomputes the output category from
 * the first output resource, so production follows changes to the consumer component.
 */
using Components;
using Data;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    public partial class ConsumeEntitySystem_Start : DefaultSystem<EZEcsWorld>
    {
        public ConsumeEntitySystem_Start(EZEcsWorld world) : base(world)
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
                    EntityStateTags.productive | EntityStateTags.built)
                .TagsNotSet(EntityStateTags.destroying).End(512);
            
            filterConsumeEntityBuildings.DEBUG_SetName(nameof(filterConsumeEntityBuildings));
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var entity in filterConsumeEntityBuildings)
            {
                var entityID = entity.entity;
                ref var consumerComponent = ref world.GetConsumeEntityComponent(entityID);
                // ConsumeEntitySystem_Init adds this component together with the productive tag,
                // so entities in this filter are expected to have it.
                ref var productionComponent = ref world.GetProductionComponent(entityID);
                productionComponent.outputResources = consumerComponent.outputResources;
                productionComponent.productionTime = consumerComponent.defaultWorkTime;
                // Only element 0 is read, so a consumer needs at least one output resource; with
                // several, the category comes from the first.
                int productionOutputID = assetService.GetResourceByRandomID(consumerComponent.outputResources[0].ResourceID).categoryID;
                productionComponent.outputCategoryID = productionOutputID;
            }
        }
    }
}
