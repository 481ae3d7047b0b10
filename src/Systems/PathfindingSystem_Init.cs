/*
 * Gives each entity that has a pathfinder but no path component an empty path: a new node list and
 * a matching per-node snap flag list. It also turns terrain snapping on for the pathfinder. Adding
 * the path component takes the entity out of the filter, so this runs once per entity.
 */
using System.Collections.Generic;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    using Components;

    public class PathfindingSystem_Init : DefaultSystem<EcsWorld>
    {
        EcsFilter<NoFilterData> filter;

        public PathfindingSystem_Init(EcsWorld world) : base(world)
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
            filter = world.Filter<PathfinderComponent>()
                .Exc<PathComponent>()
                .End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var (index, _) in filter)
            {
                ref PathComponent pathComponent = ref gworld.AddPathComponent(index);
                ref PathfinderComponent pathFindComponent = ref gworld.GetPathfinderComponent(index);

                // Both lists start empty; the process system reads them with the same index, so
                // whoever fills them must keep their lengths equal.
                pathComponent.nodes = new List<Vector3>();
                pathComponent.snapToTerrain = new List<bool>();
                pathFindComponent.snapToTerrain = true;
            }
        }
    }
}
