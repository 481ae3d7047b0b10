/*
 * Lists trade routes through a spawned overview definition and opens the editor for a new route or
 * the selected one. On open an int in data preselects a route, as the editor passes after saving.
 * The view then subscribes to the definition's selected index. Selection changes enable the edit
 * button and switch the minimap between a preview of the chosen route and a non-interactive
 * waypoint map. Closing despawns the definition from content.
 */
using Framework.Services;
using Service.TradeRoute;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
    public class UIView_TradeRouteOverview : UIView
    {
        public override string ViewType => "TradeRouteOverview";
        [InjectService] private ITradeRouteService tradeRouteService;

        [SerializeField] private RectTransform content;
        [SerializeField] private UIButton editButton;
        [SerializeField] private UIButton newButton;
        [Space]
        [SerializeField] private UIMinimap map;

        private UIDef_TradeRouteOverview tradeRouteOverviewDefinition;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            newButton.SetClickCallback(this.NewTradeRoute);
            editButton.SetClickCallback(this.EditTradeRoute); 
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            
            int? initiallySelectedTradeRoute = null;
            // Any data that is not an int leaves nothing preselected.
            if (data is int initialTradeRoute) {
                initiallySelectedTradeRoute = initialTradeRoute;
            }

            this.tradeRouteOverviewDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_TradeRouteOverview>(this.content, new UIDef_TradeRouteOverviewData()
            {
                initiallySelectedTradeRoute = initiallySelectedTradeRoute
            });
            this.tradeRouteOverviewDefinition.currentSelectedTradeRouteIndex.SubscribeTo(this, this.OnSelectedTradeRouteChanged);
        }

        /// <summary>
        /// A negative index means nothing is selected. The route data is fetched by the
        /// definition's selected ID, not by the index.
        /// </summary>
        private void OnSelectedTradeRouteChanged(int selectedTradeRouteIndex)
        {
            this.editButton.Interactable = selectedTradeRouteIndex >= 0;
            if (selectedTradeRouteIndex >= 0) {
                var tradeRouteData = this.tradeRouteService.GetTradeRouteData(this.tradeRouteOverviewDefinition.currentSelectedTradeRouteID);
                this.map.SpawnDefinition<UIDef_Minimap_TradeRoutePreview>(new UIDef_Minimap_TradeRoutePreviewData()
                {
                    tradeRoute = tradeRouteData
                });
            } else {
                this.map.SpawnDefinition<UIDef_Minimap_TradeRouteWaypoints>(new UIDef_Minimap_TradeRouteWaypointsData()
                {
                    addCallback = false,
                    interactable = false
                });
            }
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            // Despawns the definition once closing finishes, so each open spawns a new one.
            UIDefinitionSpawner.DespawnDefinition(this.content);
            this.tradeRouteOverviewDefinition = null;
        }

        private void NewTradeRoute()
        {
            this.uiService.OpenView(CanvasType.Ingame, "TradeRouteEditor");
        }

        private void EditTradeRoute()
        {
            // Passes the selected route's data, which the editor deep-copies before any edit.
            this.uiService.OpenView(CanvasType.Ingame, "TradeRouteEditor", this.tradeRouteOverviewDefinition.GetSelectedTradeRouteData());
        }
    }
}
