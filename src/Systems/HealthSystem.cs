/*
 * Two systems over HealthComponent, split by the INITIAL_HEALTH_VALUES tag. The init system fills
 * a zero current health with the maximum for tagged entities. The process system marks untagged
 * entities with zero health for destruction, so a tagged entity starting at zero is never
 * destroyed here.
 */
using Components;
using Service.EntityManager;

namespace Systems
{
    public partial class HealthSystem_Init : DefaultSystem<EZInterWorld>
    {
        public HealthSystem_Init(EZInterWorld world) : base(world)
        {
        }

        public override void Destroy(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void Init(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void PreInit(Leopotam.EcsLite.EcsSystems systems)
        {
            filter = world.Filter<HealthComponent>()
                          .TagsSet(TagManager.INITIAL_HEALTH_VALUES)
                          .End(512);
        }

        public override void Run(Leopotam.EcsLite.EcsSystems systems, float deltaTime = 0f)
        {
            foreach ((int entity, _) in filter)
            {
                ref HealthComponent healthComp = ref world.GetHealthComponent(entity);
                // Only exactly zero is replaced. Any other value is left as it is.
                if (healthComp.currentHealth == 0)
                    healthComp.currentHealth = healthComp.maxHealth;
            }
        }
    }
    public partial class HealthSystem_Process : DefaultSystem<EZInterWorld>
    {
        public HealthSystem_Process(EZInterWorld world) : base(world)
        {
        }

        public override void Destroy(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void Init(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void PreInit(Leopotam.EcsLite.EcsSystems systems)
        {
            filter = world.Filter<HealthComponent>()
                          .TagsNotSet(TagManager.INITIAL_HEALTH_VALUES)
                          .End<FilterHealthSystemComponents>(512);
        }

        public override void Run(Leopotam.EcsLite.EcsSystems systems, float deltaTime = 0f)
        {
            foreach ((int entity, var comp) in filter)
            {
                // Destruction is triggered only by a current health of exactly zero.
                if (comp.GetHealthComponent().currentHealth == 0)
                {
                    entityManagerService.MarkEntityForDestruction(world, entity);
                }
            }
        }
    }
}
