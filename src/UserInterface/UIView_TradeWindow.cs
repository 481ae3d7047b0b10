/*
 * Runs a trade screen between a vehicle and a trader while game time is paused. On open it clones
 * the vehicle's inventory onto a temporary misc-world entity. It also creates two more temporary
 * entities, sized to the session's incoming and outgoing slot counts, then spawns slot UIs for all
 * three plus the trader's stock and links their drag targets. Each change to the incoming or
 * outgoing temporary inventory is copied slot by slot into the TradeSession. OnTradeUpdated then
 * recomputes the worth bar, the trust preview, the no-space warning and whether trading is
 * allowed. The trade button hands the session to the trade service and escapes the view, and
 * closing despawns the UIs and deletes the temporary entities.
 */
using UnityEngine;
using Components;
using Service.EntityManager;
using Service.Input;
using Service.InventoryTransfer;
using Service.Asset;
using Service.Trade;
using GentlyUI;
using GentlyUI.UIElements;
using GentlyUI.ModularUI;
using UnityEngine.EventSystems;

namespace UserInterface
{
    public class UIView_TradeWindow : UIView_PauseGameTime
    {
        [Framework.Services.InjectService] private IEntityManagerService entityManagerService;
        [Framework.Services.InjectService] private ITradeService tradeService;
        [Framework.Services.InjectService] private IInventoryTransferService inventoryTransferService;
        [Framework.Services.InjectService] private IAssetService assetService;

        [Header("Main Containers")]
        [SerializeField] private RectTransform vehicleInventoryContainer;
        /// <summary>
        /// Drop zone that hosts the trader's inventory UI; items taken out of the incoming trade
        /// slots are dropped back into it.
        /// </summary>
        [SerializeField] private UIResourceDropZone otherInventoryContainer;

        [Header("Trade Containers")]
        [SerializeField] private RectTransform vehicleTradeContainer;
        [SerializeField] private RectTransform otherTradeContainer;

        [Header("Trade Specifics")]
        [SerializeField] private GMImageComponent traderAvatar;
        [SerializeField] private GMButton tradeButton;
        [SerializeField] private UIProgressBar trustProgress;
        [SerializeField] private GMSlicedFilledImage trustChange;
        /// <summary>
        /// Horizontal anchor range that the deal background's left edge is lerped across by the
        /// deal threshold fraction. For example, a threshold at half of max trust gives 0.18 + 0.5
        /// × (0.705 − 0.18) = 0.4425.
        /// </summary>
        [SerializeField] private Vector2 dealBackgroundRange = new Vector2(0.18f, 0.705f);
        [SerializeField, Space] private GMToggle dealToggle;
        [SerializeField] private RectTransform dealBackground;
        [Space] [SerializeField] private GMImageComponent tradeWorth;
        [Space] [SerializeField] private GameObject[] noSpaceWarningElements;

        /// <summary>
        /// Assigned on a valid open and set to null by DoTrade and by OnCloseViewFinished.
        /// </summary>
        private TradeSession currentTradeSession;
        /// <summary>
        /// Misc-world entity holding the cloned vehicle inventory; OnCloseViewFinished treats a
        /// nonzero value as the sign that all three temporary entities exist.
        /// </summary>
        private int tempTradeVehicle;
        private int tempOutgoingInventoryEntity;
        private int tempIncomingInventoryEntity;

