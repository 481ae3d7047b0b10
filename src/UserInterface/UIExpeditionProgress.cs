/*
 * Shows an expedition's title, icon and solved share as a percentage label and a progress bar.
 * Setup drops any earlier subscription, fills the header, resets to zero and then subscribes to
 * the expedition's current progress. Each change is divided by the event container's total to give
 * a 0–1 value. With animateProgress on, the label updates at once while Tick eases the bar toward
 * the target; otherwise SetProgress sets the bar directly. Disabling removes the subscription, so
 * Setup must run again after re-enabling.
 */
using Framework.Services;
using Service;
using Service.Data;
using UnityEngine;

namespace UserInterface
{
    public class UIExpeditionProgress : UIBaseEZ2, GentlyUI.IUITickable
    {
        [InjectService]
        private Service.Data.IDataService             dataService;
        [InjectService]
        private Service.IngameUI.IIngameUIService     ingameUIservice;
        [InjectService]
        private Service.UIData.IUIDataService         uiDataService;
        [SerializeField]
        private bool animateProgress = true;
        [SerializeField]
        private UIProgressBar                   progressOutput;
        [SerializeField]
        private GentlyUI.UIElements.GMImageComponent   iconOutput;
        [SerializeField]
        private UITextComponent                 titleOutput;
        [SerializeField]
        private UITextComponent                 progressLabelOutput;

        /// <summary>
        /// Bar change per second of unscaled time, in normalized units. Easing from 0 to a target
        /// of 0.25 therefore takes about 0.42 seconds.
        /// </summary>
        private float PROGRESS_ADJUST_SPEED = .6f;

        private float normalizedProgress;

        private Service.POI.ExpeditionMetaData expeditionMetaData;
        private IUnsubscribable                progressSubscription;
        
        public void Setup(Service.POI.ExpeditionMetaData expeditionMetaData) {
            // Clears the previous subscription first, so reusing this element for another
            // expedition does not keep updating from the old one.
            RemoveListener();
            this.expeditionMetaData = expeditionMetaData;
            
            OutputPOIHeader();
            
            SetProgress(0,1);
            // Snaps the bar to zero even when animated, so Tick starts easing from the bottom
            // rather than from the last expedition's value.
            progressOutput.SetProgress(0);
            progressSubscription = expeditionMetaData.currentProgress.SubscribeTo(this, OnProgressChanged, true);
        }

        private void OnProgressChanged(int solved) { SetProgress(solved, expeditionMetaData.eventContainer.totalProgressInteractions); }

        private void SetProgress(int solved, int total) {
            // A total of zero would divide by zero, so it gives 0. For example, 3 of 12 solved
            // gives 0.25.
            if(total == 0)
                normalizedProgress = 0;
            else
                normalizedProgress = (float)solved / total;
            progressLabelOutput.SetText(ingameUIservice.FormatNormalizedValueToPercentage(normalizedProgress));
            if(!animateProgress) {
                progressOutput.SetProgress(normalizedProgress);
            }
        }

        private void OutputPOIHeader() {
            titleOutput.SetTextByLocaHash(expeditionMetaData.eventContainer.title);
            iconOutput.sprite = uiDataService.GetPOIIcon(expeditionMetaData.entity);
        }
        
        public void Tick(float unscaledDeltaTime) {
            if(!animateProgress) {
                return;
            }

            float towardsTarget = Mathf.MoveTowards(progressOutput.CurrentValue, normalizedProgress, unscaledDeltaTime * PROGRESS_ADJUST_SPEED);
            progressOutput.SetProgress(towardsTarget);
        }

        protected override void OnDisable() {
            base.OnDisable();
            RemoveListener();
        }

        private void RemoveListener() {
            dataService.UnsubscribeAndSetNull(ref progressSubscription);
        }
    }
}
