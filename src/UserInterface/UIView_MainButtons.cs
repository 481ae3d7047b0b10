/*
 * A bar of main toggles for the buildings, vehicles and roads action menus and the professions
 * view, plus keyboard shortcuts for the three menus. Each toggle is assigned to its view once
 * during initialization. The toggle callbacks are bound on open and removed on close, so they act
 * only while this view is open. Zone changes make the building, road and professions toggles
 * usable only in zones the player occupies, and Tick handles at most one shortcut per tick.
 */
using Framework.Services;
using Service.Input;
using UnityEngine;
using GentlyUI;

namespace UserInterface
{
    public class UIView_MainButtons : UIViewZone, IUITickable
    {
        [InjectService] private IInputService inputService;
        
        [SerializeField] private UIToggle roadMenuToggle;
        [SerializeField] private UIToggle buildMenuToggle;
        [SerializeField] private UIToggle vehicleMenuToggle;
        [SerializeField] private UIToggle professionsToggle;
        
        public override string ViewType => "MainButtons";

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            uiService.GetView(CanvasType.Ingame, "ActionMenu_Buildings").AssignToggle(buildMenuToggle);
            uiService.GetView(CanvasType.Ingame, "ActionMenu_Vehicles").AssignToggle(vehicleMenuToggle);
            uiService.GetView(CanvasType.Ingame, "ActionMenu_Roads").AssignToggle(roadMenuToggle);
            uiService.GetView(CanvasType.Ingame, "Professions").AssignToggle(professionsToggle, true);
            
            SetTooltip(buildMenuToggle, LocaHash.GetLocaHash("buildings"));
            SetTooltip(roadMenuToggle, LocaHash.GetLocaHash("roads"));
            SetTooltip(vehicleMenuToggle, LocaHash.GetLocaHash("vehicles"));
            SetTooltip(professionsToggle, LocaHash.GetLocaHash("professions_title"));
        }

        /// <summary>
        /// Builds a short tooltip anchored on the toggle's own RectTransform, using the given
        /// localization hash.
        /// </summary>
        private void SetTooltip(UIToggle uiElement, int locaHash)
        {
            uiElement.SetTooltipData(new TooltipData(uiElement.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData
            {
                locaHash = locaHash,
            }));
        }
        
        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            
            // These callbacks are removed again in OnCloseViewStarted, so the menus are not
            // toggled through them while this view is closed.
            roadMenuToggle.SetToggleCallback(_isOn => TryToggleView("ActionMenu_Roads", _isOn));
            buildMenuToggle.SetToggleCallback(_isOn => TryToggleView("ActionMenu_Buildings", _isOn));
            vehicleMenuToggle.SetToggleCallback(_isOn => TryToggleView("ActionMenu_Vehicles", _isOn));
        }

        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();
            
            roadMenuToggle.RemoveCurrentToggleCallback();
            buildMenuToggle.RemoveCurrentToggleCallback();
            vehicleMenuToggle.RemoveCurrentToggleCallback();
        }

        protected override void OnZoneChanged(int newZoneID)
        {
            UpdateButtons(newZoneID);
        }

        protected override void OnZoneMetaChanged(int zoneID)
        {
            UpdateButtons(zoneID);
        }

        /// <summary>
        /// In a player-occupied zone, the building, road and professions toggles become
        /// interactable. Otherwise each of them is switched off and then made non-interactable. The
        /// vehicles toggle is not changed here.
        /// </summary>
        private void UpdateButtons(int zoneID)
        {
            if (zoneService.GetZoneMetaData(zoneID).IsZoneOccupiedByPlayer())
            {
                buildMenuToggle.Interactable = true;
                roadMenuToggle.Interactable = true;
                professionsToggle.Interactable = true;
                return;
            }
            
            buildMenuToggle.IsOn = false;
            buildMenuToggle.Interactable = false;
            roadMenuToggle.IsOn = false;
            roadMenuToggle.Interactable = false;
            professionsToggle.IsOn = false;
            professionsToggle.Interactable = false;
        }

        /// <summary>
        /// Opens the named view when showView is true; otherwise it does something only if that
        /// named view is currently open.
        /// </summary>
        private void TryToggleView(string viewType, bool showView)
        {
            if (showView)
            {
                uiService.OpenView(CanvasType.Ingame, viewType);
                return;
            }

            if (uiService.IsViewOpen(CanvasType.Ingame, viewType))
            {
                uiService.CloseView(CanvasType.Ingame, "ActionMenu");
            }
        }

        public void Tick(float unscaledDeltaTime)
        {
            // The shortcuts are checked in the order buildings, vehicles, roads. Because of the
            // early returns, only the first performed shortcut whose toggle is interactable is
            // handled in a tick. Example: pressing the build and road shortcuts in the same frame
            // toggles only the buildings menu.
            var currentInputState = inputService.GetCurrentInputState();
            if (currentInputState.openBuildMenu.performed && buildMenuToggle.Interactable)
            {
                // The requested state is the opposite of the view's current open state, so the
                // shortcut acts as a toggle.
                TryToggleView("ActionMenu_Buildings",
                    !uiService.IsViewOpen(CanvasType.Ingame, "ActionMenu_Buildings"));
                return;
            }
            
            if (currentInputState.openVehicleMenu.performed && vehicleMenuToggle.Interactable)
            {
                TryToggleView("ActionMenu_Vehicles",
                    !uiService.IsViewOpen(CanvasType.Ingame, "ActionMenu_Vehicles"));
                return;
            }
            
            if (currentInputState.openRoadsMenu.performed && roadMenuToggle.Interactable)
            {
                TryToggleView("ActionMenu_Roads",
                    !uiService.IsViewOpen(CanvasType.Ingame, "ActionMenu_Roads"));
            }
        }
    }
}
