/*
 * The Hub screen pauses game time through its base class. When it opens, it closes the analytics
 * views and the world-canvas views and turns off ingame input. The close button returns to the
 * ingame UI, except when the trade route editor is open with unsaved changes; in that case a
 * confirmation dialog is shown, and it calls Close only if the player continues.
 */
using Framework.Services;
using Service.AnalyticsView;
using Service.IngameUI;
using Service.Input;
using UnityEngine;
using UnityEngine.Events;

namespace UserInterface
{
    public class UIView_Hub : UIView_PauseGameTime
    {
        [InjectService] private IAnalyticsViewService analyticsViewService;
        [InjectService] private IIngameUIService ingameUIService;
        [InjectService] private IInputService inputService;
        
        [SerializeField] private UIButton closeButton;
        
        public override string ViewType => "Hub";
        

        protected override void OnInitialize()
        {
            base.OnInitialize();
            closeButton.OnClick.AddListener(TryToClose);
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            analyticsViewService.CloseAllAnalyticViews(false);
            uiService.CloseAllViews(CanvasType.IngameWorld);
            inputService.DeactivateIngameInputMap();
        }

        private void TryToClose()
        {
            // hasChanges is a static flag, so the open check keeps it from blocking the close when
            // the editor is not shown.
            if (uiService.IsViewOpen(CanvasType.Ingame, "TradeRouteEditor") &&
                UIView_TradeRouteEditor.hasChanges)
            {
                uiService.OpenView(CanvasType.Dialog, "DefaultDialog", new UIView_DialogData
                {
                    uiDefinition = typeof(UIDef_TradeRouteHasChanges),
                    data = new UIDef_TradeRouteHasChangesData
                    {
                        continueCallback = Close
                    }
                });
                return;
            }
            
            Close();
        }
        
        private void Close()
        {
            ingameUIService.OpenIngameUI();
        }
    }
}
