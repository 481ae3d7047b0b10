// The pool of enums and tag constants shared by the game's services and UI. The tag constants are
// bits of the entity tag word (see Components.EntityTagBits); the enums get their UI data (icon and
// localization) through EZ2EnumPoolUIData.
using System;
using Assets;
using Components;

namespace EZ2EnumPool
{
    public enum CursorEnum
    {
        None,
        DefaultClick,
        DefaultClickNoWorker,
        Text,
        Pan,
        RotateTilt,
        Build,
        Automation,
        Interactable,
        INTERACTABLE_Generic,
        INTERACTABLE_Generic_Off,
        ArrowUp,
        ArrowUpRight,
        ArrowRight,
        ArrowDownRight,
        ArrowDown,
        ArrowDownLeft,
        ArrowLeft,
        ArrowUpLeft,
    }

    /// <summary>
    /// Notifications shown for a zone.
    /// </summary>
    public enum ZoneNotification
    {
        PopOutMigration,
        PopOutWorkYourPolicies,
        HousingNotFound,
        HousingNeeded,
        NewResidentFailedToMove,
        NewResidentMoved,
        TechPointsGenerated,
        TechFinishedByNeighbouringZone,
        ZoneStateChanged,
        ResourceStorageFull,
        HealingSpellAlert,
        DangerEarthquake,
        DangerFire,
        DangerMeteor,
        DangerRadiation,
    }

    /// <summary>
    /// Notifications shown for the whole map.
    /// </summary>
    public enum GlobalNotification
    {
        HeatWaveRemainingTime,
        HeatWaveRemainingTimeShort,
        RadiationWarning,
        CoreDestroyedWarning,
        CoreDestroyed,
        DisasterWarning,
        DisasterWarningImminent,
        AutokinesisPanic,
    }

    /// <summary>
    /// The soils of the zone soil areas, in the order of their colours in the UI data.
    /// </summary>
    public enum SoilType
    {
        Contamination = 0,
        Pollution = 1,
        Standard = 2,
    }

    /// <summary>
    /// What a tutorial pointer points at.
    /// </summary>
    public enum TutorialEntityEnum
    {
        noEntity,
        UI_TutorialPointer,
        UI_POI,
        house,
        sawmill,
        userUnit,
        enemyUnit,
        Vehicle,
        Blueprint,
    }

    /// <summary>
    /// Views of the tutorial canvas.
    /// </summary>
    public enum CanvasID_Tutorial
    {
        DIRECTIONS,
    }

    /// <summary>
    /// Canvases whose input can be switched off as a whole.
    /// </summary>
    public enum CanvasInteractibilityType
    {
        IngameWorld,
    }

    /// <summary>
    /// The localization texts an enum value has.
    /// </summary>
    public enum GenerateLocaHashType
    {
        Name,
        Plural,
        Description,
        Glossary,
    }

    /// <summary>
    /// Builds the string identifiers of enum values and the hashes of their icon and texts.
    /// </summary>
    public static class EZ2EnumPoolUIData
    {
        public static string GenerateBaseStringIdentifierForEnum(Type enumType, object value)
        {
            return $"enum_{enumType.Name}_{Enum.GetName(enumType, value)}";
        }

        public static int GenerateLocaHashByType(string baseID, GenerateLocaHashType type)
        {
            switch (type)
            {
                case GenerateLocaHashType.Plural:
                    return (baseID + "_plural").ToID();
                case GenerateLocaHashType.Description:
                    return (baseID + "_description").ToID();
                case GenerateLocaHashType.Glossary:
                    return (baseID + "_glossary").ToID();
                default:
                    return (baseID + "_name").ToID();
            }
        }
    }

    /// <summary>
    /// Entity types (the type field of the tag word) the coarse grid queries by.
    /// </summary>
    public static class CoarseEntityType
    {
        public const ulong StorageEntity = EntityTagBits.TYPE_STATIC;
    }

    /// <summary>
    /// Tags of buildings as the building service uses them.
    /// </summary>
    public static class TagEnum
    {
        public const ulong Empty = 0ul;
        public const ulong BuildingModeEntity = EntityTagBits.TYPE_PREVIEW;
        public const ulong CellProductionModeEntity = EntityTagBits.TYPE_PREVIEW;
        public const ulong IsBuilding = EntityTagBits.IS_BUILDING;
        public const ulong IsInCurrentZone = EntityTagBits.IN_CURRENT_ZONE;

        /// <summary>
        /// Set with IsBuilding on a building created finished (occupation mode, upgrades): with
        /// ACTIVE it is the tag set BuildingConstructionSystem_Finish waits for, which finishes
        /// the building on the next tick (it keeps CONSTRUCTED).
        /// </summary>
        public const ulong UIElementShown = EntityTagBits.CONSTRUCTION_STARTED | EntityTagBits.CONSTRUCTED | EntityTagBits.UNDER_CONSTRUCTION;

        public const ulong DisplayBuildingAsBlueprint = EntityTagBits.BLUEPRINT;
        public const ulong BuildingIsRunning = EntityTagBits.ACTIVE;
        public const ulong Producing = EntityTagBits.PRODUCING;
        public const ulong Consumes = EntityTagBits.CONSUMES;
        public const ulong HasProduced = EntityTagBits.HAS_PRODUCED;
        public const ulong Storage = EntityTagBits.STORAGE;

        /// <summary>
        /// SetBuildingActive switches this on the building and its construction timer: ACTIVE, which
        /// the construction start waits for and the construction inspector shows.
        /// </summary>
        public const ulong EntityToBeRecalculated = EntityTagBits.ACTIVE;

        public const ulong BuffHasProximity = EntityTagBits.BUFF_PROXIMITY;
        public const ulong BuffHasHousingProximity = EntityTagBits.BUFF_HOUSING_PROXIMITY;
        public const ulong CoarseGridOutline = EntityTagBits.COARSE_GRID_OUTLINE;
        public const ulong BuildingCreatesManyProductions = EntityTagBits.MANUAL_PRODUCTION;
        public const ulong UpgradingBuilding = EntityTagBits.UPGRADING;
        public const ulong BuildingUpgradeStart = EntityTagBits.UPGRADE_REQUESTED;
        public const ulong BuildingDestroyPlanned = EntityTagBits.DESTROYING;
        public const ulong PriorityBuildingSelected = EntityTagBits.PRIORITY;

        /// <summary>
        /// Finished buildings that are neither construction sites nor production cells.
        /// </summary>
        public const ulong AllExceptBuildingConstructAndCell = EntityTagBits.IS_BUILDING | EntityTagBits.CONSTRUCTED;
    }

    /// <summary>
    /// Change flags of the ChangedComponent raised by the building service.
    /// </summary>
    public static class ChangedEnum
    {
        public const ulong RecipeOutput = ChangedComponent.ChangedFlags.Visuals;
    }

    /// <summary>
    /// Change flags of the ChangedComponent for buffs.
    /// </summary>
    public static class GenericBuffChangedTagEnum
    {
        public const ulong ProximityBuffChanged = ChangedComponent.ChangedFlags.Proximity;

        public const ulong AllMask = ChangedComponent.ChangedFlags.Proximity | ChangedComponent.ChangedFlags.BaseProximity
            | ChangedComponent.ChangedFlags.MaxProximityState;
    }
}
