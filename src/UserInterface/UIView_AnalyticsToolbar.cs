/*
 * This toolbar of map-overlay toggles has one toggle that drives the ground-type view in the
 * in-game UI service. The other four pick a single analytics view (health and happiness, buffs,
 * production or none) in the analytics view service. Initialization gives every toggle a tooltip
 * and a value-changed listener. Opening subscribes to both services' observables, so the toggles
 * mirror state that is changed elsewhere. Those updates use SetIsOnWithoutNotify, so mirroring
 * state does not fire the listeners and send the change back into the services.
 */
namespace UserInterface
{
    using Service.AnalyticsView;
    using Service.IngameUI;

    using UnityEngine;

    using UnityEngine.UI;

    using GentlyUI.UIElements;
    using GentlyUI.ModularUI;

    public class UIView_AnalyticsToolbar : UIView
    {
        [SerializeField] private UIToggle groundTypesViewToggle;
        [SerializeField] private UIToggle happinessHealthToggle;
        [SerializeField] private UIToggle buffsToggle;
        [SerializeField] private UIToggle productionToggle;
        [SerializeField] private UIToggle noneToggle;

        [Framework.Services.InjectService] private IAnalyticsViewService analyticsViewService;
        [Framework.Services.InjectService] private IIngameUIService ingameUIService;

        public override string ViewType => "AnalyticsToolbar";

        protected override void OnInitialize()
        {
            base.OnInitialize();

            groundTypesViewToggle.SetTooltipData(new TooltipData(groundTypesViewToggle.transform as RectTransform,
                typeof(UIDef_SimpleTooltip),
                new UIDef_SimpleTooltipData()
                {
                    icon = UIData.UIIcons.GetIconSprite("groundType"),
                    title = -1186316340,
                    description = 584505212
                }));

            // The ground-type toggle is independent of the analytics views and forwards both on
            // and off values straight to the service.
            groundTypesViewToggle.OnValueChanged.AddListener((_isOn) => ingameUIService.ToggleGroundTypeView(_isOn));


            happinessHealthToggle.SetTooltipData(new TooltipData(happinessHealthToggle.transform as RectTransform,
                typeof(UIDef_SimpleTooltip),
                new UIDef_SimpleTooltipData()
                {
                    icon = UIData.UIIcons.GetIconSprite("healthHappiness"),
                    title = -1113269449,
                    description = -1587752891
                }));

            // This and the next three toggles go through ToggleAnalyticsView, which ignores off
            // values. Turning one of them off therefore changes nothing in the service by itself.
            happinessHealthToggle.OnValueChanged.AddListener((_isOn) => ToggleAnalyticsView(AnalyticsView.HealthAndHappiness, _isOn));


            buffsToggle.SetTooltipData(new TooltipData(buffsToggle.transform as RectTransform,
                typeof(UIDef_SimpleTooltip),
                new UIDef_SimpleTooltipData()
                {
                    icon = UIData.UIIcons.GetIconSprite("buffs"),
                    title = 1605339630,
                    description = 1549929394
                }));

            buffsToggle.OnValueChanged.AddListener((_isOn) => ToggleAnalyticsView(AnalyticsView.Buffs, _isOn));


            productionToggle.SetTooltipData(new TooltipData(productionToggle.transform as RectTransform,
                typeof(UIDef_SimpleTooltip),
                new UIDef_SimpleTooltipData()
                {
                    icon = UIData.UIIcons.GetIconSprite("activeProduction"),
                    title = -1607518653,
                    description = -1304641555
                }));

            productionToggle.OnValueChanged.AddListener((_isOn) => ToggleAnalyticsView(AnalyticsView.Production, _isOn));


            noneToggle.SetTooltipData(new TooltipData(noneToggle.transform as RectTransform,
                typeof(UIDef_SimpleTooltip),
                new UIDef_SimpleTooltipData()
                {
                    icon = UIData.UIIcons.GetIconSprite("eye"),
                    title = 2085043664,
                    description = 1590303504
                }));

            noneToggle.OnValueChanged.AddListener((_isOn) => ToggleAnalyticsView(AnalyticsView.None, _isOn));
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // Toggle visualization
            analyticsViewService.GetCurrentViewObservable().SubscribeTo(this, OnViewChanged, true);

            // The ground-type observable only drives groundTypesViewToggle, separately from the
            // analytics view handler above.
            ingameUIService.GetGroundTypeActiveObservable().SubscribeTo(this, OnGroundTypeViewActiveChanged, true);
        }

        private void OnGroundTypeViewActiveChanged(bool isActive)
        {
            groundTypesViewToggle.SetIsOnWithoutNotify(isActive);
        }

        private void OnViewChanged(AnalyticsView currentView)
        {
            // Only the toggle matching the new view is set on. None and any value not listed here
            // fall to the default case and light the none toggle.
            switch (currentView)
            {
                case AnalyticsView.HealthAndHappiness:
                    happinessHealthToggle.SetIsOnWithoutNotify(true);
                    break;
                case AnalyticsView.Production:
                    productionToggle.SetIsOnWithoutNotify(true);
                    break;
                case AnalyticsView.Buffs:
                    buffsToggle.SetIsOnWithoutNotify(true);
                    break;
                default:
                    noneToggle.SetIsOnWithoutNotify(true);
                    break;
            }
        }

        /// <summary>
        /// Only an on value acts: None closes all analytic views, and any other value opens that
        /// view by type. An off value does nothing, so from this toolbar a view is left only by
        /// switching on another toggle, including the none toggle.
        /// </summary>
        private void ToggleAnalyticsView(AnalyticsView viewType, bool isOn)
        {
            if (isOn)
            {
                if (viewType == AnalyticsView.None)
                {
                    analyticsViewService.CloseAllAnalyticViews();
                }
                else
                {
                    analyticsViewService.OpenAnalyticsView(viewType);
                }
            }
        }
    }
}
