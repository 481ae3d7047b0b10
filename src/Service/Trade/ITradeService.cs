using Framework.Services;
using Generator;

namespace Service.Trade
{
	/// <summary>
	/// Trading between the player's vehicles and the traders, at the global resource prices.
	/// </summary>
	[EZService]
	public interface ITradeService : IService
	{
		TraderRuntimeData GetTraderById(int traderId);
		float GetGlobalResourcePrice(int resourceIdx);
		/// <summary>
		/// Opens a trade between the vehicle and the trader.
		/// </summary>
		TradeSession StartTrading(int vehicleEntity, int traderId);
		void FinishTradeSession(TradeSession session);
	}
}
