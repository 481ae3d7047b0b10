// Components of buildings: category, construction and upgrade, costs, inhabitants and workers,
// storage, placement on the grid, field of influence, warnings and the buffs and influences that
// act on them.
using System.Collections.Generic;
using Data;
using UnityEngine;

namespace Components
{
    public struct BuildingCategoryComponent
    {
        public int category;
    }

    /// <summary>
    /// Links a building to the timer entity of its construction, upgrade or demolition.
    /// </summary>
    public struct BuildingConstructionComponent
    {
        public int constructionTimerEntity;
    }

    /// <summary>
    /// What building costs and how long it takes; destroyFactor is the share of the costs returned
    /// on demolition.
    /// </summary>
    public struct BuildingCostsComponent
    {
        public ResourceAmount[] buildingCosts;
        public float workTime;
        public int maxBuilders;
        public float destroyFactor;
    }

    public struct BuildingUpgradeComponent
    {
        public int upgradeToEntityDef;
        public ResourceAmount[] upgradeCosts;
        public float upgradeTime;
        public int maxBuilders;
    }

    public struct BuildingInhabitantsComponent
    {
        public int adultSettlerCount;
        public int childSettlerCount;
    }

    /// <summary>
    /// Marks the preview entity of the building mode.
    /// </summary>
    public struct BuildingModeComponent
    {
        public bool isLandingStagePreview;
    }

    /// <summary>
    /// Production buff a building gets from suitable buildings nearby.
    /// </summary>
    public struct BuildingProximityComponent
    {
        /// <summary>
        /// A building producing this resource within the range buffs the owner.
        /// </summary>
        public struct BuildingBuffContainer
        {
            public int resource;
            public float squaredRange;
        }

        /// <summary>
        /// Housing of this specialization within the range buffs the owner.
        /// </summary>
        public struct SpecializationBuffContainer
        {
            public ZoneSpecializationComponent.Specialization outputSpecialization;
            public float squaredRange;
        }

        public BuildingBuffContainer[] buildingBuffContainers;
        public SpecializationBuffContainer[] specializationBuffs;
        public ResourceAmount[] interestedInResources;
        public float fullProximityBuff;
        public float housingProximityBuff;
    }

    /// <summary>
    /// Problems a building has; the zone state flags come from the states of its zone.
    /// </summary>
    public struct BuildingWarningComponent
    {
        public enum StaticWarningFlags
        {
            None = 0,
            Drought_ProductionInfluence = 1,
            Epidemic = 2,
            Locusts = 4,
            Rain = 8,
            Sandstorm = 16,
            Sanded = 32,
        }

        public bool noWorkers;
        public bool limitReached;
        public bool missingRequirements;
        public int zoneStateWarningFlags;

        public void SetNoWorkers(bool value) => noWorkers = value;

        public void SetLimitReached(bool value) => limitReached = value;

        public void SetMissingRequirements(bool value) => missingRequirements = value;

        public bool HasNoWorkers() => noWorkers;

        public bool HasLimitReached() => limitReached;

        public bool HasMissingRequirements() => missingRequirements;

        /// <summary>
        /// Replaces the zone state flags; returns whether they changed.
        /// </summary>
        public bool SetZoneStateWarningFlags(int flags)
        {
            if (zoneStateWarningFlags == flags)
            {
                return false;
            }

            zoneStateWarningFlags = flags;
            return true;
        }

        public bool HasZoneStateDrought() => HasZoneStateFlag(StaticWarningFlags.Drought_ProductionInfluence | StaticWarningFlags.Rain);

        public bool HasZoneStateSickness() => HasZoneStateFlag(StaticWarningFlags.Epidemic | StaticWarningFlags.Locusts);

        public bool HasZoneStateSandstorm() => HasZoneStateFlag(StaticWarningFlags.Sandstorm);

        public bool HasZoneStateSanded() => HasZoneStateFlag(StaticWarningFlags.Sanded);

        public bool HasWarnings() => noWorkers || limitReached || missingRequirements || zoneStateWarningFlags != 0;

        private bool HasZoneStateFlag(StaticWarningFlags flags) => (zoneStateWarningFlags & (int)flags) != 0;
    }

    /// <summary>
    /// Marks the town centre of a zone.
    /// </summary>
    public struct TownCenterComponent
    {
    }

    /// <summary>
    /// Storage space of a building: the same amount for every category, or per category.
    /// usedCategories caches which categories the storage currently holds.
    /// </summary>
    public struct StorageComponent
    {
        public int baseValueForAllCategories;
        public CategoryAmount[] overrideBaseValue;
        public Dictionary<int, int> usedCategories;
    }

    /// <summary>
    /// Workers of one profession a building or construction site employs.
    /// </summary>
    public struct WorkersComponent
    {
        public int allowedProfession;
        public int maxWorkerAmount;
        public int currentWorkerAmount;
        public int targetAmount;
        public int storedTarget;

        public void Init(int profession, int maxWorkers)
        {
            allowedProfession = profession;
            maxWorkerAmount = maxWorkers;
            currentWorkerAmount = 0;
            targetAmount = 0;
            storedTarget = maxWorkers;
        }
    }

    /// <summary>
    /// How many grid cells a building covers.
    /// </summary>
    public struct GridSizeComponent
    {
        public Vector2Int cellSize;
    }

    /// <summary>
    /// Grounds a building needs at points relative to its origin.
    /// </summary>
    public struct GroundRequirmentComponent
    {
        public struct LocalGroundPoint
        {
            public Vector3 pos;
            public GroundType type;
        }

        public LocalGroundPoint[] points;
    }

