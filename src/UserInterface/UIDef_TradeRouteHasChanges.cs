/*
 * Warns that a trade route has changes and offers to continue or go back; it is built only when
 * the data is a UIDef_TradeRouteHasChangesData. Continuing closes the dialog and then runs the
 * continueCallback from that data, while the other button only closes.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using UnityEngine;

namespace UserInterface {
    public class UIDef_TradeRouteHasChanges : UIDefinitionEZ2 {
        [InjectService] protected Service.UI.IUIService uiService;

        public UIDef_TradeRouteHasChanges(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null) {
            base.CreateUI(data);
            if (data is UIDef_TradeRouteHasChangesData) {
                UIDef_TradeRouteHasChangesData changesData = (UIDef_TradeRouteHasChangesData) data;
                AddLocalizedHeader("header", (int) Data.LocaHashes.gui_traderoute_has_changes_header);
                AddContent("MainMenu/mm_content");
                AddContent("MainMenu/mm_verticalLayout_padding");
                AddLocalizedText((int) Data.LocaHashes.gui_traderoute_has_changes_desc,
                    TMPro.TextAlignmentOptions.Center);
                // Both buttons share a two-column grid, with continue added first.
                AddContent_GridFixedColumns(2, 50f, Vector2.one * 15, new RectOffset(15, 15, 15, 15));
                // The close request is made before the callback runs. continueCallback is invoked
                // without a null check, so the data must carry one.
                AddLocalizedButton(() => {
                    Close();
                    changesData.continueCallback.Invoke();
                }, (int) Data.LocaHashes.gui_traderoute_continue);
                AddLocalizedButton(Close, (int) Data.LocaHashes.gui_traderoute_has_changes_header);
                EndContent();
                EndContent();
            }
        }

        private void Close() {
            uiService.CloseView(CanvasType.Dialog, DefaultDialogGroup);
        }
    }
}