        public override string ViewType => "TradeWindow";

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The trade button listener is added once at initialization, unlike the deal toggle
            // listener, which is added on every open.
            tradeButton.OnClick.AddListener(DoTrade);
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // Any other data only logs an error: nothing is spawned, no entities are created and
            // currentTradeSession keeps its previous value.
            if (data is UIView_TradeWindow_TradeData _data)
            {
                currentTradeSession = _data.session;

                // The vehicle's real inventory is only read here; the window's vehicle panel is
                // bound to a clone on a temporary entity.
                var _tradeVehicleInventory = entityManagerService.GetInterWorld().GetSlotBasedInventoryComponent(_data.vehicleEntity);
                EZMiscWorld _miscWorld = entityManagerService.GetMiscWorld();

                // Nothing is written to tempTradeVehicle before this line, so its nonzero value
                // after this point is what lets the close path delete the temporary entities.
                tempTradeVehicle = _miscWorld.NewEntity(5ul);
                // AddSlotBasedInventoryComponent returns a reference, so the clone is written
                // straight into the new entity's component.
                _miscWorld.AddSlotBasedInventoryComponent(tempTradeVehicle) = _tradeVehicleInventory.CloneInventory();

                var _tradeInventoryDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_SlotBasedInventory>(vehicleInventoryContainer, new UIDef_SlotBasedInventoryData
                {
                    entity = tempTradeVehicle,
                    slotsPerRow = 5,
                    lockSettlers = true
                });

                tempIncomingInventoryEntity = _miscWorld.NewEntity(5ul);
                ref SlotBasedInventoryComponent _incomingInventoryComponent = ref _miscWorld.AddSlotBasedInventoryComponent(tempIncomingInventoryEntity);
                // The slot count is taken from the session's incoming slot array so that slot i
                // here is slot i in ChangeIncomingSlotTo; Init runs only after slotCount is set.
                _incomingInventoryComponent.slotCount = currentTradeSession.internalData._incomingSlots.Length;
                _incomingInventoryComponent.Init();
                var _incomingInventoryDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_SlotBasedInventory>(otherTradeContainer, new UIDef_SlotBasedInventoryData
                {
                    entity = tempIncomingInventoryEntity,
                    slotsPerRow = 3
                });
                // Incoming slots are set up with false and outgoing slots with true, the two sides
                // of the trade.
                _incomingInventoryDefinition.SetupSlotsForTrading(false);

                tempOutgoingInventoryEntity = _miscWorld.NewEntity(5ul);
                ref SlotBasedInventoryComponent _outgoingInventoryComponent = ref _miscWorld.AddSlotBasedInventoryComponent(tempOutgoingInventoryEntity);
                _outgoingInventoryComponent.slotCount = currentTradeSession.internalData._outgoingSlots.Length;
                _outgoingInventoryComponent.Init();
                var _outgoingInventoryDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_SlotBasedInventory>(vehicleTradeContainer, new UIDef_SlotBasedInventoryData
                {
                    entity = tempOutgoingInventoryEntity,
                    slotsPerRow = 3
                });
                _outgoingInventoryDefinition.SetupSlotsForTrading(true);

                // The trader's stock UI moves items into the incoming trade slots.
                UIDefinitionSpawner.SpawnDefinition<UIDef_TraderInventory>(otherInventoryContainer.DropContainer, new UITraderInventoryData
                {
                    traderID = _data.session.trader.TraderId,
                    tradeSession = _data.session,
                    targetInventory = _incomingInventoryDefinition
                });

                // Vehicle and outgoing slots target each other, so items can go back and forth,
                // while incoming slots drop back into the trader zone.
                _tradeInventoryDefinition.SetTargetInventory(_outgoingInventoryDefinition);
                _outgoingInventoryDefinition.SetTargetInventory(_tradeInventoryDefinition);
                _incomingInventoryDefinition.SetTargetDropzone(otherInventoryContainer);
                otherInventoryContainer.SetupForTrader(_data.session.trader.TraderId);

                // Runs before the subscriptions and ends in OnTradeUpdated, so the worth bar,
                // trust preview and button state are correct before the first inventory change.
                InitializeTradeInfo();

                // Both subscriptions go to the temporary entities, not to the vehicle, and are
                // registered under this view.
                dataService.SubscribeToComponent<SlotBasedInventoryComponent>(this, tempIncomingInventoryEntity, OnIncomingResourcesChanged);
                dataService.SubscribeToComponent<SlotBasedInventoryComponent>(this, tempOutgoingInventoryEntity, OnOutgoingResourcesChanged);
            }
            else
                Debug.LogError("No valid data was passed to trade window view.");
        }

