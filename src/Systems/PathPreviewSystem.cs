/*
 * Keeps a path preview point for pathfinding units. Each run it gives PathPreviewComponent to
 * units lacking one and strips it from units that are not selected. Unless the pointer is over UI,
 * it then snaps the pointer's world position to the nearest point in the inter-area graphs for
 * every unit still holding a preview. The pointer position normally comes from the terrain, but
 * over a ruin visual whose parent POI keeps the main nav graph in session, a physics raycast
 * supplies it.
 */
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;

using Components;
using Service.Pathfinding;

namespace Systems
{
    public partial class PathPreviewSystem : DefaultSystem<EZInterWorld>
    {
        public PathPreviewSystem(EZInterWorld world) : base(world)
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
            initPathPreviewFilter = world.Filter()
                                    .Inc<PathfinderComponent>()
                                    .Inc<TransformComponent>()
                                    .Exc<PathPreviewComponent>()
                                    .End();

            selectedUnitFilter = world.Filter()
                                    .Inc<PathPreviewComponent>()
                                    .Inc<PathfinderComponent>()
                                    .Inc<TransformComponent>()
                                    .End();

            removePathPreviewFilter = world.Filter()
                                      .TagsNotSet(UnitTags.Selected)
                                      .Inc<PathfinderComponent>()
                                      .Inc<PathPreviewComponent>()
                                      .Inc<TransformComponent>()
                                      .End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            InitPathPreviewComponents();
            // Runs after the add pass, so an unselected unit can receive a component and lose it
            // in the same run; the loop over selectedUnitFilter below does not check selection
            // itself and relies on this pass.
            RemovePathPreviewComponents();
            // Over UI the previews keep their last position instead of following the pointer.
            if (inputService.GetCurrentInputState().isPointerOverUI)
            {
                return;
            }
            Vector3 previewPosition = terrainService.GetPositionAtPointer();
            if (selectEntityService.EntityBelowPointer(out var entityBelow))
            {
                // The entity must belong to this world before its ruin and POI components are read
                // here.
                if (EcsUtils.GetGlobalEcsWorld(entityBelow) == world &&
                    world.HasRuinVisualComponent(entityBelow, out var ruinVisualComponent) &&
                    world.HasPOIComponent(ruinVisualComponent.parent, out var poiComponent) &&
                    poiComponent.hasMetadata &&
                    poiService.GetPOI(ruinVisualComponent.parent).keepMainNavGraphInSession)
                {
                    // Uses the geometry actually under the pointer; if the ray hits nothing the
                    // terrain position stays.
                    if (Physics.Raycast(gameplayCameraService.CreateRayAtPointer(), out RaycastHit raycastHit))
                    {
                        previewPosition = raycastHit.point;
                    }
                }
            }

            foreach (var ent in selectedUnitFilter)
            {
                int entity = ent.Item1;

                SetPreviewPosition(entity, previewPosition, GraphsToConsider.InterArea);
            }
        }

        protected void SetPreviewPosition(int entity, Vector3 previewPosition, GraphsToConsider graphsToConsider)
        {
            // The nearest point is computed from each unit's own position, so units can get
            // different previews for the same pointer; marking the component dirty flags the
            // change.
            world.GetPathPreviewComponent(entity).previewPosition = pathfindingService.GetNearestPointInArea(previewPosition, world.GetTransformComponent(entity)._position, graphsToConsider);
            world.MarkDirtyPathPreviewComponent(entity);
        }

        protected void InitPathPreviewComponents()
        {
            foreach (var ent in initPathPreviewFilter)
            {
                int entity = ent.Item1;
                world.AddPathPreviewComponent(entity);
            }
        }

        protected void RemovePathPreviewComponents()
        {
            foreach (var ent in removePathPreviewFilter)
            {
                int entity = ent.Item1;
                world.DelPathPreviewComponent(entity);
            }
        }
    }
}
