using System;
using System.Collections.Generic;

using Framework;
using Framework.Services;

using Service.GameTime;

using Data;

namespace Service.Trade
{
	/// <summary>
	/// Per-trader trust and prices. Trust stays clamped to the range 0..maxTrust, and deals unlock
	/// once trust reaches dealTrustThreshold.
	/// </summary>
	public class TraderRuntimeData
	{
		/// ctor and Inject dependencies //-%{
		public TraderRuntimeData(IngameTrader ingameTrader, Dictionary<int, float> globalResourcePrices, IGameTimeService gameTimeService)
		{
			// Services have to be injected before SetInitialData runs.
			Core.GetInstance().InjectServicesFor(this, true);
			this.SetInitialData(ingameTrader, globalResourcePrices);
		}

		[Framework.Services.InjectService]
		public Service.GameTime.IGameTimeService gameTimeService;

		/// ctor and Inject dependencies //-%}

		// The private state is kept in save games too (public fields alone are saved otherwise), so a
		// loaded trader still has its ID, trust and prices.
		[UnityEngine.SerializeField] private Dictionary<int, float> globalResourcePrices;
		
		[UnityEngine.SerializeField] private int traderId;
		
		[UnityEngine.SerializeField] private float dealTrustThreshold;

		public TraderResource[] tradeResources;
		[UnityEngine.SerializeField] private int[] possibleSlotElements;
		[UnityEngine.SerializeField] private int currentSpecialSlotElement;
		
		[UnityEngine.SerializeField] private float trust = 0f;
		[UnityEngine.SerializeField] private float initialTrust;
		[UnityEngine.SerializeField] private float maxTrust;
		
		/// <summary>
		/// Factor by which the price should be reduced when doing deals.
		/// </summary>
		[UnityEngine.SerializeField] private float dealFactor = 1f;

		[UnityEngine.SerializeField] private float traderSpecificPriceFactor = 1.0f;

		[UnityEngine.SerializeField] private bool isActive = false;

		public int TraderId => traderId;
		public float DealTrustThreshold => dealTrustThreshold;
		public bool IsDealPossible => trust >= dealTrustThreshold;
		public int CurrentSpecialSlotElement => currentSpecialSlotElement;
		public float MaxTrust => maxTrust;
		public float Trust => trust;
		public bool IsActive => isActive;
		public void SetActive()
		{
			
		}
		/// <summary>
		/// A negative amount lowers trust; the result is clamped, e.g. trust 10 with max 40 and a
		/// change of -25 gives 0.
		/// </summary>
		public void ChangeTrust(float increaseAmount)
		{
			this.trust = UnityEngine.Mathf.Clamp(trust + increaseAmount, 0, maxTrust);
		}

		public void SetInitialData(IngameTrader ingameTrader, Dictionary<int, float> globalResourcePrices)
		{
			this.traderSpecificPriceFactor = 1f;
			this.globalResourcePrices = globalResourcePrices;

			this.currentSpecialSlotElement = 0;
			

			//adding Trust related stuff
			this.trust = ingameTrader.initialTrust;
			this.dealTrustThreshold = ingameTrader.dealTrustThreshold;
			this.dealFactor = ingameTrader.dealPriceReductionFactor;

			initialTrust = trust;

			// A maxTrust of 0 means use four times the starting trust, e.g. initial 25 gives a cap
			// of 100.
			if (ingameTrader.maxTrust == 0)
			{
				this.maxTrust = 4*ingameTrader.initialTrust;
			}
			else
			{
				this.maxTrust = ingameTrader.maxTrust;
			}

			this.traderId = ingameTrader.traderID;

			int maxResources = ingameTrader.tradeResources.Length;
			tradeResources = new TraderResource[maxResources];
			for (int i = 0; i < maxResources; i++)
			{
				tradeResources[i].resourceId = ingameTrader.tradeResources[i];
			}

			// Must run after the resource IDs are filled in, since prices are looked up by those
			// IDs.
			RecalculatePrices();

			int maxElements = ingameTrader.possibleSlotElements.Length;
			possibleSlotElements = new int[maxElements];
			// BlockCopy counts in bytes, so the element count is multiplied by sizeof(int).
			Buffer.BlockCopy(
				src : ingameTrader.possibleSlotElements,
				srcOffset : 0,
				dst : possibleSlotElements,
				dstOffset : 0,
				count : maxElements * sizeof(int)
			);
		}
		
		/// <summary>
		/// Returned the prices for a given resource handled by this trader or throws an Exception if the trader didn't handled this resource.
		/// </summary>
		public TraderResource GetPricesForResource(int resourceId)
		{
			for (int i = 0, iMax = tradeResources.Length; i < iMax; ++i)
			{
				if (tradeResources[i].resourceId == resourceId)
				{
					return tradeResources[i];
				}
			}

			throw new Exception(string.Format("Tried to query resourceId:{0} from Trader:{1} but he didn't had this resource! That should not happen!", resourceId, traderId));
		}


		/// <summary>
		/// Recalculates the prices for all resources and updates them.
		/// </summary>
		public void RecalculatePrices()
		{
			for(int i = 0, iMax = tradeResources.Length; i < iMax; i++)
			{
				ref TraderResource tradeResourceData = ref tradeResources[i];
				// Each resource must exist in the global price table, or the lookup throws. For
				// example, a global price of 10 with factor 1 and dealFactor 0.8 gives a normal
				// price of 10 and a deal price of 8.
				float price = globalResourcePrices[tradeResourceData.resourceId] * traderSpecificPriceFactor;
				tradeResourceData.priceNormal = price;
				tradeResourceData.priceDeal = price * dealFactor;
			}
		}
	}
}
