namespace Service.Trade
{
	public partial class TradeSession
	{
		/// <summary>
		/// The world the trading vehicle lives in; its slot inventory is read from here.
		/// </summary>
		private global::Components.EZInterWorld interworld;
	}
}
