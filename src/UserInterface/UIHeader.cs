/*
 * Common view header with a title, an optional icon and an optional close button. After
 * initialization and on each parent change, it finds the enclosing UIView and wires the close
 * button to escape that view through the UI service; outside a view the wiring is removed. A
 * custom close callback replaces this automatic wiring until it is cleared with null.
 */
using UnityEngine;

namespace UserInterface {
    public class UIHeader : UIBaseEZ2 {
        [SerializeField]
        protected UITextComponent                            titleOutput;
        [SerializeField]
        private GentlyUI.UIElements.GMImageComponent        iconOutput;
        [SerializeField]
        private UIButton                             closeButton;

        protected UIView    view;
        protected UIRootEZ2 uiRoot;

        private UnityEngine.Events.UnityAction customCloseCallback;

        protected GentlyUI.UIElements.GMImageComponent IconOutput {get { return iconOutput; }}
        
        protected override void AfterInitialize() {
            base.AfterInitialize();
            
            if(closeButton != null) {
                closeButton.SetLabel(UIData.UIIcons.GetIcon("close"));
                closeButton.SetTooltipData(new TooltipData(closeButton.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData() {
                                                                                                       locaHash = -1498177783
                                                                                                   }
                ));
            }

            // Runs the parent lookup once at start, so a header already placed inside a view gets
            // its close behaviour without waiting for a parent change.
            OnTransformParentChanged();
        }

        public virtual void SetTitle(string title) { titleOutput.SetText(title); }

        public void SetLocalizedTitle(int locaHash) { titleOutput.SetTextByLocaHash(locaHash); }

        /// <summary>
        /// Without a color the tint goes back to white, so a tint from an earlier call does not
        /// stay on a new icon.
        /// </summary>
        public virtual void SetIcon(Sprite icon, UnityEngine.Color? color = null) {
            if(iconOutput == null)
                return;

            if(color.HasValue) {
                iconOutput.color = color.Value;
            }
            else {
                iconOutput.color = UnityEngine.Color.white;
            }

            iconOutput.sprite = icon;
        }

        protected override void OnTransformParentChanged() {
            base.OnTransformParentChanged();
            // While a custom close callback is set, the view lookup is skipped so EscapeView is
            // not added next to it.
            if(customCloseCallback != null)
                return;

            // Inactive parents are included in the search.
            view = GetComponentInParent<UIView>(true);
            if(view != null) {
                uiRoot = (UIRootEZ2) view.UIRoot;

                if(closeButton != null) {
                    closeButton.OnClick.AddListener(EscapeView);
                }
            }
            else {
                ResetHeader();
            }
        }

        protected virtual void EscapeView() {
            if(view == null)
                return;
            Service.UI.IUIService.instance.EscapeView(uiRoot.CanvasType, view.ViewType);
        }

        private void ResetHeader() {
            if(closeButton != null) {
                closeButton.OnClick.RemoveListener(EscapeView);
            }

            view    = null;
            uiRoot  = null;
        }


        public void SetCustomCloseCallback(UnityEngine.Events.UnityAction callback) {
            // Removing EscapeView first keeps the default close from firing alongside the custom
            // callback. Passing null afterwards restores the view lookup and the EscapeView
            // wiring.
            ResetHeader();

            if(customCloseCallback != null && closeButton != null) {
                closeButton.OnClick.RemoveListener(customCloseCallback);
            }

            customCloseCallback = callback;
            
            if(customCloseCallback != null) {
                if(closeButton != null) {
                    closeButton.OnClick.AddListener(customCloseCallback);
                }
            }
            else {
                OnTransformParentChanged();
            }
        }

        protected bool HasIconOutput() { return iconOutput != null; }
    }
}
