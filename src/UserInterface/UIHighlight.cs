/*
 * Drives a highlight on a GMVisualElement. StartHighlight and StopHighlight decide whether it is
 * active, and a pause flag in an ObservableData hides it without ending it. UpdateVisuals shows
 * the Highlighted state only while the highlight is active and not paused; otherwise it sets the
 * Default state immediately. Tick advances the visual element's tweens, and subclasses use it to
 * recompute the pause flag every frame. Initialize calls Setup when an image is serialized;
 * otherwise Setup must be called before highlighting.
 */
using Framework.Services;
using GentlyUI;
using GentlyUI.UIElements;
using Service.Data;
using Service.UIHighlighting;
using UnityEngine;

namespace UserInterface
{
    public class UIHighlight : UIBaseEZ2, IUITickable
    {
        [InjectService] protected IUIHighlightingService uiHighlightingService;
        [InjectService] protected IDataService dataService;

        [SerializeField] private GMVisualElement visuals;
        [SerializeField] private GMImageComponent image;

        private bool highlightActive;

        //Highlight variants can be paused on demand (e.g.: active idle text must not appear if this UI Interactable is currently on)
        protected ObservableData<bool> isHighlightPaused = new ObservableData<bool>(false);
        private IUnsubscribable pausedSubscription;

        public GMImageComponent Image => image;

        public override void Initialize()
        {
            base.Initialize();

            if (image != null)
                Setup(image);
        }

        public void Setup(GMImageComponent visualsImage)
        {
            image         = visualsImage;
            visuals       = visualsImage.GetComponent<GMVisualElement>();
            visuals.Initialize();
            // Starts from the Default state, applied immediately.
            visuals.SetState(GMVisualElement.VisualState.Default, true);
        }

        public virtual void Tick(float unscaledDeltaTime)
        {
            if (visuals != null && visuals.UpdateTweens) 
                visuals.DoTweenUpdate();
        }

        public virtual void StartHighlight()
        {
            highlightActive        = true;
            isHighlightPaused.Value = false;

            // The first start subscribes to the pause flag; a later start with the subscription
            // still alive only refreshes the visuals, so no duplicate subscription is made.
            if (pausedSubscription == null)
                pausedSubscription = isHighlightPaused.SubscribeTo(this, OnPauseChanged, true);
            else
                OnPauseChanged(isHighlightPaused.Value);
        }

        private void OnPauseChanged(bool isPaused)
        {
            UpdateVisuals();
        }

        public void StopHighlight()
        {
            // Unsubscribing first means pause changes no longer call UpdateVisuals once the
            // highlight has stopped, and the next StartHighlight subscribes again.
            dataService.UnsubscribeAndSetNull(ref pausedSubscription);
            highlightActive = false;
            UpdateVisuals();
        }

        private void UpdateVisuals()
        {
            if (highlightActive && !isHighlightPaused.Value)
                visuals.SetState(GMVisualElement.VisualState.Highlighted, false);
            else
                visuals.SetState(GMVisualElement.VisualState.Default, true);
        }
    }
}
