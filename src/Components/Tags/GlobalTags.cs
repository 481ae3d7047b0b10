// Tag classes the game names from the global namespace (see Components.EntityTagBits).
using Components;
using Leopotam.EcsLite;

/// <summary>
/// Tags of the settler lifecycle timers, growing vegetation, buildings and units. Every value is a
/// bit (or mask) of EntityTagBits.
/// </summary>
public static class Tags
{
    public const ulong ADULT_DEAD = EntityTagBits.DEATH_ADULT;
    public const ulong ADULT_DIED = EntityTagBits.DEATH_ADULT;
    public const ulong Alive = EntityTagBits.ALIVE;
    public const ulong BABY_BORN = EntityTagBits.BIRTH;
    public const ulong SETTLER_COUNT = EntityTagBits.BIRTH;
    public const ulong BEING_REMOVED = EntityTagBits.MARKED_FOR_DESTRUCTION;
    public const ulong BUILDING = EntityTagBits.BUILDING_DEFINITION;
    public const ulong BUILDING_IN_USE = EntityTagBits.ACTIVE;
    public const ulong CALCULATE_TIME = EntityTagBits.TIME_ENABLED;
    public const ulong CHILD = EntityTagBits.CHILD;
    public const ulong SPAWN_CHILD_ENTITY = EntityTagBits.CHILD;
    public const ulong CHILD_ARISE = EntityTagBits.CHILD_TO_ADULT;
    public const ulong CHILD_TO_ADULT = EntityTagBits.CHILD_TO_ADULT;
    public const ulong CHILD_DEAD = EntityTagBits.DEATH_CHILD;
    public const ulong CHILD_DIED = EntityTagBits.DEATH_CHILD;
    public const ulong CONSTRUCTION_IS_FINISHED = EntityTagBits.CONSTRUCTED;
    public const ulong CONSTRUCTION_NECESSITIES_ARE_FULFILLED = EntityTagBits.CONSTRUCTION_NECESSITIES_FULFILLED;
    public const ulong CORPSE = EntityTagBits.REMOVE_CORPSE;
    public const ulong CORPSE_APPEARING = EntityTagBits.REMOVE_CORPSE;
    public const ulong DISABLED_PRODUCTION = EntityTagBits.PRODUCTION_PAUSED;
    public const ulong HAS_CHILD_REQUEST = EntityTagBits.HAS_CHILD_REQUEST;
    public const ulong HAS_ROAD_CONNECTION_TO_TOWNCENTER_REQUESTED = EntityTagBits.ROAD_CONNECTION_REQUESTED;
    public const ulong INTERACTED = EntityTagBits.DESTROYED;

    /// <summary>
    /// The grower exists and is active.
    /// </summary>
    public const ulong IS_CREATED = EntityTagBits.ACTIVE;

    public const ulong IS_PREPARED = EntityTagBits.PREPARED;
    public const ulong PRECALC_AS_INSTANT = EntityTagBits.PRECALC_AS_INSTANT;
    public const ulong PRODUCTION = EntityTagBits.HAS_PRODUCTION;
    public const ulong SPAWN_CHILD_COMPLETED = EntityTagBits.SPAWN_CHILD_COMPLETED;
    public const ulong TAG_MOVING_BY_PLAYER = EntityTagBits.MOVING;
    public const ulong TAG_TRADING = EntityTagBits.ON_TRADE_ROUTE;
    public const ulong TAG_WAITING_BY_PLAYER = EntityTagBits.UNIT_PAUSED;

    /// <summary>
    /// The building runs (its production toggle).
    /// </summary>
    public const ulong UI = EntityTagBits.ACTIVE;

    public const ulong WORLD_OCCUPATION = EntityTagBits.WORLD_OCCUPATION;
}

