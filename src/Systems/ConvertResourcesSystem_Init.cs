/*
 * Sets up conversion entities on the first frame they are tagged DIRTY. Each one gets three tags,
 * including TIMER_PAUSED, and a timer sized to the current recipe's work time that pauses itself
 * when it finishes. It also gets a production component that describes the current recipe's
 * output. Entities with workers start with zero workers assigned for their allowed profession;
 * entities without workers get a speed debuff component at base value 1. Every recipe's input and
 * output lists are then sorted by resource ID.
 */
using System.Linq;
using Components;
using Data;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    public partial class ConvertResourcesSystem_Init : DefaultSystem<EZEcsWorld>
    {
        private EcsFilter<NoFilterData>
            filter_nonInitializedConvertResourceBuildings;

        public ConvertResourcesSystem_Init(EZEcsWorld world) : base(world)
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
            filter_nonInitializedConvertResourceBuildings =
                world.Filter<ConvertResourcesComponent>().TagsSet(EntityTagBits.DIRTY).End();
        }

        public override void Run(EcsSystems systems, float dt = 0)
        {
            foreach (var (convertActorEntity, _) in filter_nonInitializedConvertResourceBuildings)
            {
                ref var convertActorComponent = ref world.GetConvertResourcesComponent(convertActorEntity);
                world.AddTag(convertActorEntity, 17179869185ul);
                world.AddTag(convertActorEntity, 274877906945ul);
                world.AddTag(convertActorEntity, EntityTagBits.TIMER_PAUSED);

                ref var timerComponent = ref world.GetOrAddTimerComponent(convertActorEntity);
                // The duration comes from the current recipe's workTime;
                // ConvertResourcesSystem_PrepareProduction reinitializes the timer from the same
                // field when inputs are missing.
                timerComponent.Init(convertActorComponent.currentRecipe.workTime);
                timerComponent.SetPauseOnFinish(true);

                if (world.HasWorkersComponent(convertActorEntity))
                {
                    var workers = world.GetWorkersComponent(convertActorEntity);
                    workerService.SetWorkerAmount(convertActorEntity, workers.allowedProfession, 0, world);
                }
                else
                {
                    ref var speedDebuffComponent = ref world.GetOrAddDeBuffComponent(convertActorEntity);
                    speedDebuffComponent._Init(convertActorEntity, debugDisplay: false);
                    speedDebuffComponent._SetBaseValue(1f);
                }

                ref var productionComponent = ref world.AddProductionComponent(convertActorEntity);
                productionComponent.outputResources = convertActorComponent.currentRecipe.outputResources;
                productionComponent.productionTime = convertActorComponent.currentRecipe.workTime;
                // The category is taken from the first output resource only, so the current recipe
                // needs at least one output; an empty array throws here.
                var categoryID = assetService.GetResourceByRandomID(convertActorComponent.currentRecipe.outputResources[0].ResourceID).categoryID;
                productionComponent.outputCategoryID = categoryID;

                var recipesLength = convertActorComponent.recipes.Length;
                for (var i = 0; i < recipesLength; i++)
                    OrderRecipe(ref convertActorComponent.recipes[i]);
            }
        }

        /// <summary>
        /// OrderBy is stable, so entries with equal ResourceID keep their relative order. For
        /// example, inputs with IDs 7, 3, 5 become 3, 5, 7. Both arrays are replaced with new
        /// arrays.
        /// </summary>
        private static void OrderRecipe(ref ConvertResourceRecipe recipe)
        {
            recipe.inputResources = recipe.inputResources.OrderBy(resAmount => resAmount.ResourceID).ToArray();
            recipe.outputResources = recipe.outputResources.OrderBy(resAmount => resAmount.ResourceID).ToArray();
        }
    }
}