        private void InitializeTradeInfo()
        {
            traderAvatar.sprite = assetService.GetUITexture(currentTradeSession.trader.TraderId);

            // Trust is shown as a fraction of max trust; the same fraction is recomputed on every
            // trade update.
            trustProgress.SetProgress(currentTradeSession.trader.Trust / currentTradeSession.trader.MaxTrust);

            float _dealProgress = currentTradeSession.trader.DealTrustThreshold / currentTradeSession.trader.MaxTrust;
            dealBackground.anchorMin = new Vector2(Mathf.Lerp(dealBackgroundRange.x, dealBackgroundRange.y, _dealProgress), dealBackground.anchorMin.y);
            // Zeroing the left offset puts the background's left edge exactly on the new anchor.
            dealBackground.offsetMin = new Vector2(0, dealBackground.offsetMin.y);

            ToggleNoSpaceWarning(false);

            // The button starts out disabled with forced: true; the OnTradeUpdated call at the end
            // of this method then sets its real state.
            tradeButton.SetInteractable(false, forced:true);
            dealToggle.IsOn = false;
            // Added on each open and removed in OnCloseViewStarted, so the listener is registered
            // once per open.
            dealToggle.OnValueChanged.AddListener(OnDealToggleChanged);
            // Whether a deal is possible is checked only here, when the view opens.
            if (currentTradeSession.IsDealPossible)
                dealToggle.SetInteractable(interactable: true);
            else
                dealToggle.SetInteractable(interactable: false);

            OnTradeUpdated();
        }

        private void OnOutgoingResourcesChanged(int entity, SlotBasedInventoryComponent slotBasedInventory)
        {
            // Every slot is copied, not just the changed one, so the session always mirrors the
            // whole outgoing inventory by index.
            for (int i = 0; i < slotBasedInventory.slotCount; i++)
                currentTradeSession.ChangeOutgoingSlotTo(i, slotBasedInventory.GetSlotData(i));

            OnTradeUpdated();
        }

        private void OnIncomingResourcesChanged(int entity, SlotBasedInventoryComponent slotBasedInventory)
        {
            for (int i = 0; i < slotBasedInventory.slotCount; i++)
                currentTradeSession.ChangeIncomingSlotTo(i, slotBasedInventory.GetSlotData(i));

            OnTradeUpdated();
        }

        private void OnDealToggleChanged(bool useDeal)
        {
            // Guards against toggle events after DoTrade has set the session to null.
            if (currentTradeSession != null)
            {
                currentTradeSession.UseDeal = useDeal;
                OnTradeUpdated();
            }
        }

        private void OnTradeUpdated()
        {
            // With the deal on, the trader's goods are priced at the deal worth instead of the
            // normal worth.
            float _incomingResourceWorth = currentTradeSession.UseDeal ? currentTradeSession.IncomingResourceWorthDeal : currentTradeSession.IncomingResourceWorth;

            // The bar shows paid worth over asked worth; for example, outgoing 30 against incoming
            // 40 fills 0.75. An incoming worth of 0 shows an empty bar instead of dividing by
            // zero.
            if (_incomingResourceWorth > 0f)
            {
                tradeWorth.fillAmount = currentTradeSession.OutgoingResourceWorth / _incomingResourceWorth;
            }
            else
            {
                tradeWorth.fillAmount = 0f;
            }

            if (currentTradeSession.UseDeal)
            {
                // With the deal on, the trust bar takes the negative colour and the post-deal
                // trust marker is moved to the last sibling so it is drawn over the bar.
                trustProgress.SetOutputColor(UIManager.UISettings.GetColor("negative"));
                trustProgress.SetProgress(currentTradeSession.trader.Trust / currentTradeSession.trader.MaxTrust);
                trustChange.fillAmount = currentTradeSession.TrustAfterDealTrade / currentTradeSession.trader.MaxTrust;
                trustChange.color = UIManager.UISettings.GetColor("primary-color");
                trustChange.transform.SetAsLastSibling();
            }
            else
            {
                // Without the deal, the bar keeps its default colour and the post-trade trust
                // marker is moved to the first sibling so it is drawn behind the bar.
                trustProgress.ResetOutputColorToDefault();
                trustProgress.SetProgress(currentTradeSession.trader.Trust / currentTradeSession.trader.MaxTrust);
                trustChange.fillAmount = currentTradeSession.TrustAfterNormalTrade / currentTradeSession.trader.MaxTrust;
                trustChange.color = UIManager.UISettings.GetColor("positive");
                trustChange.transform.SetAsFirstSibling();
            }

            // Trading needs both a fair price and room in the vehicle; lack of room also shows the
            // warning.
            bool _resourcesFitInVehicle = CanResourcesBeSwapped();
            bool _paidEnough = AreEnoughResourcesPaid();

            ToggleNoSpaceWarning(!_resourcesFitInVehicle);
            tradeButton.SetInteractable(_paidEnough && _resourcesFitInVehicle);
        }

