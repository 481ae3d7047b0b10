/*
 * Lists trade routes in a pooled scroll view and tracks a single selection. The selection is kept
 * both as an index into the service's observable ID list and as the route ID, and after every
 * selection change the visible rows are redrawn so their toggles match. When the route list
 * changes, the scroll view is resized and the selection is remapped by ID, or cleared if the route
 * is gone. Other code reads the selection through currentSelectedTradeRouteIndex or
 * GetSelectedTradeRouteData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using GentlyUI.ModularUI;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Data;
using Service.TradeRoute;

namespace UserInterface
{
    public class UIDef_TradeRouteOverviewData
    {
        /// <summary>
        /// Route ID, not list index, to select when the view opens; null leaves nothing selected.
        /// </summary>
        public int? initiallySelectedTradeRoute;
    }

    public class UIDef_TradeRouteOverview : UIDefinitionEZ2
    {
        [InjectService] private ITradeRouteService tradeRouteService;
        
        private UITradeRouteOutput tradeRoutePrefab;
        private ObservableData<List<int>> tradeRoutes;
        private GMPooledScrollView scrollView;

        /// <summary>
        /// Index into tradeRoutes.Value; -1 means nothing is selected.
        /// </summary>
        public ObservableData<int> currentSelectedTradeRouteIndex = new ObservableData<int>(-1);
        /// <summary>
        /// Mirrors the selected index as a route ID (-1 when none), so the selection can be found
        /// again after the list changes.
        /// </summary>
        public int currentSelectedTradeRouteID;

        public UIDef_TradeRouteOverview(UIDefinitionContainer container, object data = null) : base(container, data) { }
        
        
        private UITradeRouteOutput TradeRoutePrefab
        {
            get
            {
                // The prefab is loaded on first use and reused afterwards.
                if (tradeRoutePrefab == null)
                {
                    tradeRoutePrefab = UIPrefabLoader.LoadUIElement("tradeRouteOutput").GetComponent<UITradeRouteOutput>();
                }
                return tradeRoutePrefab;
            }
        }
        
        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_TradeRouteOverviewData tradeRouteData)
            {
                tradeRoutes = tradeRouteService.GetTradeRoutes();
                scrollView = AddPooledScrollView(TradeRoutePrefab, tradeRoutes.Value.Count,
                    OnUpdateItem, 1, 50);
                // The subscription is made after the scroll view exists, because
                // OnTradeRoutesChanged resizes it.
                tradeRoutes.SubscribeTo(this, OnTradeRoutesChanged);

                if (tradeRouteData.initiallySelectedTradeRoute.HasValue)
                {
                    // An ID that is not in the list gives an index of -1, which
                    // OnTradeRouteSelected stores as no selection.
                    int tradeRouteToSelect = tradeRoutes.Value.IndexOf(tradeRouteData.initiallySelectedTradeRoute.Value);
                    OnTradeRouteSelected(tradeRouteToSelect);
                    scrollView.SnapToElement(tradeRouteToSelect);
                }
            }
        }

        private void OnTradeRoutesChanged(List<int> _tradeRoutes)
        {
            scrollView.UpdateItemCount(_tradeRoutes.Count);

            // For example, if route 7 was selected at index 2 and the route before it is removed,
            // 7 is now at index 1 and gets reselected there; if route 7 itself is removed, the
            // selection is cleared.
            if (currentSelectedTradeRouteIndex.Value >= 0 && !_tradeRoutes.Contains(currentSelectedTradeRouteID))
            {
                OnTradeRouteDeselected(currentSelectedTradeRouteIndex.Value);
            }
            else if (currentSelectedTradeRouteIndex.Value >= 0)
            {
                OnTradeRouteSelected(_tradeRoutes.IndexOf(currentSelectedTradeRouteID));
            }
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
            
            // Brings the ID in line with the index once creation has finished. With no initial
            // selection this sets the ID to -1; before that it still has its default value of 0.
            OnSelectedTradeRouteChanged();
        }

        private void OnUpdateItem(UnityEngine.Behaviour item, int dataIndex)
        {
            // Pooled rows are reused for different indices, so each call resets the toggle state,
            // the route data and the callback. The callback captures this dataIndex.
            UITradeRouteOutput uiTradeRouteOutput = (UITradeRouteOutput)item;
            TradeRouteData tradeRoute = tradeRouteService.GetTradeRouteData(tradeRoutes.Value[dataIndex]);
            uiTradeRouteOutput.SetInitialValue(currentSelectedTradeRouteIndex.Value == dataIndex);
            uiTradeRouteOutput.Setup(tradeRoute, true);
            uiTradeRouteOutput.SetToggleCallback((active) => 
            {
                if (active)
                {
                    OnTradeRouteSelected(dataIndex);
                }
                else
                {
                    OnTradeRouteDeselected(dataIndex);
                }
            });
        }

        private void OnTradeRouteSelected(int tradeRouteIndex)
        {
            currentSelectedTradeRouteIndex.Value = tradeRouteIndex;
            OnSelectedTradeRouteChanged();
        }

        private void OnTradeRouteDeselected(int tradeRouteIndex)
        {
            // The selection is cleared only when the row being switched off is the selected one,
            // so an off event from an older row does not undo a newer selection.
            if (currentSelectedTradeRouteIndex.Value == tradeRouteIndex)
            {
                currentSelectedTradeRouteIndex.Value = -1;
            }
            OnSelectedTradeRouteChanged();
        }

        private void OnSelectedTradeRouteChanged()
        {
            // Rows are redrawn first, so each one takes its toggle state from the new index
            // through OnUpdateItem.
            scrollView.UpdateAllDisplayedItems();

            if (currentSelectedTradeRouteIndex.Value >= 0)
            {
                int tradeRouteID = tradeRoutes.Value[currentSelectedTradeRouteIndex.Value];
                currentSelectedTradeRouteID = tradeRouteID;
            }
            else
            {
                currentSelectedTradeRouteID = -1;
            }
        }

        public TradeRouteData GetSelectedTradeRouteData()
        {
            return tradeRouteService.GetTradeRouteData(currentSelectedTradeRouteID);
        }
    }
}
