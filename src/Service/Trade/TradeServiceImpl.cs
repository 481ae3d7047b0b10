/*
 * Runs trading between vehicles and traders on top of saved TradeServiceData. A new session loads
 * or creates the data, fills global prices from the resource assets, then builds one
 * TraderRuntimeData per trader asset that reads those prices; a loaded save only fetches the
 * stored data. StartTrading builds a TradeSession and opens the trade window on it, and
 * FinishTradeSession settles trust and moves the chosen resources out of and into the vehicle's
 * slot inventory.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Leopotam.EcsLite;

using Framework;
using Framework.Services;

using UserInterface;

using Data;

using Utils;

using Service.GameTime;
using Service.UI;
using Service.Data;
using Service.EntityManager;
using Service.Unit;
using Service.Zone;
using Service.ZoneQuery;
using Service.ZoneInventory;
using Service.InventoryTransfer;
using Service.Building;
using Service.Asset;
using Service.TradeRoute;
using Service.Trade;

using Components;



namespace Service.Trade
{
	public class TradeServiceImpl: ITradeService, IService
	{
		[InjectService]
		private IEntityManagerService entityManagerService;

		[InjectService]
		private ITradeRouteService tradeRouteService;

		[InjectService]
		private IZoneService zoneService;

		[InjectService]
		private IDataService dataService;

		[InjectService]
		private IAssetService assetService;

		[InjectService]
		private IGameTimeService gameTimeService;

		[InjectService]
		private IInventoryTransferService inventoryTransferService;

		[InjectService]
		private IZoneInventoryService zoneInventory;

		[InjectService]
		private IUIService uiService;

		/// <summary>
		/// Set by OnNewSession or OnSaveGameLoaded; every price and trader lookup below reads
		/// through it, so one of those calls must come first.
		/// </summary>
		private TradeServiceData serviceData;

 		public async Task InitializeAsync()
		{
			await Task.Yield();
		}


		public void OnExitSession()
		{

		}

		public void OnNewSession()
		{
			// Prices must be filled before traders are built, because each TraderRuntimeData keeps
			// this same price dictionary and computes its own prices from it when constructed.
			serviceData = dataService.Get<TradeServiceData>(createIfNotPresent: true);
			InitResourcePrices();
			InitTraders();
		}

		public void OnQuit()
		{

		}

		public async Task OnSaveGameLoaded()
		{
			// A loaded save reuses its stored prices and traders, so no init step runs here.
			serviceData = dataService.Get<TradeServiceData>(createIfNotPresent: false);

			await Task.Yield();

		}


		public void _SetGlobalResourcePrice(int resourceIdx, float price)
		{
			serviceData.globalResourcePrice[resourceIdx] = price;
		}

		public float GetGlobalResourcePrice(int resourceIdx)
		{
			// Dictionary indexer: a resource ID with no price throws KeyNotFoundException.
			return serviceData.globalResourcePrice[resourceIdx];
		}

		public float CalculateResourcePrice(ResourceAmount resourceAmount)
		{
			// Unit price times amount; for example a price of 2.5 and an amount of 4 gives 10.
			return GetGlobalResourcePrice(resourceAmount.ResourceID) * resourceAmount.Amount;
		}

		public Dictionary<int, float> _GetGlobalResourcePrices()
		{
			return serviceData.globalResourcePrice;
		}
		
		public void ActivateTrader(int traderIdx)
		{
		}
		
		public TraderRuntimeData GetTraderById(int traderId)
		{
			return serviceData.traderRuntimeData[traderId];
		}


		private void InitResourcePrices()
		{
			var allResources = assetService.GetAllResources();
			var resourceCount = allResources.Count;
			// The dictionary is replaced only when missing or sized differently from the asset
			// list; otherwise its entries are overwritten in place, keeping the instance that
			// traders already hold.
			if (serviceData.globalResourcePrice is null || serviceData.globalResourcePrice.Count != resourceCount)
			{
				serviceData.globalResourcePrice = new Dictionary<int, float>(resourceCount);
			}

			for (int i = 0, iMax = resourceCount; i < iMax; ++i)
			{
				var resource = allResources[i];
				serviceData.globalResourcePrice[resource.resourceID] = resource.pricePerUnit;
			}
		}

		private void InitTraders()
		{
			int count = assetService.GetAllTraders().Count;
			// Existing trader data is kept only if its count matches, but each entry is replaced
			// anyway, so every trader restarts from its asset's initial trust and prices.
			if(serviceData.traderRuntimeData == null || serviceData.traderRuntimeData.Count != count)
			{
				serviceData.traderRuntimeData = new Dictionary<int, TraderRuntimeData>();
			}
			foreach (var ingameTrader in assetService.GetAllTraders())
			{
				serviceData.traderRuntimeData[ingameTrader.traderID] 
					= new TraderRuntimeData(ingameTrader, serviceData.globalResourcePrice, gameTimeService);
			}
		}

		public TradeSession StartTrading(int vehicleEntity, int traderId)
		{
			var trader = GetTraderById(traderId);
			var tradeSession = new TradeSession(TradeComponent.TradeType.NormalTrade, trader, vehicleEntity);
			uiService.OpenView(CanvasType.Ingame, "TradeWindow", new UIView_TradeWindow_TradeData
			{
				vehicleEntity = vehicleEntity,
				session = tradeSession,
			}, false);
			return tradeSession;
		}

		public void FinishTradeSession(TradeSession session)
		{
			// With a deal, the incoming worth is taken from trust now and recorded; in a normal
			// trade the outgoing worth is recorded and added to trust later in
			// ApplyTradeSessionImmediately. ChangeTrust clamps trust to between zero and the
			// trader's max trust.
			if (session.UseDeal)
			{
				session.trader.ChangeTrust(-1*session.IncomingResourceWorth);
				session.internalData.trustInvolved = session.IncomingResourceWorth;
			}
			else
			{
				session.internalData.trustInvolved = session.OutgoingResourceWorth;
			}

			// Only NormalTrade is settled; any other type throws, after the trust steps above have
			// already run.
			if (session.internalData.tradeType == TradeComponent.TradeType.NormalTrade)
			{
				session.internalData.state = TradeComponent.TradeState.Finished;
				ApplyTradeSessionImmediately(ref session.internalData);
			}
			else
			{
				throw new Exception(string.Concat("Unsupported TradeType:", session.internalData.tradeType.ToString()));
			}
		}

		private void ApplyTradeSessionImmediately(ref TradeComponent tradeComponent)
		{
			// Taken by ref so removals and additions change the stored component rather than a
			// copy; one MarkDirty after both loops covers all of them.
			ref SlotBasedInventoryComponent vehicleInventory = ref Components.DORLAREXInterWorld.GetSlotBasedInventoryComponent(
				tradeComponent.vehicleEntity);
			//remove the outgoing resources from the vehicle inventory
			for(int i = 0, iMax = tradeComponent._outgoingSlots.Length; i < iMax; ++i)
			{
				ResourceAmount resourceAmount = tradeComponent._outgoingSlots[i];
				if(resourceAmount.Amount != 0)
				{
					vehicleInventory.RemoveResource(resourceAmount);
				}
			}

			for(int i = 0, iMax = tradeComponent._incomingSlots.Length; i < iMax; ++i)
			{
				ResourceAmount resourceAmount = tradeComponent._incomingSlots[i];
				if(resourceAmount.Amount != 0)
				{
					// Incoming resources are added with the zone inventory's per-slot limit for
					// that resource and the asset's item flag; slots at zero amount were skipped
					// above.
					int amountPerInventorySlot = zoneInventory.GetResourceAmountPerInventorySlot(resourceAmount.ResourceID);
					IngameResource resource = assetService.GetResourceByRandomID(resourceAmount.ResourceID);
					vehicleInventory.AddResource(resourceAmount, amountPerInventorySlot, resource.isItem);
				}
			}
			
			Components.DORLAREXInterWorld.MarkDirtySlotBasedInventoryComponent(tradeComponent.vehicleEntity);
			// Deal trades already paid trust in FinishTradeSession, so only normal trades add
			// trustInvolved here.
			if (!tradeComponent.usingDeal)
			{
				GetTraderById(tradeComponent.traderID).ChangeTrust(tradeComponent.trustInvolved);
			}

			// Written through the ref, so the session's own internalData ends in Completed,
			// replacing the Finished state set before the call.
			tradeComponent.state = TradeComponent.TradeState.Completed;
		}
	}
}
