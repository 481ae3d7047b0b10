/*
 * Toggle for one vehicle entity. Setup reads the entity's definition and slot inventory from the
 * inter-world, then shows its icon, slot count and an entity tooltip. UpdateState then picks a
 * state icon from the entity's tags and trade route. Initialize must run first, so the state
 * output is ready with its label hidden.
 */
using Components;
using Framework;
using Framework.Services;
using Service.Asset;
using Service.EntityManager;
using UnityEngine;

namespace UserInterface
{
    public partial class UISelectableVehicle : UIToggle
    {
        [InjectService] private IEntityManagerService entityManagerService;
        [InjectService] private IAssetService assetService;

        [SerializeField] private UIValueOutput slotsOutput;
        [SerializeField] private UIValueOutput stateOutput;

        private int entity;

        public override void Initialize()
        {
            base.Initialize();

            stateOutput.Initialize();
            stateOutput.ToggleLabelOutput(false);
        }
        
        public void Setup(int entity)
        {
            this.entity = entity;
            interWorld = entityManagerService.GetInterWorld();
            // Both components are read without checks, so the entity must have a definition and a
            // slot-based inventory.
            EntityDefinitionComponent entityCompo = interWorld.GetEntityDefinitionComponent(entity);
            SlotBasedInventoryComponent sbiCompo = interWorld.GetSlotBasedInventoryComponent(entity);

            var icon = assetService.GetSprite(entityCompo.entityDefinitionID);
            SetIcon(icon);

            // Without a known definition the tooltip is cleared rather than left over from an
            // earlier entity.
            if (assetService.GetEntityDefinition(entityCompo.entityDefinitionID) != null)
            {
                tooltipData = new TooltipData(RectTransform, typeof(UIDef_EntityTooltip),
                    new UIDef_EntityTooltipData
                    {
                        id = entityCompo.entityDefinitionID,
                        entity = entity
                    });
            }
            else
            {
                tooltipData = null;
            }

            var slotsIcon = UIData.UIIcons.GetIconSprite("slots");
            slotsOutput.Setup(slotsIcon, sbiCompo.slotCount.ToString(), null, 0);
            
            UpdateState();
        }

        /// <summary>
        /// Checks run in priority order: an active trade route that is not paused wins; then paused
        /// while not moved by the player, where paused needs both the waiting and trading tags;
        /// then moving; otherwise waiting. Example: a trade-route vehicle with both pause tags that
        /// is not moving shows pausedOnTradeRoute.
        /// </summary>
        private void UpdateState()
        {
            bool isMoving = interWorld.HasTagAll(entity, Tags.TAG_MOVING_BY_PLAYER);
            bool hasTradeRoute = interWorld.HasTradeRouteComponent(entity);
            bool paused = interWorld.HasTagAll(entity, Tags.TAG_WAITING_BY_PLAYER | Tags.TAG_TRADING);
            if (hasTradeRoute && !paused)
            {
                SetState("tradeRoute");
            }else if (paused && !isMoving)
            {
                SetState("pausedOnTradeRoute");
            }else if (isMoving)
            {
                SetState("vehicleStateMoving");
            }
            else
            {
                SetState("vehicleWaiting");
            }
        }

        private void SetState(string iconIdentifier)
        {
            stateOutput.SetIcon(UIData.UIIcons.GetIconSprite(iconIdentifier));
        }
    }
}
