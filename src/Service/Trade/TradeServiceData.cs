/*
 * Saved trade state: runtime data for each trader by trader ID, and global unit prices by resource
 * ID.
 */
using System.Collections.Generic;

using Generator;

namespace Service.Trade
{
	[EZServiceData]
	public class TradeServiceData
	{
		public Dictionary<int, TraderRuntimeData> traderRuntimeData;

		public Dictionary<int, float> globalResourcePrice;
		// constructor --- #gen {
		public TradeServiceData()
		{
		}
	  // constructor --- #gentrail }
	}
}
