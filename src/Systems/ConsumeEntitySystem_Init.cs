using Components;
using Data;
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    /// <summary>
    /// Sets up finished consumer buildings (created finished or once their construction ends)
    /// that have no timer yet: it starts a repeating work timer that
    /// pauses on finish, marks them productive, and creates their production component.
    /// </summary>
    public partial class ConsumeEntitySystem_Init : DefaultSystem<EZEcsWorld>
    {
        public ConsumeEntitySystem_Init(EZEcsWorld world) : base(world)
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
            // Excluding TimerComponent makes this a one-time setup, because CreateTimer gives the
            // entity a timer.
            filterConsumeEntityBuildings = world.Filter<ConsumeEntityComponent>().Exc<TimerComponent>().TagsSet(
                EntityStateTags.built).End(capacity: 512);

        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var entity in filterConsumeEntityBuildings)
            {
                var entityID = entity.entity;
                ref var consumerComponent = ref world.GetConsumeEntityComponent(entityID);
                timerService.CreateTimer(0, entityID, consumerComponent.defaultWorkTime, true).SetPauseOnFinish(true);
                world.AddTag(entityID, EntityStateTags.productive);

                //add production component since it will use resource conversion to feed the resource assigned in the "start" system
                ref var productionComponent = ref world.AddProductionComponent(entityID);
                productionComponent.outputResources = consumerComponent.outputResources;
                productionComponent.productionTime = consumerComponent.defaultWorkTime;
                // Only the first output resource decides the category, so outputResources must not
                // be empty.
                int productionOutputID = assetService.GetResourceByRandomID(consumerComponent.outputResources[0].ResourceID).categoryID;
                productionComponent.outputCategoryID = productionOutputID;

                TransformComponent transformComponent = world.GetTransformComponent(entityID);
                // A new consumer can change proximity buffs, so buildings within the largest
                // proximity radius are recalculated.
                buildingService.RecalculateProximityBuffsForBuildingsInMaxProximityRadius(transformComponent._position, world);
            }
        }
    }
}
