namespace Data
{
    /// <summary>
    /// A trader as defined by a mod (entry of the IngameTraders package).
    /// </summary>
    public class IngameTrader
    {
        public int traderID;
        public int categoryID;

        /// <summary>
        /// IDs of the resources the trader deals in.
        /// </summary>
        public int[] tradeResources;

        /// <summary>
        /// Elements the trader's special slot can offer.
        /// </summary>
        public int[] possibleSlotElements;

        public float initialTrust;

        /// <summary>
        /// 0 means four times the initial trust.
        /// </summary>
        public float maxTrust;

        /// <summary>
        /// Trust needed before the trader offers deals.
        /// </summary>
        public float dealTrustThreshold;

        /// <summary>
        /// Factor on the normal price when trading as a deal.
        /// </summary>
        public float dealPriceReductionFactor;
    }

    /// <summary>
    /// A resource a trader deals in, with the current prices per unit.
    /// </summary>
    public struct TraderResource
    {
        public int resourceId;
        public float priceNormal;
        public float priceDeal;
    }
}
