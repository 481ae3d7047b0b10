using System.Collections.Generic;
using EZ2EnumPool;

namespace Data
{
    /// <summary>
    /// Map generation rules for one sector: which resources and soil types its zones get, which
    /// may not appear together in one zone, how many zones may lack water, scrap or trees, the
    /// ruin sets of the area between the zones and the events that fire when a zone is unlocked.
    /// </summary>
    public class SectorProperties
    {
        /// <summary>
        /// Resource IDs that may be put into the resource slots of the sector's zones.
        /// </summary>
        public int[] allowedSlotResources;
        public MutualExclusionGroup[] mutuallyExclusiveResourcesPerZone;

        public SoilType[] allowedSoilTypes;

        /// <summary>
        /// Groups of soil types (their int values) of which a zone gets at most one.
        /// </summary>
        public MutualExclusionGroup[] mutuallyExclusiveSoilTypesPerZone;

        public int zonesWithoutWater;
        public int zonesWithoutScrap;
        public int zonesWithoutTrees;

        /// <summary>
        /// Ruin sets that must be placed in the sector's intermediate area.
        /// </summary>
        public int[] necessaryIAPois;
        public int intermediateAreaPoiCount;
        public bool allowDuplicates;

        public ZoneUnlockEventData[] zoneUnlockEvents;

        /// <summary>
        /// Values of which at most one may be chosen for a zone.
        /// </summary>
        public class MutualExclusionGroup
        {
            public int[] values;

            public override string ToString()
            {
                return values == null ? "[]" : "[" + string.Join(",", values) + "]";
            }
        }

        /// <summary>
        /// An event chain started when the zone it is given to is unlocked.
        /// </summary>
        public struct ZoneUnlockEventData
        {
            public int zoneUnlockEvent;
        }

        /// <summary>
        /// Every value that shares a group with value (value itself excluded), each listed once.
        /// </summary>
        public static List<int> GetExcludedValues(MutualExclusionGroup[] groups, int value)
        {
            List<int> excluded = new List<int>();
            if (groups == null)
            {
                return excluded;
            }

            foreach (MutualExclusionGroup group in groups)
            {
                if (group?.values == null || System.Array.IndexOf(group.values, value) < 0)
                {
                    continue;
                }

                foreach (int other in group.values)
                {
                    if (other != value && !excluded.Contains(other))
                    {
                        excluded.Add(other);
                    }
                }
            }

            return excluded;
        }

        /// <summary>
        /// The soil types that share a group with soilType.
        /// </summary>
        public static List<SoilType> GetExcludedValues(MutualExclusionGroup[] groups, SoilType soilType)
        {
            List<SoilType> excluded = new List<SoilType>();
            foreach (int value in GetExcludedValues(groups, (int)soilType))
            {
                excluded.Add((SoilType)value);
            }

            return excluded;
        }
    }

    /// <summary>
    /// A zone of the tutorial map: which zone definition is placed, its size and rotation.
    /// </summary>
    public class ValidZoneData
    {
        public int id;
        public ZoneSize size;
        public float yRotation;
    }

    /// <summary>
    /// A building buff trigger (decoration, housing, market, ...) and how the UI names it.
    /// </summary>
    public class BuffTriggerData
    {
        public int buffTriggerID;
        public Modsettings.UISettings.UIDataPack uiData;
    }
}
