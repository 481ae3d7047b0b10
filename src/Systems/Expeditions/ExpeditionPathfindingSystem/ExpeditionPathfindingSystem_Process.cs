/*
 * Reuses the inherited pathfinding process unchanged except that Init turns terrain snapping off;
 * the move filter tags go straight to the base constructor.
 */
using Leopotam.EcsLite;

namespace Systems.Expeditions.ExpeditionPathfindingSystem
{
    public class ExpeditionPathfindingSystem_Process : PathfindingSystem_Process
    {
        public ExpeditionPathfindingSystem_Process(EcsWorld world, ulong moveFilterTags) : base(world, moveFilterTags)
        {
        }

        public override void Init(EcsSystems systems)
        {
            snapToTerrain = false;
        }
    }
}
