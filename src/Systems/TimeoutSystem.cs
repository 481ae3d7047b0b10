/*
 * Removes each TimeoutComponent once the game clock reaches its lockUntilGameTime. Run reads the
 * total game seconds once, casts them to float, and deletes the component for every entity whose
 * deadline is at or before that time. For example, a deadline of 12.0 with the clock at 12.0
 * deletes it.
 */
using Service;
using Leopotam.EcsLite;
using UnityEngine;
using Service.Unit;
using Service.EntityManager;
using Framework.Services;
using Service.GameTime;

namespace Systems
{
    using Components;

    public class TimeoutSystem : DefaultSystem<EcsWorld>
    {
        [InjectService]
        private IGameTimeService gameTime = null;

        EcsFilter<FilterTimeoutComponent> filter;

        public TimeoutSystem(EcsWorld world) : base(world)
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
            filter = world.Filter<TimeoutComponent>().End<FilterTimeoutComponent>();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            // This local has the same name as the injected field and hides it, so the field is
            // reached only through this.gameTime.
            float gameTime = (float)this.gameTime.GetTotalSeconds();

            foreach (var (index, comp) in filter)
            {
                if (comp.GetTimeoutComponent().lockUntilGameTime <= gameTime)
                {
                    gworld.DelTimeoutComponent(index);
                }
            }
        }
    }
}
