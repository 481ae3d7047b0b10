/*
 * Declares the contract for per-zone settler resource spawning and consumption, and the data that
 * is persisted for it. Each zone has one SpawnConsumptionZoneData entry, indexed by zone id. It
 * holds the zone's spawn and consumption rates, the resources the player has disallowed, and the
 * last recorded shortages.
 */
using System.Collections.Generic;
using Data;
using Framework.Services;
using Generator;
using Service.Data;
using Service.Statistics;

namespace Service.ZoneConsumption
{
    [EZService]
    public interface IZoneConsumptionService : IService
    {
        void Tick(float deltaTime);
        void InitZones();
        SpawnConsumptionZoneData _GetZoneData(int zone);
        ResourceConsumption GetDefaultConsumptionDataByResourceID(int resourceId);
        Dictionary<int, float> GetConsumptionShortage(int zoneID);
        Dictionary<int, float> GetRPM(int zoneID);
        
        /// <summary>
        /// A struct, so copies share its arrays, set, dictionary and observable, but a reassignment
        /// of a field on a copy is lost.
        /// </summary>
        public struct SpawnConsumptionZoneData
        {
            public ResourceConsumption[] resourceConsumption;
            public ResourceConsumption[] resourceSpawning;
            public HashSet<int> resourceNoConsumption;
            public ObservableData<bool> resourceNoConsumptionChangedObservable;
            public Dictionary<int, float> resourceConsumptionShortages;
        }

        [EZServiceData]
        public class ZoneConsumptionServiceData
        {
            public int zoneAmount;
            public SpawnConsumptionZoneData[] zoneData;
            /// <summary>
            /// Per zone, maps a resource id to the net amount per minute computed in the last tick.
            /// </summary>
            public Dictionary<int, float>[] rpm;
            /// <summary>
            /// Default consumption entries for the session's difficulty, keyed by resource id.
            /// </summary>
            public Dictionary<int, ResourceConsumption> consumptionByResourceID = new Dictionary<int, ResourceConsumption>();
        }
        void DisallowConsumption(int zoneID, int resourceID);
        
        void AllowConsumption(int zoneID, int resourceID);
        
        HashSet<int> GetDisallowedConsumptionResources(int zoneID);

        /// <summary>
        /// Check if the player has denied that the specified resource is not consumed by this zone.
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="resourceID"></param>
        /// <returns></returns>
        bool IsResourceConsumptionAllowed(int zone, int resourceID);
    }
}
