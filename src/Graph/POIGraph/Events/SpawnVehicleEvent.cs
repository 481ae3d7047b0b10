namespace Graph.POIGraph.Events
{
    /// <summary>
    /// Spawns a vehicle (entity definition) near the expedition vehicle.
    /// </summary>
    [System.Serializable]
    public class SpawnVehicleEvent : POIEvent
    {
        public int vehicleToSpawn;
    }
}
