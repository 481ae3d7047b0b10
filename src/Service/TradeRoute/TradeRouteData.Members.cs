namespace Service.TradeRoute
{
	public partial class TradeRouteData
	{
		public void SetWarningNoWaypoints(bool value) => SetWarning(TRADEROUTE_WARNING_NOWAYPOINTS, value);

		public void SetWarningNoResources(bool value) => SetWarning(TRADEROUTE_WARNING_NORESOURCES, value);

		public void SetWarningNoUnits(bool value) => SetWarning(TRADEROUTE_WARNING_NOUNITS, value);

		public void SetWarningSameWaypoints(bool value) => SetWarning(TRADEROUTE_WARNING_SAMEWAYPOINTS, value);

		public bool HasWarningSameWaypoints() => (warningMask & TRADEROUTE_WARNING_SAMEWAYPOINTS) != 0;

		/// <summary>
		/// Sets or clears one warning flag in warningMask, leaving the others as they are.
		/// </summary>
		private void SetWarning(int flag, bool value)
		{
			if (value)
			{
				warningMask |= flag;
			}
			else
			{
				warningMask &= ~flag;
			}
		}
	}
}
