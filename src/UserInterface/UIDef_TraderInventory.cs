/*
 * Shows the resources a trader offers, each with the same row setup from OnUpdateItem. More than
 * 15 resources go into a pooled scroll view; 15 or fewer are all created at once in a centred
 * fixed grid. Rows can only be dragged when the data carries a trade session, and then they drag
 * toward the given target inventory and the drop zone found among the root container's parents.
 */
using Data;
using GentlyUI;
using GentlyUI.ModularUI;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Trade;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UserInterface
{
    public class UIDef_TraderInventory : UIDefinitionEZ2
    {
        [InjectService] private IAssetService assetService;
        [InjectService] private ITradeService tradeService;

        private UIResourceOutput prefab;
        private GMPooledScrollView scrollView;
        private UITraderInventoryData traderInvData;
        private TraderRuntimeData trader;
        private UIResourceDropZone dropzone;

        public UIDef_TraderInventory(UIDefinitionContainer container, object data = null) : base(container, data) { }

        private UIResourceOutput Prefab
        {
            get
            {
                if (prefab == null)
                {
                    prefab = UIPrefabLoader.LoadUIElement("resourceOutput_drag").GetComponent<UIResourceOutput>();
                }
                return prefab;
            }
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // GetComponentInParent yields null when no parent has a UIResourceDropZone, and that
            // null is passed on to each drag setup.
            dropzone = rootContainer.GetComponentInParent<UIResourceDropZone>();
            
            if (data is UITraderInventoryData traderInventoryData)
            {
                traderInvData = traderInventoryData;

                trader = tradeService.GetTraderById(traderInventoryData.traderID);

                // For example, 16 resources use the pooled scroll view, while 12 get 12 rows built
                // right away.
                if (trader.tradeResources.Length > 15)
                {
                    scrollView = AddPooledScrollView(Prefab, trader.tradeResources.Length, OnUpdateItem, 5, 75);
                }
                else
                {
                    int padding = UIManager.UISettings.GetPadding("layout_defaultSpacing");
                    FlexibleGridLayout content = AddContent_GridFixedColumns(5, 75, Vector2.one * padding, new RectOffset(5, 5, 5, 5));

                    for (int i = 0, length = trader.tradeResources.Length; i < length; i++)
                    {
                        // The placeholder amount of 0 is replaced at once by OnUpdateItem for
                        // index i.
                        UIResourceOutput output = AddResourceOutput("resourceOutput_drag", new ResourceAmount(0, 0), true);
                        OnUpdateItem(output, i);
                    }
                    EndContent();
                    // The alignment is set after EndContent, on the grid that was just closed.
                    content.childAlignment = TextAnchor.MiddleCenter;
                }
            }
        }

        private void OnUpdateItem(UnityEngine.Behaviour item, int dataIndex)
        {
            TraderResource resource = trader.tradeResources[dataIndex];
            IngameResource ingameResource = assetService.GetResourceByRandomID(resource.resourceId);
            var uiResOutput = (UIResourceOutput)item;
            // The row is set up with int.MaxValue as its amount instead of an actual stock count.
            uiResOutput.Setup(new ResourceAmount(resource.resourceId, int.MaxValue), true);

            if (traderInvData.tradeSession != null)
            {
                var resDrag = uiResOutput.AllowDrag();
                resDrag.SetTargetInventory(traderInvData.targetInventory);
                // One drag carries the resource's maxAmountPerInventorySlot.
                resDrag.SetupDragFromTrader(new ResourceAmount(resource.resourceId, ingameResource.maxAmountPerInventorySlot), trader.TraderId, dropzone);
            }
            else
            {
                uiResOutput.DenyDrag();
            }
        }

        public override void OnDispose()
        {
            base.OnDispose();
            
            scrollView = null;
        }
    }

    /// <summary>
    /// A null tradeSession shows the trader's goods with dragging denied; targetInventory is used
    /// only when a session is set.
    /// </summary>
    public class UITraderInventoryData
    {
        public int traderID;
        public TradeSession tradeSession;
        public UIDef_SlotBasedInventory targetInventory;
    }
}
