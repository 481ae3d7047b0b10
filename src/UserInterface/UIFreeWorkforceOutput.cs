/*
 * Button that shows the number of free workers in one zone, lights a warning when none are free
 * and opens the Professions view on click. Setup either binds to a fixed zone ID or, with -1,
 * follows the HUD's current zone through a subscription. Each zone change replaces the
 * subscription to that zone's available professionals. Every professional update re-reads the
 * count for _ProfessionID.none rather than using the dictionary payload. ResetUI releases the
 * subscriptions.
 */
using Service.Data;
using UnityEngine.Events;

namespace UserInterface {
    public class UIFreeWorkforceOutput : UIButton {
        [Framework.Services.InjectService]
        private Service.UI.IUIService                     uiService;
        [Framework.Services.InjectService]
        private Service.IngameUI.IIngameUIService         ingameUIService;
        [Framework.Services.InjectService]
        private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;
        [Framework.Services.InjectService]
        private Service.Data.IDataService                 dataService;

        [UnityEngine.SerializeField]
        private GentlyUI.UIElements.GMVisualElement freeWorkforceWarning;
        
        private int currentZoneID;
        private IUnsubscribable professionSubscription;
        private IUnsubscribable zoneSubscription;

        /// <summary>
        /// Services are injected here as well, but only when a core instance exists; otherwise the
        /// injected fields stay null.
        /// </summary>
        public UIFreeWorkforceOutput() {
            var coreService = Framework.Core.GetInstance();
            coreService?.InjectServicesFor(this);
        }

        public override void Initialize() {
            base.Initialize();
            var icon = UIData.UIIcons.GetIconSprite("freeWorkforce");
            SetIcon(icon);
            SetLabel("0");

            SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData() {
                                                                                            icon        = icon,
                                                                                            title       = 1903562423,
                                                                                            description = -1584166104
                                                                                        }
            ));

            SetClickCallback(
                () => { uiService.OpenView(CanvasType.Ingame, "Professions"); });
        }

        /// <summary>
        /// The default -1 means follow the HUD zone. Any other value is used directly, and no zone
        /// subscription is made.
        /// </summary>
        public void Setup(int zoneID = -1) {
            if(zoneID == -1) {
                zoneSubscription = ingameUIService.GetCurrentZoneForHUD().SubscribeTo(this, OnZoneChanged);
                return;
            }

            currentZoneID = zoneID;
            OnZoneChanged(currentZoneID);
        }

        private void OnZoneChanged(int zoneID) {
            // Only the professionals subscription is dropped here. The zone subscription is kept
            // because this method runs as that subscription's callback.
            ResetUI(keepZoneSubscription: true);
            
            currentZoneID = zoneID;
            
            professionSubscription = zoneProfessionService
                                    .GetAllAvailableProfessionals(currentZoneID)
                                    .SubscribeTo(this, OnProfessionalsChanged);
        }

        private void OnProfessionalsChanged(System.Collections.Generic.Dictionary<int, int> professionals) {
            // The dictionary argument is ignored. The displayed number comes from the service
            // query for the none profession in the current zone.
            int freeWorkforce = zoneProfessionService.GetAvailableProfessionals(currentZoneID, Data._ProfessionID.none);
            SetFreeWorkforce(freeWorkforce);
        }

        public void ResetUI(bool keepZoneSubscription = false) {
            dataService.UnsubscribeAndSetNull(ref professionSubscription);

            if(!keepZoneSubscription) {
                dataService.UnsubscribeAndSetNull(ref zoneSubscription);
            }
        }

        private void SetFreeWorkforce(int freeWorkforce) {
            SetLabel(ingameUIService.FormatNumberToString(freeWorkforce));
            // At zero free workers the warning toggles on and the warning element goes to the None
            // state; any other count sets Selected.
            ToggleWarning(freeWorkforce == 0);
            freeWorkforceWarning.SetState(freeWorkforce == 0
                                              ? GentlyUI.UIElements.GMVisualElement.VisualState.None
                                              : GentlyUI.UIElements.GMVisualElement.VisualState.Selected);
        }
    }
}
