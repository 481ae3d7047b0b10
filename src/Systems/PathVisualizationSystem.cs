/*
 * Declares a debug system with a magenta line colour and an entity filter. Every lifecycle method,
 * Run included, has an empty body, so adding it to a system list draws nothing and changes no
 * state.
 */
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    // For debugging purposes only, not meant to be active in releseased games.

    public class PathVisualizationSystem : DefaultSystem<EcsWorld>
    {
        static Color _debugLineColor = Color.magenta;

        EcsFilter<NoFilterData> filter;

        public PathVisualizationSystem(EcsWorld world) : base(world)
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
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
        }
    }
}