/// <summary>
/// Constants the ECS filter service names.
/// </summary>
public static class Constants
{
    /// <summary>
    /// Tags of units in the inter world and of buildings in the zone worlds, as the ECS filter
    /// service names them. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class UnitTag
    {
        public const ulong Settler = EntityTagBits.CARRIES_SETTLERS;
        public const ulong Starter = EntityTagBits.STARTER;
        public const ulong Landed = EntityTagBits.LANDED;
        /// <summary>
        /// With Landed, the selected-units filter's tags: the vehicles that the box selection finds
        /// among the landed ones get the selection tag (SelectEntity), so this is that tag.
        /// </summary>
        public const ulong Walking = EntityTagBits.SELECTED;
        public const ulong ResourcesProcessor = EntityTagBits.RESOURCES_PROCESSOR;
        public const ulong RequiredWorker = EntityTagBits.WORKERS_MISSING;
        public const ulong BuildingCanHaveWorkers = EntityTagBits.ACTIVE;
        public const ulong BuildingCompleted = EntityTagBits.CONSTRUCTED;
        public const ulong OperationalDrawWarning = EntityTagBits.OPERATIONAL_DRAW_WARNING;
        public const ulong BuildingUnderConstruction = EntityTagBits.CONSTRUCTION_SITE;
        public const ulong OperationalDrawPaused = EntityTagBits.OPERATIONAL_DRAW_PAUSED;
        public const ulong Blueprint = EntityTagBits.BLUEPRINT;
        public const ulong HiddenByUnplayableEvent = EntityTagBits.HIDDEN;
        public const ulong CreatorBuilding = EntityTagBits.CREATOR_BUILDING;
    }
}

/// <summary>
/// Bit numbers (not masks) of tags, for world.HasTag(entity, (int)EEntityTags.X).
/// </summary>
public enum EEntityTags
{
    SelectedUnits = EntityTagBits.BIT_SELECTED,
}

/// <summary>
/// The entity type: the value in the lowest four bits of an entity's tag word, and the type tests
/// the game runs on an entity.
/// </summary>
public readonly struct EcsEntityType
{
    public const ulong NO_TYPE = EntityTagBits.TYPE_NONE;
    public const ulong STATIC = EntityTagBits.TYPE_STATIC;
    public const ulong VEGETATION = EntityTagBits.TYPE_VEGETATION;
    public const ulong UNIT = EntityTagBits.TYPE_UNIT;
    public const ulong EFFECT = EntityTagBits.TYPE_EFFECT;
    public const ulong ROUTE = EntityTagBits.TYPE_ROUTE;
    public const ulong INTERWORLDOBJECT = EntityTagBits.TYPE_INTERWORLD_OBJECT;
    public const ulong ExplorationFilter = EntityTagBits.TYPE_UNIT | EntityTagBits.EXPLORER;

    /// <summary>
    /// Names of the type values, for debug output.
    /// </summary>
    public static readonly string[] DEBUGONLY_entityType2String =
    {
        "NO_TYPE", "STATIC", "SETTLER", "VEGETATION", "PREVIEW", "UNIT", "EFFECT", "OTHER",
        "ROUTE", "INTERWORLDOBJECT", "TYPE_10", "TYPE_11", "TYPE_12", "TYPE_13", "TYPE_14", "TYPE_15",
    };

    public readonly ulong value;

    private EcsEntityType(ulong value)
    {
        this.value = value;
    }

    /// <summary>
    /// The type held in a tag word (or type value).
    /// </summary>
    public static implicit operator EcsEntityType(ulong tags)
    {
        return new EcsEntityType(tags & EntityTagBits.TYPE_MASK);
    }

    private static ulong TypeOf(EcsWorld world, int entity)
    {
        return world.GetTagMask(entity) & EntityTagBits.TYPE_MASK;
    }

    /// <summary>
    /// A static entity of a zone: a building or one of its construction timers.
    /// </summary>
    public static bool IsBuilding(EcsWorld world, int entity)
    {
        return TypeOf(world, entity) == EntityTagBits.TYPE_STATIC;
    }

    public static bool IsUnit(EcsWorld world, int entity)
    {
        return TypeOf(world, entity) == EntityTagBits.TYPE_UNIT;
    }

    public static bool IsSettler(EcsWorld world, int entity)
    {
        return TypeOf(world, entity) == EntityTagBits.TYPE_SETTLER;
    }

    /// <summary>
    /// The construction (or upgrade) timer entity of a building.
    /// </summary>
    public static bool IsConstructionSite(EcsWorld world, int entity)
    {
        return IsBuilding(world, entity) && world.HasTagAll(entity, EntityTagBits.CONSTRUCTION_SITE);
    }

    /// <summary>
    /// A demolition group of a ruin in the vegetation world (a resource with iterations whose
    /// children are its visual parts).
    /// </summary>
    public static bool IsResourceRuin(EcsWorld world, int entity)
    {
        return TypeOf(world, entity) == EntityTagBits.TYPE_VEGETATION && world.HasTagAll(entity, EntityTagBits.SCRAP);
    }
}
