/*
 * A toggle in an action menu that stands for one vehicle. Its on state follows the vehicle's
 * on-trade-route tag, and a small icon shows the vehicle's movement and trade route state. Setup
 * resolves the vehicle's definition for the name and sprite, then subscribes to tag changes so the
 * on state and icon refresh when any of the four listed tags change. Toggling changes the entity
 * selection, and a double click focuses the camera on the vehicle.
 */
using Components;
using Framework.Services;
using Service.Data;
using Service.EntityManager;
using Service.GameplayCamera;
using Service.Input;
using Service.Localization;
using Service.SelectEntity;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UserInterface
{
    public partial class UIVehicleToggle : UIActionMenuToggle
    {
        [InjectService]  IEntityManagerService entityManagerService;
        [InjectService]  ILocalizationService localizationService;
        [InjectService]  IGameplayCameraService gameplayCameraService;
        [InjectService]  ISelectEntityService selectEntityService;
        [InjectService]  IDataService dataService;
        [InjectService] IInputService inputService;




        [SerializeField] private UIValueOutput stateOutput;

        private int entity;

        /// <summary>
        /// A new tooltip is built on every read, so it always uses the current entity.
        /// </summary>
        protected override TooltipData tooltipData => new TooltipData(RectTransform, typeof(UIDef_EntityTooltip), new UIDef_EntityTooltipData
        {
            id = entityDefinition.ID,
            entity = entity
        });

        public override void Initialize()
        {
            base.Initialize();

            stateOutput.Initialize();
            // Only the icon of the state output is used. UpdateState swaps the sprite.
            stateOutput.ToggleLabelOutput(false);
        }

        public virtual void Setup(int entity, bool allowHighlighting = false)
        {
            this.entity = entity;

            interWorld = entityManagerService.GetInterWorld();

            
            // Resolves entity, then definition ID, then definition, then the info component that
            // supplies the localized name passed to the base Setup.
            int entityID = interWorld.GetEntityDefinitionComponent(entity).entityDefinitionID;
            var vehicleDefinition = assetService.GetEntityDefinition(entityID);
            vehicleDefinition.GetComponent(out EntityInfoComponent entityInfoComponent);

            bool inTradeRoute = interWorld.HasTagAll(entity, EntityTags.onTradeRoute);


            base.Setup(vehicleDefinition, inTradeRoute, localizationService.GetLocalization(entityInfoComponent.nameLocaHash), assetService.GetSprite(entityID), allowHighlighting);
            SetToggleCallback(OnSelectionChanged);

            UpdateState();


            // GUI tweaking, show trade route icon when entity is on trade route
            dataService.SubscribeToTags(this, entity, EntityTags.paused|EntityTags.moveToDestination|EntityTags.tradeRouteEntity|EntityTags.onTradeRoute, 
                                        (_entity, _setTags, _unsetTags) => OnTagsChanged());
        }

        private void OnTagsChanged()
        {
            // The toggle's value is reset from the onTradeRoute tag on every subscribed tag
            // change, not only when that tag changes.
            SetInitialValue(interWorld.HasTagAll(entity, EntityTags.onTradeRoute));
            UpdateState();
        }

        /// <summary>
        /// Turning the toggle on selects the vehicle and passes whether control is held. Turning it
        /// off with control held deselects only this vehicle. Turning it off without control
        /// selects this vehicle on its own again and turns the toggle back on without raising the
        /// callback.
        /// </summary>
        private void OnSelectionChanged(bool selected)
        {
            if (selected)
            {
                selectEntityService.SelectEntity(entity, false, inputService.GetCurrentInputState().control.held);
            }
            else
            {
                if (inputService.GetCurrentInputState().control.held)
                {
                    selectEntityService.DeselectEntity(entity);
                }
                else
                {
                    selectEntityService.SelectEntity(entity, false, false);
                    SetIsOnWithoutNotify(true);
                }
            }
        }

        /// <summary>
        /// The checks are ordered. A trade route component without the onTradeRoute tag shows the
        /// trade route icon. The tag without movement shows the paused-on-route icon. Otherwise
        /// movement alone decides. For example, a tagged vehicle that is moving falls through to
        /// the moving icon.
        /// </summary>
        private void UpdateState()
        {
            // get some info about vehicle state
            bool vehicleMoving = interWorld.HasTagAll(entity, EntityTags.moveToDestination);
            bool onlyTradeRouteAssigned = interWorld.HasTradeRouteComponent(entity);
            bool tradeRouteTagAssigned = interWorld.HasTagAll(entity, EntityTags.onTradeRoute);

            if (onlyTradeRouteAssigned && !tradeRouteTagAssigned)
            {
                SetState("tradeRoute");
                return;
            }
            if (tradeRouteTagAssigned && !vehicleMoving)
            {
                SetState("pausedOnTradeRoute");
                return;
            }

            if (vehicleMoving)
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
            stateOutput.SetIcon(UIIcons.GetIconSprite(iconIdentifier));
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);

            // Only clicks with a click count above one focus the camera. The base click handling
            // still runs first for every click.
            if (eventData.clickCount > 1) // focus entity
            {
                gameplayCameraService.FocusEntityWithCamera(entity);
            }
        }

        public override void OutputSubInfo()
        {
            return; // don't show any additional tooltip info - its basically useless here
        }
    }
}
