/*
 * Deletes ChangedComponent from every entity that has it each time Run is called, so the marker
 * lasts only until this system runs and systems placed after it in the same tick no longer see it.
 */
using Leopotam.EcsLite;
using Service.EntityManager;

namespace Systems
{
    ///@entrystart MonoTickSystems
    public class ChangedComponentSystem_Finish : DefaultSystem<EcsWorld>
    {
        private EcsFilter<NoFilterData> filter;

        public ChangedComponentSystem_Finish(EcsWorld world) : base(world)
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
            filter = world.Filter<Components.ChangedComponent>().End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0f)
        {
            foreach (var entry in filter)
            {
                var entity = entry.entity;
                gworld.DelChangedComponent(entity);
            }
        }
    }
}
