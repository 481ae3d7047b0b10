/*
 * Shows a path preview for each selected unit on the expedition pathfinding graph. Over a
 * clickable interactable in this world, the preview ends at that interactable's destination for
 * the unit's current position; otherwise it ends where a physics ray from the pointer hits.
 */
using Components;
using Data;
using Leopotam.EcsLite;
using UnityEngine;
using Utils;
using static Service.Pathfinding.GraphsToConsider;

namespace Systems
{
    public partial class ExpeditionPathPreviewSystem : PathPreviewSystem
    {
        public ExpeditionPathPreviewSystem(EZInterWorld world) : base(world)
        {
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            // Component setup and removal run every frame, before the early return for a pointer
            // over UI.
            InitPathPreviewComponents();
            RemovePathPreviewComponents();

            if (inputService.GetCurrentInputState().isPointerOverUI)
                return;

            // The packed world check confirms the entity belongs to an EZInterWorld before its
            // components are read from this world.
            if (selectEntityService.EntityBelowPointer(out var entityBelowPointer) &&
                Leopotam.EcsLite.EcsWorld.GetPackedWorld(entityBelowPointer) is EZInterWorld &&
                world.HasPOIInteractableComponent(entityBelowPointer, out var interactableComponent) &&
                interactableComponent.isClickable)
            {
                foreach (var (unitEntity, _) in selectedUnitFilter)
                {
                    ref var unitTransform = ref world.GetTransformComponent(unitEntity);
                    var previewPosition = expeditionPathfindingService.GetInteractableDestination(
                        entityBelowPointer, interactableComponent,
                        unitTransform._position, out _);
                    SetPreviewPosition(unitEntity, previewPosition, Service.Pathfinding.GraphsToConsider.Expeditions);
                }
            }
            else
            {
                // If the ray hits nothing, no preview position is set this frame.
                if (Physics.Raycast(gameplayCameraService.CreateRayAtPointer(), out var hit))
                {
                    var raycastPosition = hit.point;
                    foreach (var (unitEntity, _) in selectedUnitFilter)
                    {
                        SetPreviewPosition(unitEntity, raycastPosition, Service.Pathfinding.GraphsToConsider.Expeditions);
                    }
                }
            }
        }
    }
}
