// Names of entity tag bits grouped by the kind of entity they are used on (see
// Components.EntityTagBits for the layout of the tag word).
using System;
using Components;

namespace EcsTag.Building
{
    /// <summary>
    /// The tag word of a building, shown by flag name when debugging.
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
        TimerFinished = EntityTagBits.TIMER_FINISHED,
        Initialized = EntityTagBits.INITIALIZED,
        Constructed = EntityTagBits.CONSTRUCTED,
        UnderConstruction = EntityTagBits.UNDER_CONSTRUCTION,
        Paused = EntityTagBits.PAUSED,
        Producing = EntityTagBits.PRODUCING,
        Consumes = EntityTagBits.CONSUMES,
        HasProduced = EntityTagBits.HAS_PRODUCED,
        Hidden = EntityTagBits.HIDDEN,
        Upgrading = EntityTagBits.UPGRADING,
        Storage = EntityTagBits.STORAGE,
        IsBuilding = EntityTagBits.IS_BUILDING,
        Destroying = EntityTagBits.DESTROYING,
        Persistent = EntityTagBits.PERSISTENT,
        NeedsSpawnSpace = EntityTagBits.NEEDS_SPAWN_SPACE,
        NeedsResources = EntityTagBits.NEEDS_RESOURCES,
        NeedsEntities = EntityTagBits.NEEDS_ENTITIES,
        BuildingDefinition = EntityTagBits.BUILDING_DEFINITION,
        Blueprint = EntityTagBits.BLUEPRINT,
    }

    /// <summary>
    /// Tags and change flags of buildings.
    /// </summary>
    public static class BitTag
    {
        /// <summary>
        /// A ChangedComponent flag: something that buffs the building changed.
        /// </summary>
        public const ulong CHANGED_OTHER_1 = ChangedComponent.ChangedFlags.Proximity;

        public const ulong IS_BUILDING = EntityTagBits.IS_BUILDING;
        public const ulong IS_FINISHED = EntityTagBits.CONSTRUCTED;
        public const ulong NEEDS_ANY = EntityTagBits.NEEDS_ANY;
    }
}

namespace EcsTag.Resource
{
    /// <summary>
    /// The tag word of a resource (vegetation) entity, shown by flag name when debugging.
    /// </summary>
    [Flags]
    public enum DEBUGResourceTags : ulong
    {
        None = 0ul,
        Changed = EntityTagBits.CHANGED,
        Active = EntityTagBits.ACTIVE,
        MarkedForDestruction = EntityTagBits.MARKED_FOR_DESTRUCTION,
        Dirty = EntityTagBits.DIRTY,
        Initialized = EntityTagBits.INITIALIZED,
        Hidden = EntityTagBits.HIDDEN,
        Persistent = EntityTagBits.PERSISTENT,
    }
}