    /// <summary>
    /// The area a building works in.
    /// </summary>
    public struct FieldOfInfluenceComponent
    {
        public Vector3 center;
        public float radius;
        public bool moveable;
    }

    /// <summary>
    /// Production loss when the field of influence is moved away from the building: radius2 and
    /// radius3 are multiples of the field radius, each with the factor that applies within it.
    /// </summary>
    public struct FieldOfInfluenceMalusComponent
    {
        public float radius2;
        public float radius2MalusFactor;
        public float radius3;
        public float radius3MalusFactor;
        public float outerRadiusMalusFactor;
    }

    /// <summary>
    /// The kind of road that links the building to the town centre.
    /// </summary>
    public struct RoadConnectionToTownCenterComponent
    {
        public byte roadType;
    }

    /// <summary>
    /// The entity this one occupies, e.g. a building on a resource slot.
    /// </summary>
    public struct EntityOccupationComponent
    {
        public int occupiedEntity;
    }

    public struct EntityOccupiedByComponent
    {
        public int occupiedBy;
    }

    /// <summary>
    /// The kinds of entities a building can require in its field of influence. The value indexes
    /// the entity requirement system's queries; 9 to 11 have no query there.
    /// </summary>
    public enum QueryType
    {
        BuildingCategory = 0,
        Production = 1,
        Vegetation = 2,

        /// <summary>
        /// Structures without a building category, e.g. fields.
        /// </summary>
        Structure = 3,
        Storage = 4,
        Vegetation_Standing_Trees = 5,
        Tree = Vegetation_Standing_Trees,
        Vegetation_Aggressive = 6,
        Bush = 7,
        ResourceNode = 8,
        BerryBush = 9,
        NutBush = 10,
        Hebbush = 11,
        Harvestables = 12,
        Ore = 13,

        /// <summary>
        /// Only names the slow storage category in the UI.
        /// </summary>
        QTSlow = 14,
    }

    /// <summary>
    /// The kind and number of entities a building needs in its field of influence.
    /// </summary>
    public struct EntityRequirementsComponent
    {
        public enum CheckType
        {
            LessThan = 0,
            MoreThanEqual = 1,
            Equal = 2,
        }

        public static class Query
        {
            /// <summary>
            /// Query types whose entities live in the vegetation world.
            /// </summary>
            public static readonly HashSet<uint> __QUERYTYPE_VEGETATION_QUERIES = new HashSet<uint>
            {
                (uint)QueryType.Vegetation,
                (uint)QueryType.Vegetation_Standing_Trees,
                (uint)QueryType.Vegetation_Aggressive,
                (uint)QueryType.Bush,
                (uint)QueryType.ResourceNode,
                (uint)QueryType.BerryBush,
                (uint)QueryType.NutBush,
                (uint)QueryType.Hebbush,
                (uint)QueryType.Harvestables,
                (uint)QueryType.Ore,
            };
        }

        public QueryType entityType;
        public CheckType checkType;

        /// <summary>
        /// The number the count of found entities is compared with.
        /// </summary>
        public int dataValue;

        /// <summary>
        /// The building takes one of the found entities as its target, to use up its iterations.
        /// </summary>
        public bool selectIterationComponent;
    }

    /// <summary>
    /// Marks buildings that must be placed on a resource slot.
    /// </summary>
    public struct ResourceSlotRequirementComponent
    {
    }

    /// <summary>
    /// A resource slot and the resource it holds.
    /// </summary>
    public struct ResourceSlotComponent
    {
        public int resource;

        /// <summary>
        /// The definition of the quarry building that can be built on the slot.
        /// </summary>
        public int quarryEntityDefinition;
    }

    /// <summary>
    /// How much each zone state changes the production of a building, 1 for no change.
    /// </summary>
    public struct ZoneStateInfluenceComponent
    {
        public float productionDroughtInfluence;
        public float productionRainInfluence;
        public float productionSandedInfluence;
        public float productionSandstormInfluence;
        public float productionSicknessInfluence;
        public float productionRadiationInfluence;
    }

    /// <summary>
    /// The specialization a building adds to its zone, and the resource categories it buffs.
    /// </summary>
    public struct ZoneSpecializationComponent
    {
        public enum Specialization
        {
            Economy = 0,
            Ecology = 1,
            Society = 2,
        }

        public struct ChangeSpecializationAmount
        {
            public Specialization specialization;
            public int amount;
        }

        public ChangeSpecializationAmount[] changeAmounts;
        public int?[] bonusCategories;
    }

    /// <summary>
    /// Happiness, health and radiation a building adds to its zone, and the buffs nearby
    /// triggers switch on.
    /// </summary>
    public struct ZoneBuffComponent
    {
        public struct Buff
        {
            public float happiness;
            public float health;
            public float radiation;
        }

        /// <summary>
        /// A buff that applies while a trigger of the given id is in range.
        /// </summary>
        public struct TriggerableBuff
        {
            public int buffTriggerID;
            public Buff buff;
        }

        public Buff baseValues;
        public TriggerableBuff[] triggerableBuffs;

        /// <summary>
        /// Counts, per trigger id, how many triggers currently buff this building.
        /// </summary>
        public Dictionary<int, int> activeTriggerableBuffs;

        /// <summary>
        /// Whether the buff counts for all zones instead of the own one.
        /// </summary>
        public bool globalBuff;

        public float CurrentHappiness;
        public float CurrentHealth;
        public float CurrentRadiation;
    }

    /// <summary>
    /// The triggers an entity sets off within its radius.
    /// </summary>
    public struct BuffTriggerComponent
    {
        public List<int> buffTriggers;
        public float radius;
    }
}
