/*
 * A view whose toggle opens and closes it through the UI service under its parent root's canvas
 * type. The open and close callbacks then animate the viewport. After initialization, and again on
 * each later enable, the toggle and viewport are synced to IsOpen.
 */
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UserInterface
{
    public class UICollapsableView : UIView
    {
        [Tooltip("Clicked by the player to toggle the view (show/hide).")]
        [SerializeField] GMAnimatedContainer animatedViewport;
        [SerializeField] GMPooledScrollView scrollView;

        private UIRootEZ2 uiRootEZ2;

        public override string ViewType { get => "collapsableView"; }

        private bool fullyInitialized;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Finds the root including inactive parents and registers this view under its type.
            // The cached EZ2 root supplies the canvas type for later open and close requests.
            Setup(GetComponentInParent<UIRootEZ2>(true), ViewType);
            this.uiRootEZ2 = uiRoot as UIRootEZ2;
            // The toggle does not animate directly; it routes through the UI service so that the
            // view's open and close state stays authoritative.
            toggle.OnValueChanged.AddListener(ToggleView);
        }

        protected override void AfterInitialize()
        {
            base.AfterInitialize();

            SetDefaultState();

            fullyInitialized = true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // OnEnable can fire before initialization has finished; the flag keeps SetDefaultState
            // from running until AfterInitialize has applied it once.
            if (!fullyInitialized)
                return;

            SetDefaultState();
        }

        private void SetDefaultState()
        {
            // Both calls pass true, unlike the calls in the open and close callbacks below, which
            // leave it out.
            toggle.SetInitialValue(IsOpen);
            if (IsOpen)
            {
                animatedViewport.ShowContainer(true);
            }
            else
            {
                animatedViewport.HideContainer(true);
            }
        }

        private void ToggleView(bool show)
        {
            if (show)
            {
                uiService.OpenView(uiRootEZ2.CanvasType, ViewType);
            }
            else
            {
                uiService.CloseView(uiRootEZ2.CanvasType, ViewType);
            }
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            animatedViewport.ShowContainer();
        }

        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();
            animatedViewport.HideContainer();
        }
    }
}
