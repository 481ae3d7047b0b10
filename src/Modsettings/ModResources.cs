using System.Collections.Generic;
using Data;
using Service.ResourceShortage;

namespace Modsettings
{
    /// <summary>
    /// Resource settings: the resources that play a role (settlers, corpses, food, water), the
    /// start resources per difficulty, the cost of claiming a zone and the shortage buckets.
    /// </summary>
    public class ModResources
    {
        public ResourceIDs resourceID = new ResourceIDs();
        public ResourceAmount[] startResourcesEasy = new ResourceAmount[0];
        public ResourceAmount[] startResourcesMedium = new ResourceAmount[0];
        public ResourceAmount[] startResourcesHard = new ResourceAmount[0];
        public ResourceAmount[] claimZoneCosts = new ResourceAmount[0];
        public List<ResourceShortageBucket> resourceShortages = new List<ResourceShortageBucket>();

        public class ResourceIDs
        {
            public ResourceReference adult;
            public ResourceReference child;
            public ResourceReference corpse;
            public ResourceReference food;
            public ResourceReference water;
        }

        public struct ResourceReference
        {
            public int resourceID;
        }
    }

    /// <summary>
    /// Which entity definition represents a deposit of each slot resource in the world.
    /// </summary>
    public class ModResourceSlots
    {
        public List<ResourceSlotMapping> resourceSlots = new List<ResourceSlotMapping>();

        public struct ResourceSlotMapping
        {
            public int resource;
            public int resourceSlot;
        }
    }

    /// <summary>
    /// Building settings: the role buildings and the construction malus near storages.
    /// </summary>
    public class ModBuildings
    {
        public int townCenterEntityDefinition;
        public int landingStageEntityDefinition;
        public int housingCategory;

        /// <summary>
        /// Construction is slowed by up to constructionMalusMax when no valid storage is within
        /// the inner radius, fading to none at the outer radius.
        /// </summary>
        public float constructionMalusInnerRadius;
        public float constructionMalusOuterRadius;
        public float constructionMalusMax;
        public int[] constructionMalusValidStorageBuildings = new int[0];
    }

    /// <summary>
    /// Unit settings: the vehicles of a new session and the characters units speak with.
    /// </summary>
    public class ModUnits
    {
        public int busID;
        public int buggyID;
        public int[] defaultCharacters = new int[0];
        public int[] explorerCharacters = new int[0];
    }

    /// <summary>
    /// Animation UIDs the game plays by role.
    /// </summary>
    public class ModAnimations
    {
        public int defaultIdle;
        public int defaultInteractionAnimation;
        public int defaultLootAnimation;
        public int sprintAnimation;
        public int deadAnimation;
    }

    public class ModBuffTrigger
    {
        public List<BuffTriggerData> buffTriggerDatas = new List<BuffTriggerData>();
    }

    public class ModEventContainerSettings
    {
        /// <summary>
        /// Event chains started with every new session.
        /// </summary>
        public List<int> sessionStartEvents = new List<int>();
    }

    public class ModSectorProperties
    {
        public SectorProperties[] sectorProperties = new SectorProperties[0];
    }

    public class TutorialSettings
    {
        public SectorProperties[] tutorialSectorProperties = new SectorProperties[0];
        public ValidZoneData[] validZones = new ValidZoneData[0];
    }

    public class AchievementSettings
    {
        /// <summary>
        /// Entity definitions that count for an achievement, by achievement key.
        /// </summary>
        public Dictionary<string, int[]> AchievementMappingLUT = new Dictionary<string, int[]>();
    }

    public class ModZoneCustomization
    {
        public ZoneColorPair[] zoneColorPairs = new ZoneColorPair[0];

        public class ZoneColorPair
        {
            public UnityEngine.Color primaryColor;
            public UnityEngine.Color secondaryColor;
        }
    }

    public class ExpeditionSettings
    {
        /// <summary>
        /// Share of the loot granted when an expedition is solved automatically.
        /// </summary>
        public float autoSolveResourcePercentage;

        /// <summary>
        /// Share of all threshold tech points granted when an expedition is solved automatically.
        /// </summary>
        public float autoSolveTechPointPercentage;
        public List<ExpeditionProgressThreshold> unlockThresholds = new List<ExpeditionProgressThreshold>();

        /// <summary>
        /// Tech points granted when an expedition's progress (0..1) passes threshold.
        /// </summary>
        public struct ExpeditionProgressThreshold
        {
            public float threshold;
            public int techPoints;
        }
    }

    public class ZoneSpecializationSettings
    {
        public ZoneSpecializationData[] specializationData = new ZoneSpecializationData[0];

        public class ZoneSpecializationData
        {
            public Components.ZoneSpecializationComponent.Specialization specializationType;

            /// <summary>
            /// Specialization amounts at which the levels are reached.
            /// </summary>
            public int[] thresholds = new int[0];

            /// <summary>
            /// Localization hash of the specialization's name.
            /// </summary>
            public int nameLocaHash;

            /// <summary>
            /// Colour the specialization's branch is shown in.
            /// </summary>
            public UnityEngine.Color branchColor;
        }

        /// <summary>
        /// The entry of the given specialization type, null if there is none.
        /// </summary>
        public ZoneSpecializationData GetDataForZoneSpecialization(int specialization)
        {
            foreach (ZoneSpecializationData data in specializationData)
            {
                if ((int)data.specializationType == specialization)
                {
                    return data;
                }
            }

            return null;
        }
    }
}
