/*
 * Tracks one trade between a vehicle and a trader while the player fills slots. Each slot change
 * goes through a Change…SlotTo method that turns it into a delta on a per-resource total, keeps
 * those totals free of zero entries, and updates running worths: incoming from the trader's
 * prices, outgoing from global prices. The worth properties and trust previews read these running
 * sums, and internalData carries the slots, vehicle, trader and deal choice to TradeServiceImpl
 * when the trade is finished.
 */
using System.Collections.Generic;
using Framework;
using Service.EntityManager;
using Components;
using Data;

using UserInterface;

using Service.Asset;
using Service.Zone;
using Service.ZoneInventory;
using Service.UI;

using Service.Data;

namespace Service.Trade
{
	public partial class TradeSession
	{
		/// ctor and Inject dependencies //-%{
		[Framework.Services.InjectService]
		private ITradeService tradeService;

		[Framework.Services.InjectService]
		private IEntityManagerService entityManagerService;
		
		[Framework.Services.InjectService]
		private IDataService dataService;

		[Framework.Services.InjectService]
		private IZoneInventoryService zoneInventoryService;

		/// ctor and Inject dependencies //-%}

		public TradeComponent internalData;

		public TraderRuntimeData trader; //should rather be served by a separate member

		public ObservableData<Dictionary<int, int>> _outgoingResourceAmount;
		public ObservableData<Dictionary<int, int>> _incomingResourceAmount;
		
		/// <summary>
		/// Worths are kept as floats and truncated here; for example 12.7 reads as 12, while the
		/// Enough… checks below compare the untruncated floats.
		/// </summary>
		public int OutgoingResourceWorth => (int)outgoingResourceWorth;
		public int IncomingResourceWorth => (int)incomingResourceWorth;
		public int IncomingResourceWorthDeal => (int)incomingResourceWorthDeal;

		public bool EnoughOutgoingResourcesToPayForIncoming => outgoingResourceWorth >= incomingResourceWorth;
		public bool EnoughOutgoingResourcesToPayForIncomingWithDeal => outgoingResourceWorth >= incomingResourceWorthDeal;
		
		
		/// <summary>
		/// Preview trust after the trade; unlike ChangeTrust these values are not clamped to zero
		/// or the trader's max trust.
		/// </summary>
		public int TrustAfterNormalTrade => (int)(this.trader.Trust + outgoingResourceWorth);
		public int TrustAfterDealTrade => (int)(this.trader.Trust - outgoingResourceWorth);
		
		public bool IsDealPossible => trader.IsDealPossible;

		public bool UseDeal
		{
			get => this.internalData.usingDeal;
			set => this.internalData.usingDeal = value;
		}
		
		private float outgoingResourceWorth;
		private float incomingResourceWorth;
		/// <summary>
		/// Incoming resources while doing a deal.
		/// This has to be kept separated because either we buy resources during a normal trade,
		/// or during an deal trade, and we never charge "both" prices.
		/// </summary>
		public float incomingResourceWorthDeal;

		public TradeSession(TradeComponent.TradeType tradeType, TraderRuntimeData trader, int vehicle)
		{
			this._outgoingResourceAmount = new ObservableData<Dictionary<int, int>>();
			this._incomingResourceAmount = new ObservableData<Dictionary<int, int>>();
			this.SANITYCHECK_ONLY_vehicleInventory = new Dictionary<int, int>();

			// Injection must come before the interworld lookup, which uses entityManagerService,
			// and SetVehicle needs interworld and the sanity dictionary created above.
			Framework.Core.GetInstance().InjectServicesFor(this, true);

			this.trader = trader;
			internalData.traderID = trader.TraderId;
			internalData.tradeType = tradeType;

			interworld = entityManagerService.GetInterWorld();
			SetVehicle(vehicle);
		}
		

		private Dictionary<int, int> SANITYCHECK_ONLY_vehicleInventory;
		
		public int GetIncomingSlotAmount()
		{
			return internalData._incomingSlots.Length;
		}

		public void ChangeIncomingSlotTo(int slotNumber, ResourceAmount newValue)
		{
			// The slot change becomes a delta. Example: the slot holds resource 3 x5; setting 3 x8
			// adds 3 to resource 3. Setting 7 x2 instead takes 5 from resource 3 and adds 2 to
			// resource 7; an empty slot (ID 0) has nothing to take back.
			var existingResource = internalData._incomingSlots[slotNumber];

			bool sameResourceIds = existingResource.ResourceID == newValue.ResourceID;
			bool existingIsEmpty = existingResource.ResourceID == 0;
			
			if (!sameResourceIds)
			{
				if (!existingIsEmpty)
				{
					// This branch only runs for a non-empty slot, so unsetResource is the existing
					// slot's resource ID.
					int unsetResource = existingIsEmpty ? newValue.ResourceID : existingResource.ResourceID;
					ChangeIncomingResourceAmount(unsetResource, -existingResource.Amount);
				}

				ChangeIncomingResourceAmount(newValue.ResourceID, newValue.Amount);
			}
			else
			{
				ChangeIncomingResourceAmount(newValue.ResourceID, newValue.Amount - existingResource.Amount);
			}

			internalData._incomingSlots[slotNumber] = newValue;
		}

