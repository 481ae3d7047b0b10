/*
 * Enumerates the graph selections a pathfinding query can use, including combined sets.
 */
namespace Service.Pathfinding
{
	public enum GraphsToConsider
	{
		InterArea,
		Zones,
		InterAreaAndZones,
		Expeditions,
		All,
		ZoneStreets,
		InterAreaAndExpeditions
	}
}
