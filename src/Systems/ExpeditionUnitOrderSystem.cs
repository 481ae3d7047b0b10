/*
 * Turns clicks during an expedition into unit orders. Clicking the expedition vehicle opens the
 * end-expedition view. An order on a clickable interactable sends each filtered unit to it, or
 * stops the unit if it can't reach; an order elsewhere moves the units to the clicked ground
 * point. A second order inside the double-click window makes a moving selected unit sprint. Each
 * order ends with a bark chosen from how many units got each outcome.
 */
using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;
using Utils;
using UserInterface;

namespace Systems
{
    public partial class ExpeditionUnitOrderSystem : DefaultSystem<EZInterWorld>
    {
        private EcsFilter<NoFilterData> filter;

        private Service.Expedition.ActiveExpedition activeExpedition;
        private int sprintAnimationID;
        private float clickTimer;

        public ExpeditionUnitOrderSystem(EZInterWorld world) : base(world)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        public override void Init(EcsSystems systems)
        {
            sprintAnimationID = assetService.GetSettings().animations.sprintAnimation;
            // Both values are read once here and reused for every click.
            activeExpedition = expeditionService.GetActiveExpedition();
        }

        public override void PreInit(EcsSystems systems)
        {
            // Units with a SlotBasedInventoryComponent are excluded, so they never receive these
            // orders.
            filter = world.Filter(69ul)
                .Inc<PathfinderComponent>()
                .Inc<PathComponent>()
                .Inc<TransformComponent>()
                .Exc<SlotBasedInventoryComponent>()
                .End();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            var inputState = inputService.GetCurrentInputState();

            if (clickTimer > 0)
                clickTimer -= deltaTime;

            // Parsed as (no order and no select) or pointer over UI, so either input proceeds only
            // when the pointer isn't over UI.
            if (!inputState.unitOrder.performed && !inputState.selectEntity.performed || inputState.isPointerOverUI)
                return;

            var entityBelowPointer = selectEntityService.EntityBelowPointer(out var belowPointerEntity);

            if ((inputState.selectEntity.performed || inputState.unitOrder.performed) && entityBelowPointer &&
                belowPointerEntity == activeExpedition.vehicle)
            {
                uiService.OpenView(CanvasType.Expedition, "ENDEXPEDITION",
                    new UIView_TransferResources_POIData
                    {
                        poiEntity = activeExpedition.expeditionMetaData.entity,
                        vehicleEntity = activeExpedition.vehicle
                    });
                return;
            }

            // Past the vehicle check, a plain select click gives no orders; only unitOrder
            // continues.
            if (inputState.selectEntity.performed)
                return;

            // All three bark types start at zero so PlayBark can compare counts even when no unit
            // was ordered.
            var unitCountPerBarkTypes = new Dictionary<BarkType, int>
            {
                { BarkType.CantReach, 0 },
                { BarkType.MoveToInteraction, 0 },
                { BarkType.Movement, 0 }
            };

            if (entityBelowPointer && world.HasPOIInteractableComponent(belowPointerEntity, out var interactableComponent) &&
                interactableComponent.isClickable)
            {
                foreach (var (unitEntity, _) in filter)
                {
                    if (expeditionService.SendUnitToInteractionGroup(unitEntity, belowPointerEntity,
                            interactableComponent, false))
                        unitCountPerBarkTypes[BarkType.MoveToInteraction] += 1;
                    else
                    {
                        // Units that can't reach the interactable are stopped and lose any pending
                        // move-to-interaction.
                        world.GetOrAddStopPathfinderComponent(unitEntity);
                        world.DelMovingToPOIInteractionComponentIfPresent(unitEntity);
                        unitCountPerBarkTypes[BarkType.CantReach] += 1;
                    }
                }
            }
            else if (Physics.Raycast(gameplayCameraService.CreateRayAtPointer(), out var hit))
            {
                foreach (var (unitEntity, _) in filter)
                {
                    unitService.MoveExpeditionUnit(unitEntity, hit.point);
                    world.DelMovingToPOIInteractionComponentIfPresent(unitEntity);
                    unitCountPerBarkTypes[BarkType.Movement] += 1;
                }
            }

            // A positive timer means this order came within the double-click window of the
            // previous one; otherwise the window is opened for the next order.
            if (clickTimer > 0)
            {
                if (inputState.unitOrder.performed)
                {
                    if (selectEntityService.GetCurrentSelectedEntity(out var selectedEntity) &&
                        world.HasTagAll(selectedEntity, EntityTagBits.MOVING))
                    {
                        var pathfinderComponent = world.GetPathfinderComponent(selectedEntity);
                        if (pathfinderComponent.speed < 8f)
                        {
                            ref var changeAnimationComponent = ref world.AddChangeAnimationComponent(selectedEntity);
                            changeAnimationComponent.animationID = sprintAnimationID;
                            changeAnimationComponent.action = ChangeAnimationComponent.AnimationAction.Change;
                            changeAnimationComponent.loop = true;
                            // Returning here skips the bark for the sprint click.
                            return;
                        }
                    }

                    // Resets the window so a third click starts a new pair instead of counting as
                    // another double click.
                    clickTimer = 0;
                }
            }
            else
                clickTimer = DOUBLE_CLICK_TIME_IN_SECONDS;

            PlayBark(unitCountPerBarkTypes);
        }

        private void PlayBark(Dictionary<BarkType, int> unitCountPerBarkTypes)
        {
            // Picks the type with the most units; the comparison is strict, so on a tie the type
            // enumerated first keeps it. For example, if two units reached the interaction and one
            // couldn't, MoveToInteraction wins with 2.
            var barkType = BarkType.CantReach;
            var barks = 0;
            foreach (var kvp in unitCountPerBarkTypes)
                if (kvp.Value > barks)
                {
                    barkType = kvp.Key;
                    barks = kvp.Value;
                }

            // No unit got any outcome, so no bark plays and only the dialog view is closed.
            if (barks <= 0)
            {
                uiService.CloseView(CanvasType.Expedition, "DIALOG");
                return;
            }

            int barkID;
            // More than one unit selects the group variant of each bark; exactly one selects the
            // single-unit variant.
            if (barks > 1)
            {
                switch (barkType)
                {
                    case BarkType.Movement:
                        barkID = -1277856414;
                        break;
                    case BarkType.CantReach:
                        barkID = -1356164341;
                        break;
                    case BarkType.MoveToInteraction:
                        barkID = 1356168541;
                        break;
                    default:
                        return;
                }
            }
            else
            {
                switch (barkType)
                {
                    case BarkType.Movement:
                        barkID = -1509540094;
                        break;
                    case BarkType.CantReach:
                        barkID = 950570169;
                        break;
                    case BarkType.MoveToInteraction:
                        barkID = -1378740997;
                        break;
                    default:
                        return;
                }
            }

            // The bark is played on the first entry of the filter's raw entity array.
            audioService.PlayBarkByEntity(barkID, filter.GetRawEntities()[0]);
            uiService.CloseView(CanvasType.Expedition, "DIALOG");
        }
    }
}
