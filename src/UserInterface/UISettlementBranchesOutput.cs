/*
 * Button that shows a zone's specialization progress bars and opens the Research view on click.
 * OnInitialize colors each configured element, and Setup subscribes to the zone's specialization
 * amounts. Each update then animates every bar, and ResetPooledUI drops the subscription and the
 * click callback.
 */
using System.Collections.Generic;
using Framework;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Data;
using Service.UI;
using Service.UIData;
using Service.ZoneSpecialization;
using Uween;
using UnityEngine;

namespace UserInterface
{
    public class UISettlementBranchesOutput : UIButton
    {
        [InjectService] private IZoneSpecializationService zoneSpecializationService;
        [InjectService] private IDataService dataService;
        [InjectService] private IUIDataService uiDataService;
        [InjectService] private Service.UI.IUIService uiService;
        
        [SerializeField] private List<UIZoneSpecializationElement> elements;

        private int zoneID;

        private IUnsubscribable zoneSpecializationSubscription;

        public UISettlementBranchesOutput()
        {
            Core core = Core.GetInstance();
            if (core != null)
            {
                core.InjectServicesFor(this, true);
            }
        }

        protected override void OnInitialize()
        {
            // Each element caches its specialization ID here, and later updates use it to index
            // the amounts array.
            for (int i = 0, num = elements.Count; i < num; i++)
            {
                UIZoneSpecializationElement element = elements[i];
                var specializationData = uiDataService.UnpackSpecializationData((int)element.specialization);
                
                element.Initialize(specializationData.color);
                element.SetProgress(0.0f);
            }
            
            base.OnInitialize();
        }

        public void Setup(int zoneID)
        {
            this.zoneID = zoneID;
            // The old subscription is released first, so a reused button stops receiving updates
            // for the previous zone.
            dataService.UnsubscribeAndSetNull(ref zoneSpecializationSubscription);
            zoneSpecializationSubscription = zoneSpecializationService.GetObservableSpecializationAmountForZoneID(zoneID)
                .SubscribeTo(this, OnSpecializationAmountsChanged);
            
            SetTooltipData(new TooltipData(RectTransform, typeof(UIDef_SettlementBranchesTooltip), new UIDef_SettlementBranchesTooltipData() { zoneID = zoneID }));
            SetClickCallback(() =>
            {
                uiService.OpenView(CanvasType.Ingame, "Research", null);
            });
        }

        private void OnSpecializationAmountsChanged(int[] specializationAmounts)
        {
            for (int i = 0, num = elements.Count; i < num; i++)
            {
                UIZoneSpecializationElement element = elements[i];
                var thresholds = zoneSpecializationService.GetThresholdsForSpecialization(element.SpecializationID);
                
                // Progress is the amount divided by the last threshold, capped at 1. With
                // thresholds 50, 100 and 200, an amount of 150 gives 0.75 and 300 gives 1. The
                // amounts array needs an entry for every element's ID.
                float progress = Mathf.Min(1.0f, (float)specializationAmounts[element.SpecializationID] / thresholds[^1]);
                // The fill is tweened toward the new progress rather than set directly.
                TweenFillAmount.Add(element.progressBar.gameObject, 1.0f, progress);
            }
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            dataService.UnsubscribeAndSetNull(ref zoneSpecializationSubscription);
            RemoveCurrentClickCallback();
        }
    }
}