        private bool CanResourcesBeSwapped()
        {
            // Room is checked against the cloned inventory on the temporary vehicle entity, which
            // is the one the panel edits.
            SlotBasedInventoryComponent _inventory = entityManagerService.GetMiscWorld().GetSlotBasedInventoryComponent(tempTradeVehicle);
            return inventoryTransferService.CanResourcesBeAddedToInventory(
                currentTradeSession._incomingResourceAmount.Value, _inventory);
        }

        private bool AreEnoughResourcesPaid()
        {
            // Offering nothing is never enough, even when the incoming worth is 0.
            if (currentTradeSession._outgoingResourceAmount.Value.Count == 0)
                return false;

            // Meeting the price exactly is enough: for example, outgoing 40 against a deal worth
            // of 40 returns true.
            if (currentTradeSession.UseDeal)
                return currentTradeSession.OutgoingResourceWorth >= currentTradeSession.IncomingResourceWorthDeal;
            else
                return currentTradeSession.OutgoingResourceWorth >= currentTradeSession.IncomingResourceWorth;
        }

        private void ToggleNoSpaceWarning(bool activate)
        {
            for (int i = 0, i_max = noSpaceWarningElements.Length; i < i_max; i++)
                noSpaceWarningElements[i].SetActive(activate);
        }

        /// <summary>
        /// Despawns the UIs in all four containers filled on open.
        /// </summary>
        private void ResetOtherDefinition()
        {
            UIDefinitionSpawner.DespawnDefinition(vehicleInventoryContainer);
            UIDefinitionSpawner.DespawnDefinition(vehicleTradeContainer);
            UIDefinitionSpawner.DespawnDefinition(otherTradeContainer);
            UIDefinitionSpawner.DespawnDefinition(otherInventoryContainer.DropContainer);
        }

        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();

            // Pairs with the AddListener in InitializeTradeInfo so listeners do not pile up across
            // opens.
            dealToggle.OnValueChanged.RemoveListener(OnDealToggleChanged);
        }

        /// <summary>
        /// Temp entities are deleted whenever an open made them, also after a finished trade,
        /// whose session DoTrade has already cleared.
        /// </summary>
        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            // UIs are despawned before their temporary entities are deleted.
            ResetOtherDefinition();

            if (tempTradeVehicle != 0)
            {
                EZMiscWorld _miscWorld = entityManagerService.GetMiscWorld();
                _miscWorld.DelEntity(tempTradeVehicle);
                _miscWorld.DelEntity(tempIncomingInventoryEntity);
                _miscWorld.DelEntity(tempOutgoingInventoryEntity);
                currentTradeSession = null;
                // Resetting to 0 makes a later close without a new open skip the deletion.
                tempTradeVehicle = 0;
            }
        }

        private void DoTrade()
        {
            // The session is cleared before escaping; the close path deletes the temp entities
            // all the same.
            tradeService.FinishTradeSession(currentTradeSession);
            // Cleared right after finishing, so a late toggle event hits the null guard in
            // OnDealToggleChanged.
            currentTradeSession = null;

            uiService.EscapeView(CanvasType.Ingame, ViewType);
        }
    }

    public class UIView_TradeWindow_TradeData : UIView_TransferResources_BaseData
    {
        /// <summary>
        /// Trade state shared with the trade service; the vehicle entity comes from the base data.
        /// </summary>
        public TradeSession session;
    }

}
