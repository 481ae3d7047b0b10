// Names of entity tag bits grouped by the kind of entity they are used on (see
// Components.EntityTagBits for the layout of the tag word).
using System;
using Components;

namespace EcsTag.Building
{
    /// <summary>
    /// The tag word of a zone building (or one of its timers), shown by flag name when debugging.
    /// Only tags some code sets are listed.
    /// </summary>
    [Flags]
    public enum DEBUGBuildingTags : ulong
    {
        None = 0ul,
        Changed = EntityTagBits.CHANGED,
        Active = EntityTagBits.ACTIVE,
        Selected = EntityTagBits.SELECTED,
        MarkedForDestruction = EntityTagBits.MARKED_FOR_DESTRUCTION,
        TimeEnabled = EntityTagBits.TIME_ENABLED,
        TimerPaused = EntityTagBits.TIMER_PAUSED,
        Dirty = EntityTagBits.DIRTY,
        Hidden = EntityTagBits.HIDDEN,
        Moving = EntityTagBits.MOVING,
        PathTargetReached = EntityTagBits.PATH_TARGET_REACHED,
        RendererVisible = EntityTagBits.RENDERER_VISIBLE,
        Destroyed = EntityTagBits.DESTROYED,
        Initialized = EntityTagBits.INITIALIZED,
        NeedsInitializing = EntityTagBits.NEEDS_INITIALIZING,
        Finished = EntityTagBits.FINISHED,
        Temporary = EntityTagBits.TEMPORARY,
        HasProduction = EntityTagBits.HAS_PRODUCTION,
        ConstructionStarted = EntityTagBits.CONSTRUCTION_STARTED,
        Constructed = EntityTagBits.CONSTRUCTED,
        Scrap = EntityTagBits.SCRAP,
        UnderConstruction = EntityTagBits.UNDER_CONSTRUCTION,
        Demolish = EntityTagBits.DEMOLISH,
        StorageInitStep1 = EntityTagBits.STORAGE_INIT_STEP1,
        TakeInputs = EntityTagBits.TAKE_INPUTS,
        Idle = EntityTagBits.IDLE,
        SpawnStageRunning = EntityTagBits.SPAWN_STAGE_RUNNING,
        ProductionFinished = EntityTagBits.PRODUCTION_FINISHED,
        WorkersMissing = EntityTagBits.WORKERS_MISSING,
        ProductionPaused = EntityTagBits.PRODUCTION_PAUSED,
        NoWorkers = EntityTagBits.NO_WORKERS,
        Upgrading = EntityTagBits.UPGRADING,
        Deconstructing = EntityTagBits.DECONSTRUCTING,
        SpawnStageFinished = EntityTagBits.SPAWN_STAGE_FINISHED,
        NeedsResources = EntityTagBits.NEEDS_RESOURCES,
        NeedsEntities = EntityTagBits.NEEDS_ENTITIES,
        LimitReached = EntityTagBits.LIMIT_REACHED,
        ConstructionSite = EntityTagBits.CONSTRUCTION_SITE,
        BuildingDefinition = EntityTagBits.BUILDING_DEFINITION,
        RequestBuildingFluff = EntityTagBits.REQUEST_BUILDING_FLUFF,
        Blueprint = EntityTagBits.BLUEPRINT,
        ConstructionPaused = EntityTagBits.CONSTRUCTION_PAUSED,
        Priority = EntityTagBits.PRIORITY,
        ProductionOnHold = EntityTagBits.PRODUCTION_ON_HOLD,
        NeedsRecipeElementInitialization = EntityTagBits.NEEDS_RECIPE_ELEMENT_INITIALIZATION,
        HasProductionPipeline = EntityTagBits.HAS_PRODUCTION_PIPELINE,
        HasProduced = EntityTagBits.HAS_PRODUCED,
        BuffProximity = EntityTagBits.BUFF_PROXIMITY,
        BuffHousingProximity = EntityTagBits.BUFF_HOUSING_PROXIMITY,
        AllResourceRequirementsDone = EntityTagBits.ALL_RESOURCE_REQUIREMENTS_DONE,
        ZoneObject = EntityTagBits.ZONE_OBJECT,
    }

    /// <summary>
    /// Tags and change flags of buildings with requirements.
    /// </summary>
    public static class BitTag
    {
        /// <summary>
        /// A ChangedComponent flag: something that buffs the building changed.
        /// </summary>
        public const ulong CHANGED_OTHER_1 = ChangedComponent.ChangedFlags.Proximity;

        /// <summary>
        /// Set while the building waits for a requirement (AddRequirementTag), dropped when no
        /// requirement is left: the production check (NeedsProductionCheck), so that the resource
        /// requirements system takes what the building waits for.
        /// </summary>
        public const ulong IS_BUILDING = EntityTagBits.HAS_PRODUCED;

        /// <summary>
        /// Cleared when a new requirement is added: its requirements are no longer all met.
        /// </summary>
        public const ulong IS_FINISHED = EntityTagBits.ALL_RESOURCE_REQUIREMENTS_DONE;

        public const ulong NEEDS_ANY = EntityTagBits.NEEDS_ANY;
    }
}

namespace EcsTag.Resource
{
    /// <summary>
    /// The tag word of a resource (vegetation) entity, shown by flag name when debugging. Only
    /// tags some code sets (or the entity definitions carry) are listed.
    /// </summary>
    [Flags]
    public enum DEBUGResourceTags : ulong
    {
        None = 0ul,
        Changed = EntityTagBits.CHANGED,
        Active = EntityTagBits.ACTIVE,
        Selected = EntityTagBits.SELECTED,
        MarkedForDestruction = EntityTagBits.MARKED_FOR_DESTRUCTION,
        TimeEnabled = EntityTagBits.TIME_ENABLED,
        TimerPaused = EntityTagBits.TIMER_PAUSED,
        Dirty = EntityTagBits.DIRTY,
        Hidden = EntityTagBits.HIDDEN,
        Moving = EntityTagBits.MOVING,
        PathTargetReached = EntityTagBits.PATH_TARGET_REACHED,
        RendererVisible = EntityTagBits.RENDERER_VISIBLE,
        Destroyed = EntityTagBits.DESTROYED,
        Initialized = EntityTagBits.INITIALIZED,
        NeedsInitializing = EntityTagBits.NEEDS_INITIALIZING,
        Finished = EntityTagBits.FINISHED,
        Temporary = EntityTagBits.TEMPORARY,
        Tree = EntityTagBits.TREE,
        Scrap = EntityTagBits.SCRAP,
        Corpse = EntityTagBits.CORPSE,
        RespawnDestroyedChild = EntityTagBits.RESPAWN_DESTROYED_CHILD,
        Prepared = EntityTagBits.PREPARED,
        PrecalcAsInstant = EntityTagBits.PRECALC_AS_INSTANT,
        HasChildRequest = EntityTagBits.HAS_CHILD_REQUEST,
        ComplexMeshRendering = EntityTagBits.COMPLEX_MESH_RENDERING,
        Child = EntityTagBits.CHILD,
        AutoDestroyTree = EntityTagBits.AUTO_DESTROY_TREE,
        ZoneObject = EntityTagBits.ZONE_OBJECT,
    }
}
