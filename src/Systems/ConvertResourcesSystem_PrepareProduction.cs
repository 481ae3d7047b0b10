/*
 * Starts each production cycle for conversion entities that match the tag masks and are not
 * already waiting on resources. It tries to take the current recipe's inputs from the zone
 * inventory. If that fails, it records those inputs as a ResourceRequirementsComponent, resets and
 * pauses the timer, and adds a requirement tag; the component keeps the entity out of this filter
 * until it is removed. In both cases it clears two tags and refreshes the production component
 * from the current recipe.
 */
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.Statistics;

namespace Systems
{
    public partial class ConvertResourcesSystem_PrepareProduction : DefaultSystem<EZEcsWorld>
    {
        private EcsFilter<NoFilterData> filter_prepareConvertResources;

        public ConvertResourcesSystem_PrepareProduction(EZEcsWorld world) : base(world)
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
            filter_prepareConvertResources = world.Filter<ConvertResourcesComponent>()
                .TagsSet(17716740129ul)
                .TagsNotSet(40802189313ul)
                .Exc<ResourceRequirementsComponent>()
                .End();
            filter_prepareConvertResources.DEBUG_SetName("filter_prepareConvertResources");
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var (convertResourcesEntity, _) in filter_prepareConvertResources)
            {
                ref var convertComponent = ref world.GetConvertResourcesComponent(convertResourcesEntity);
                var currentRecipe = convertComponent.currentRecipe;
                if (!zoneInventoryService.TryToRemove(world.ZoneID, currentRecipe.inputResources,
                        IStatisticsService.StatisticsRemoveType.Removed))
                {
                    world.AddResourceRequirementsComponent(convertResourcesEntity).SetResources(currentRecipe
                        .inputResources);
                    world.MarkDirtyResourceRequirementsComponent(convertResourcesEntity);

                    ref var timerComponent = ref world.GetOrAddTimerComponent(convertResourcesEntity);
                    timerComponent.ResetExtraTime();
                    timerComponent.Init(currentRecipe.workTime, currentRecipe.workTime);
                    timerService.PauseTimer(convertResourcesEntity, world);
                    world.AddRequirementTag(convertResourcesEntity, 17592186044417ul);
                    world.MarkDirtyTimerComponent(convertResourcesEntity);
                }

                // This runs whether or not the inputs were taken; 17179869185ul is the same value
                // that the Init and Finish systems add.
                world.RemoveTag(convertResourcesEntity, 17179869185ul, 137438953473ul);

                // GetProductionComponent expects the component added by
                // ConvertResourcesSystem_Init; refreshing it here picks up a current recipe that
                // has changed since then.
                ref var productionComponent = ref world.GetProductionComponent(convertResourcesEntity);
                productionComponent.outputResources = convertComponent.currentRecipe.outputResources;
                productionComponent.productionTime = convertComponent.currentRecipe.workTime;
                var categoryID = assetService.GetResourceByRandomID(convertComponent.currentRecipe.outputResources[0].ResourceID).categoryID;
                productionComponent.outputCategoryID = categoryID;
            }
        }
    }
}
