/*
 * Shows a unit's trade route status panel. The panel has a status text, a pause/resume toggle, a
 * button that opens the route overview, and a warning for an invalid route. Setup takes a state
 * from the caller, lets UpdateTradeRouteInfo override it from the entity's trade route component,
 * and then shows the panel for the active and paused states. Tick shows or hides an icon animation
 * while the pointer is over the open-route button. Pool reset hides that animation instantly.
 */
using Components;
using Framework;
using Framework.Services;
using GentlyUI;
using GentlyUI.UIElements;
using Service.EntityManager;
using Service.Input;
using Service.TradeRoute;
using Service.UI;
using Service.Unit;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface {
    public partial class UITradeRouteUnitInfo : UIBaseEZ2, IUITickable, IPooledUIResetter {
        /// <summary>
        /// Values are distinct bits, but Setup switches on exact values. Any combination, or
        /// NoTradeRoute, reaches the default branch and hides the panel.
        /// </summary>
        public enum UnitTradeRouteState {
            NoTradeRoute = 0,
            TradeRouteActive = 1 << 0,
            TradeRoutePaused = 1 << 1,
        }

        [InjectService]
        IUnitService unitService;
        [InjectService]
        IUIService uiService;
        [InjectService]
        ITradeRouteService tradeRouteService;
        [InjectService]
        IEntityManagerService entityManagerService;
        [InjectService]
        IInputService inputService;




        [SerializeField] private UITextComponent textOutput;
        [SerializeField] private UIButton toggleTradeRouteButton;
        [SerializeField] private UIButton openTradeRouteButton;
        [SerializeField] private GMAnimatedContainer iconAnim;
        [SerializeField] private UIValueOutput tradeRouteWarning;


        private int entity;
        private int tradeRouteID;

        public override void Initialize() {
            base.Initialize();
            // The warning is activated instantly here. Whether it is visible is then controlled by
            // ToggleUI in UpdateTradeRouteInfo.
            tradeRouteWarning.ToggleWarning(true, true);
            tradeRouteWarning.SetTooltipData(new TooltipData(tradeRouteWarning.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData { locaHash = 230373273, useMaxSize = true }));
            iconAnim.Initialize();
            iconAnim.HideContainer(true);
        }

        protected override void OnInitialize() {
            base.OnInitialize();
            openTradeRouteButton.SetClickCallback(SelectTradeRoute);
            toggleTradeRouteButton.SetClickCallback(ToggleTradeRoute);
        }

        public void Setup(int entity, UnitTradeRouteState state) {
            this.entity = entity;

            // The world is fetched before UpdateTradeRouteInfo because that method queries the
            // entity's components through it.
            interWorld = entityManagerService.GetInterWorld();

            UpdateTradeRouteInfo(state, out state);

            switch (state) {
                case UnitTradeRouteState.TradeRouteActive:
                    textOutput.SetTextByLocaHash(LocaConstants.UI_VehicleWaitingOnTradeRoute);
                    toggleTradeRouteButton.SetIcon(UIIcons.GetIconSprite(UIIcons.UIIconIdentifier.pauseTradeRoute));
                    toggleTradeRouteButton.SetTooltipData(new TooltipData(toggleTradeRouteButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData { locaHash = LocaConstants.UI_TradeRouteBroadcastShort_Pause }));

                    ToggleUI(true);
                    break;
                case UnitTradeRouteState.TradeRoutePaused:
                    textOutput.SetTextByLocaHash(LocaConstants.UI_VehiclePausedOnTradeRoute);
                    toggleTradeRouteButton.SetIcon(UIIcons.GetIconSprite(UIIcons.UIIconIdentifier.startTradeRoute));
                    toggleTradeRouteButton.SetTooltipData(new TooltipData(toggleTradeRouteButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData { locaHash = LocaConstants.UI_TradeRouteBroadcastShort_Start }));


                    ToggleUI(true);
                    break;
                default:
                    ToggleUI(false);
                    break;
            }
        }

        /// <summary>
        /// Reads the route from the entity's trade route component, labels the open button with the
        /// route's name, and sets the warning and toggle interactability from the route's validity.
        /// An invalid route forces the Paused state. Without a component, the passed state is
        /// returned unchanged and tradeRouteID keeps its earlier value.
        /// </summary>
        private void UpdateTradeRouteInfo(UnitTradeRouteState currentState, out UnitTradeRouteState overrideState) {
            UnitTradeRouteState newState = currentState;

            if (interWorld.HasTradeRouteComponent(entity, out TradeRouteComponent tradeRouteComponent)) {
                tradeRouteID = tradeRouteComponent.tradeRouteID;

                TradeRouteData tradeRouteData = tradeRouteService.GetTradeRouteData(tradeRouteID);
                openTradeRouteButton.SetLabel(tradeRouteData.name);

                // check trade route validity
                bool tradeRouteValid = tradeRouteService.IsTradeRouteValid(tradeRouteData);
                tradeRouteWarning.ToggleUI(!tradeRouteValid);

                toggleTradeRouteButton.SetInteractable(tradeRouteValid);

                if (!tradeRouteValid) {
                    newState = UnitTradeRouteState.TradeRoutePaused;
                }
            }

            overrideState = newState;
        }

        private void SelectTradeRoute() {
            // Opens the overview with the stored route ID, which Setup sets only when the entity
            // has a trade route component.
            uiService.OpenView(CanvasType.Ingame, "TradeRouteOverview", tradeRouteID);
        }

        /// <summary>
        /// Uses the entity's paused tag to choose a direction. A running unit is paused and also
        /// given a stop-pathfinder component. A paused unit is only resumed.
        /// </summary>
        private void ToggleTradeRoute() {

            if (!interWorld.HasTagAll(entity, EntityTags.paused)) {
                unitService.PauseTradeRoute(entity);
                interWorld.AddStopPathfinderComponent(entity);
            }
            else {
                unitService.ResumeTradeRoute(entity);
            }
        }

        /// <summary>
        /// The pointer position is tested against the open button every tick, so the icon animation
        /// follows the hover without pointer events.
        /// </summary>
        public void Tick(float unscaledDeltaTime) {
            // continuously check if the open trade route button is being hovered

            bool isHovered = RectTransformUtility.RectangleContainsScreenPoint(openTradeRouteButton.transform as RectTransform, inputService.GetCurrentInputState().pointerPosition, UIManager.UICamera);

            if (isHovered) {
                iconAnim.ShowContainer();
            }
            else {
                iconAnim.HideContainer();
            }
        }

        public void CreatePooledUICache()
        {
            // nothing to do
        }

        public void ResetPooledUI()
        {
            // Hides instantly so a reused pooled instance does not start with the icon visible or
            // mid-animation.
            iconAnim.HideContainer(true);
        }
    }
}
