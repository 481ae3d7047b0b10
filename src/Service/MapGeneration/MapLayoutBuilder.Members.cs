using System;
using System.Collections.Generic;
using Data;

namespace Service.MapGeneration
{
    using Zone = Service.Terrain.Zone;

    public static partial class MapLayoutBuilder
    {
        /// <summary>
        /// For every resource slot of the sector's zones (in zone, then slot order) the resources
        /// that fit its slot type and that the sector allows, as (zone id, slot index, resources).
        /// Each slot gets a list of its own, since later steps remove entries from it; slots that
        /// no resource fits are left out.
        /// </summary>
        private static void CreateValidResourcesPerSlot(Zone[] allZones, List<int> sectorZoneIds,
            List<IngameResource>[] resourcesForSlotTypes, int[] allowedSlotResourcesForSector,
            out List<Tuple<int, int, List<IngameResource>>> validResourcesPerSlot)
        {
            validResourcesPerSlot = new List<Tuple<int, int, List<IngameResource>>>();
            if (allowedSlotResourcesForSector == null)
            {
                return;
            }

            for (int i = 0, iEnd = sectorZoneIds.Count; i < iEnd; i++)
            {
                int zoneId = sectorZoneIds[i];
                var slots = allZones[zoneId].resourceSlots;
                for (int slotId = 0, slotEnd = slots.Length; slotId < slotEnd; slotId++)
                {
                    var resourcesForType = resourcesForSlotTypes[(int)slots[slotId].slotType];
                    var validResources = new List<IngameResource>();
                    for (int k = 0, kEnd = resourcesForType.Count; k < kEnd; k++)
                    {
                        if (Array.IndexOf(allowedSlotResourcesForSector, resourcesForType[k].resourceID) >= 0)
                        {
                            validResources.Add(resourcesForType[k]);
                        }
                    }

                    if (validResources.Count > 0)
                    {
                        validResourcesPerSlot.Add(Tuple.Create(zoneId, slotId, validResources));
                    }
                }
            }
        }
    }
}
