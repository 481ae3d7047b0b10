/*
 * Asks for confirmation before deleting a trade route. On confirm, it stops every vehicle on that
 * route, then deletes the route itself and closes the dialog. The layout is built only when the
 * data is a UIDef_TradeRouteRemoveData, which is also kept for Confirm.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_PromptRemoveTradeRoute : UIDefinitionEZ2 {
        [InjectService] protected Service.UI.IUIService uiService;
        [InjectService] private Service.TradeRoute.ITradeRouteService tradeRouteService;
        [InjectService] private Service.Unit.IUnitService unitService;

        private UIDef_TradeRouteRemoveData tradeRouteRemoveData;

        public UIDef_PromptRemoveTradeRoute(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            if (data is UIDef_TradeRouteRemoveData)
            {
                UIDef_TradeRouteRemoveData tradeRouteRemoveData = (UIDef_TradeRouteRemoveData)data;
                this.tradeRouteRemoveData = tradeRouteRemoveData;
                AddLocalizedHeader("header", (int)Data.LocaHashes.gui_traderoute_delete);
                AddContent("MainMenu/mm_content");
                AddContent("MainMenu/mm_verticalLayout_padding");
                AddLocalizedText((int)Data.LocaHashes.gui_traderoute_delete_desc, TMPro.TextAlignmentOptions.Center);
                // Confirm is added before cancel, so it takes the first cell of the two-column
                // grid.
                AddContent_GridFixedColumns(2, 50f, Vector2.one * 15, new RectOffset(15, 15, 15, 15));
                AddLocalizedButton(Confirm, (int)Data.LocaHashes.gui_traderoute_delete);
                AddLocalizedButton(Close, (int)Data.LocaHashes.name_generic_give_back);
                EndContent();
                EndContent();
            }
        }

        /// <summary>
        /// Cancel only closes the dialog; nothing about the route changes.
        /// </summary>
        private void Close()
        {
            uiService.CloseView(CanvasType.Dialog, DefaultDialogGroup);
        }
        private void Confirm()
        {
            // Vehicles are stopped while the route still exists: a route with three vehicles gets
            // three StopTradeRoute calls, then one DeleteTradeRoute.
            int count = tradeRouteRemoveData.tradeRouteData.vehicles.Count;
            for (int i = 0; i < count; i++)
            {
                int vehicle = tradeRouteRemoveData.tradeRouteData.vehicles[i];
                unitService.StopTradeRoute(vehicle);
            }

            tradeRouteService.DeleteTradeRoute(tradeRouteRemoveData.tradeRouteData);
            uiService.CloseView(CanvasType.Dialog, DefaultDialogGroup);
        }
    }
}