		/// <summary>
		/// Changes the amount which a vehicle would receive from the trader.
		/// </summary>
		private void ChangeIncomingResourceAmount(int resourceId, int changeAmount)
		{
			int current;

			// Clearing an empty slot to empty changes nothing and is skipped, as for outgoing.
			if(resourceId == 0 && changeAmount == 0)
			{
				return;
			}

			// A missing entry reads as zero, so the first change for a resource starts from
			// nothing.
			_incomingResourceAmount.Value.TryGetValue(resourceId, out current);
			current += changeAmount;
			
			//perform retain clean package for zero amount entry
			if (current > 0)
			{
				_incomingResourceAmount.Value[resourceId] = current;
			}
			else
			{
				// Totals at zero or below are removed rather than stored, so observers only see
				// resources with a positive amount.
				_incomingResourceAmount.Value.Remove(resourceId);
			}

			_incomingResourceAmount.MarkDirty();
			// GetPricesForResource throws if this trader does not handle the resource, so only
			// resources in the trader's list can be set as incoming.
			var resourcePricing = trader.GetPricesForResource(resourceId);
			incomingResourceWorth += changeAmount * resourcePricing.priceNormal;
			//if deals are possible, update the worth in deal trading as well, but only then
			if (trader.IsDealPossible)
			{
				// Deal worth only accumulates while trust is at or above the deal threshold;
				// changes made before that are not counted in it.
				incomingResourceWorthDeal += changeAmount * resourcePricing.priceDeal;
			}
		}

		public int GetOutgoingSlotAmount()
		{
			return internalData._outgoingSlots.Length;
		}

		public void ChangeOutgoingSlotTo(int slotNumber, ResourceAmount newValue)
		{
			var existingResource = internalData._outgoingSlots[slotNumber];

			// Same delta scheme as incoming; an empty existing slot yields ID 0 with amount 0,
			// which the early return below ignores.
			if (existingResource.ResourceID != newValue.ResourceID)
			{
				ChangeOutgoingResourceAmount(existingResource.ResourceID, -existingResource.Amount);
				ChangeOutgoingResourceAmount(newValue.ResourceID, newValue.Amount);
			}
			else
			{
				ChangeOutgoingResourceAmount(newValue.ResourceID, newValue.Amount - existingResource.Amount);
			}

			internalData._outgoingSlots[slotNumber] = newValue;
		}

		/// <summary>
		/// Changes the amount which a vehicle would give to the trade window.
		/// </summary>
		private void ChangeOutgoingResourceAmount(int resourceId, int changeAmount)
		{
			int current;

			if(resourceId == 0 && changeAmount == 0)
			{
				return;
			}

			_outgoingResourceAmount.Value.TryGetValue(resourceId, out current);
			current += changeAmount;

			//perform retain clean package for zero amount entry
			if (current > 0)
			{
				_outgoingResourceAmount.Value[resourceId] = current;
			}
			else
			{
				_outgoingResourceAmount.Value.Remove(resourceId);
			}

			_outgoingResourceAmount.MarkDirty();
			// Outgoing goods are valued at the global price, without the trader's own price or
			// deal factors.
			outgoingResourceWorth += tradeService.GetGlobalResourcePrice(resourceId) * changeAmount;
		}

		public void SetVehicle(int vehicleEntity)
		{
			internalData.vehicleEntity = vehicleEntity;
			ref SlotBasedInventoryComponent vehicleInventory = ref GetVehicleSlotInventoryRef();
			
			// Both slot arrays are rebuilt at the vehicle's slot count, so earlier slot choices
			// are dropped.
			internalData._incomingSlots = new ResourceAmount[vehicleInventory.slotCount];
			internalData._outgoingSlots = new ResourceAmount[vehicleInventory.slotCount];

			SANITYCHECK_ONLY_vehicleInventory.Clear();
			
			for (int i = 0, iMax = vehicleInventory.slotCount; i < iMax; i++)
			{
				ResourceAmount currentInventoryResource = vehicleInventory.GetSlotData(i);

				int current;
				// Sums amounts per resource ID across slots; for example slots 4x10, 4x5 and an
				// empty slot give {4: 15, 0: 0}.
				SANITYCHECK_ONLY_vehicleInventory.TryGetValue(currentInventoryResource.ResourceID, out current);
				SANITYCHECK_ONLY_vehicleInventory[currentInventoryResource.ResourceID] = current
																						  + currentInventoryResource.Amount;
			}
		}
	
		public ref SlotBasedInventoryComponent GetVehicleSlotInventoryRef()
		{
			// Returned by ref so callers read and change the stored component in place.
			return ref this.interworld.GetSlotBasedInventoryComponent(this.internalData.vehicleEntity);
		}
	}
}
