namespace Service.ZoneQuery
{
	/// <summary>
	/// The cached entity filters a zone offers for area searches; the value is the filter's slot
	/// within the zone's QueriesPerZone slots, so every value must stay below QueriesPerZone.
	/// </summary>
	public enum BuildingQueryType : uint
	{
		All = 0,
		Pollution = 1,
		Interactive = 2,
		TreeCollide = 3,
		ResourcesOnCell = 4,
		ReproductionOrigin = 5,
		District = 6,
		Vegetation = 7,
		Storage = 8,
		Production = 9,
		StreetConnection = 10,
		ResourceCleaner = 11,
		ZoneResourceBuff = 12,
		ConnectedWithTC = 13
	}
}
