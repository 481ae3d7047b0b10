namespace Components
{
    /// <summary>
    /// The layout of the 64-bit tag word every entity carries. The lowest four bits hold the entity
    /// type (a value: 0 none, 1 static/building, 2 settler, 3 vegetation, 4 preview, 5 unit,
    /// 6 effect, 7 other: timers and resource slots, 8 route, 9 inter-world object); every other
    /// bit is one flag. Bits 4 to 19 mean the same on every entity. Above them a bit may mean
    /// different things on different kinds of entity, as in the game's own numbers (bit 28 is the
    /// construction start of a building, the plant subtype of vegetation, the adult subtype of a
    /// settler and the explorer flag of a unit). The game's tag classes (EntityTags, TagID, Tags,
    /// ...) all point here.
    /// <para>
    /// Kinds: B zone buildings and their timers, S settlers, U units, T settler zone timers and
    /// resource slots, V vegetation-world entities, P inter-world POIs and effects, M misc-world
    /// previews; no letter: every kind.
    /// </para>
    /// <para>
    /// The zone buildings use more distinct tags than the word holds: 20 bits are fixed by the
    /// game's numbers, 16 are shared by every kind, and the tags named on buildings need about 90
    /// more. Tags marked * are set by no code (only tested or cleared), and share bits 20 to 26
    /// with each other; every tag some code sets has a bit of its own on its kind. The entity
    /// definitions set some of them (bits 20 and 23 to 26: STORAGE, USE_INVENTORY, HARVESTER,
    /// STRUCTURE on buildings), so a tag that is only tested sits on bit 21 or 22, which no definition sets.
    /// </para>
    /// <code>
    ///    4: CHANGED
    ///    5: ACTIVE (TIME_ENABLED)
    ///    6: SELECTED
    ///    7: MARKED_FOR_DESTRUCTION
    ///    8: LANDED(BU)
    ///    9: TIMER_PAUSED
    ///   10: DIRTY
    ///   11: HIDDEN
    ///   12: MOVING
    ///   13: PATH_TARGET_REACHED
    ///   14: RENDERER_VISIBLE
    ///   15: DESTROYED
    ///   16: INITIALIZED
    ///   17: NEEDS_INITIALIZING
    ///   18: FINISHED
    ///   19: TEMPORARY
    ///   20: DONT_CREATE_GAMEOBJECTS*, STARTUP_ANIMATED*, HEBBUSH(BV)*, VEGETATION_FLAG(BV)*, HOUSE(B)*, PRODUCTION_LIMITED_DONE(B)*, SAVEGAME_PLACEHOLDER(B)*, VANISH(B)*
    ///   21: SELECTABLE_OBJECT*, USE_ZONE_COLOR*, UNCLAIMABLE(BTV)*, INTERACTIVE(BV)*, ABANDONED(B)*, CREATOR_BUILDING(B)*, MAIN_NAV_GRAPH_CHECK(B)*, OPERATIONAL_DRAW_WARNING(B)*, PRODUCTION_QUEUE_REFILLING(B)*, SAWMILL(B)*, WORKING_CHANGED(B)*
    ///   22: IN_RUNNING_TIMELAPSE*, SPAWN_POOLED_INSTANTLY*, BERRY_BUSH(BV)*, BUILDING_STATE(B)*, CONSUMES(B)*, DEPRECATED_BUILDING(B)*, MANUAL_PRODUCTION(B)*, OPERATIONAL_DRAW_PAUSED(B)*, PRODUCING(B)*, PRODUCTION_SPEED_BUFF(B)*, RUBBLE(B)*, SPAWN_BLOCKED(B)*, SPAWN_ENTITY(B)*, WORKING_ON_CURRENT_PRODUCTION(B)*
    ///   23: SIMPLIFIED_INITIALIZATION*, BUSH(BV)*, COARSE_GRID_OUTLINE(B)*, ENTITY_REQUIREMENTS_DONE(B)*, NEW_PRODUCTION(B)*, START_BUILDING(B)*, WORLD_OCCUPATION(B)*
    ///   24: COLONIST_ACCESSIBLE(BV)*, NUT_BUSH(BV)*, CONNECTED_TO_TOWN_CENTER(B)*, FALLBACK_BUILDING_TYPE(B)*, REQUEST_LOGISTIC_TRANSIT(B)*, STORAGE(B)*
    ///   25: ENTITY_REQUIREMENTS(BV)*, SEEKING_PATH(BS)*, HARVESTER(B)*, STORAGE_INIT_STEP2(B)*
    ///   26: GRAPHICS_SET_PREFAB*, HAS_ITERATIONS(BV)*, STRUCTURE(BV)*, USE_INVENTORY(B)*
    ///   27: HAS_PRODUCTION(B)
    ///   28: ADULT(S), CONSTRUCTION_STARTED(B), EXPEDITION_ASSET(P), EXPLORER(U), PLANT(V)
    ///   29: CONSTRUCTED(B), TREE(V)
    ///   30: SCRAP(BVP)
    ///   31: UNDER_CONSTRUCTION(B), UNIT_PAUSED(U)
    ///   32: DEMOLISH(B)
    ///   33: STORAGE_INIT_STEP1(B)
    ///   34: TAKE_INPUTS(B)
    ///   35: IDLE(B)
    ///   36: CORPSE(V), SPAWN_STAGE_RUNNING(B)
    ///   37: PRODUCTION_FINISHED(B)
    ///   38: WORKERS_MISSING(B)
    ///   39: PRODUCTION_PAUSED(B)
    ///   40: NO_WORKERS(B)
    ///   41: UPGRADING(B)
    ///   42: DECONSTRUCTING(B)
    ///   43: SPAWN_STAGE_FINISHED(B)
    ///   44: NEEDS_RESOURCES(B), WALKING(U)*
    ///   45: NEEDS_ENTITIES(B), VEHICLE(U)*
    ///   46: LIMIT_REACHED(B), TRANSPORTER(U)*, TREE_GROWING(V)*
    ///   47: CONSTRUCTION_SITE(B), SPAWN_CHILD_COMPLETED(V)*, TRADE_ROUTE_ENTITY(U)*
    ///   48: RESOURCE_REFERENCE(V)*, STARTER(U)*, UPGRADE_REQUESTED(B)
    ///   49: BUILDING_DEFINITION(B), RESOURCES_PROCESSOR(U)*, RESOURCE_NODE(V)*
    ///   50: PATHFIND(U)*, REPRODUCTION_ORIGIN(V)*, REQUEST_BUILDING_FLUFF(B)
    ///   51: BLUEPRINT(B), ON_TRADE_ROUTE(U)*, ORE(V)*
    ///   52: CONSTRUCTION_PAUSED(B), MOVING_TO_POI_INTERACTION(U)*, NEEDS_ITERATION_CHECK(V)*
    ///   53: FIRST_PERSON_HUMAN(U)*, NATURE_QUERY(V)*, PRIORITY(B), VISUALS_MORPH_REQUIRE_INIT(S)*
    ///   54: DRONE(U)*, HARVESTABLE(V)*, PRODUCTION_ON_HOLD(B), VISUALS_IN_INVENTORY(S)*
    ///   55: AGGRESSIVE(V)*, CARRIES_SETTLERS(U)*, NEEDS_RECIPE_ELEMENT_INITIALIZATION(B), STUCK(S)*
    ///   56: BANDIT(U)*, REQUEST_PATH(S)*, RESPAWN_DESTROYED_CHILD(V)
    ///   57: PATHFINDER(SU)*, PREPARED(V), CONSTRUCTION_NECESSITIES_FULFILLED(B), REGULAR_BUILDING(B), ROAD_CONNECTION_REQUESTED(B)
    ///   58: NAVMESH_NOT_AVAILABLE(SU)*, HAS_PRODUCTION_PIPELINE(B), PRECALC_AS_INSTANT(V), REMOVE_CORPSE(T)
    ///   59: INITIAL_HEALTH_VALUES(UP)*, DESTROY_ON_TIMER_END(T), HAS_CHILD_REQUEST(V), HAS_PRODUCED(B), JUST_ARRIVED(S)*
    ///   60: BUFF_PROXIMITY(B), COMPLEX_MESH_RENDERING(V), DEATH_CHILD(T), IMPORTANT_FOR_SETTLER_COUNT(S)*, TRANSFORM_DRIVEN(U)
    ///   61: ALIVE(S)*, BUFF_HOUSING_PROXIMITY(B), CHILD(V), CUTSCENE_LOCAL(U), DEATH_ADULT(T)
    ///   62: ALL_RESOURCE_REQUIREMENTS_DONE(B), AUDIO_SOURCE_ATTACHED(U), AUTO_DESTROY_TREE(V), CHILD_TO_ADULT(T), SEARCH_FOR_ENTITY_TARGET(S), SELECTED_CITY(P)*
    ///   63: ZONE_OBJECT(BV), ACTIVE_EFFECT(P), AUDIO_DRIVING(U), BIRTH(T), CONSTRUCTION_JOB_LOCK(S), IN_CURRENT_ZONE(M)
    /// </code>
    /// </summary>
    public static class EntityTagBits
    {
        public const ulong TYPE_MASK = 15ul;
        public const ulong TYPE_NONE = 0ul;
        public const ulong TYPE_STATIC = 1ul;
        public const ulong TYPE_SETTLER = 2ul;
        public const ulong TYPE_VEGETATION = 3ul;
        public const ulong TYPE_PREVIEW = 4ul;
        public const ulong TYPE_UNIT = 5ul;
        public const ulong TYPE_EFFECT = 6ul;
        public const ulong TYPE_OTHER = 7ul;
        public const ulong TYPE_ROUTE = 8ul;
        public const ulong TYPE_INTERWORLD_OBJECT = 9ul;

        public const int BIT_MARKED_FOR_DESTRUCTION = 7;
        public const int BIT_SELECTED = 6;
        public const int BIT_SPAWN_POOLED_INSTANTLY = 22;
        public const int BIT_TIMER_PAUSED = 9;
        /// <summary>
        /// The TimerSystem's marks (EntityTag): every timer that runs out gets HAS_PRODUCED (no
        /// system deletes it for that; the destroy tag is MARKED_FOR_DESTRUCTION), a timer that
        /// pauses on finish gets PRODUCTION_FINISHED and runs again once that is removed.
        /// </summary>
        public const int BIT_TIMER_RAN_OUT = 59;
        public const int BIT_TIMER_PAUSED_ON_FINISH = 37;
        public const int BIT_TIME_ENABLED = 5;

        /// <summary>
        /// Something on the entity changed (data subscriptions); cleared every tick. Means the same
        /// on every entity.
        /// </summary>
        public const ulong CHANGED = 1ul << 4;

        /// <summary>
        /// The entity is active / running (set on creation when active). Means the same on every
        /// entity.
        /// </summary>
        public const ulong ACTIVE = 1ul << 5;

        /// <summary>
        /// Selected by the player. Means the same on every entity.
        /// </summary>
        public const ulong SELECTED = 1ul << BIT_SELECTED;

        /// <summary>
        /// Destroyed by DestroyEntitySystem at the end of the tick. Means the same on every entity.
        /// </summary>
        public const ulong MARKED_FOR_DESTRUCTION = 1ul << BIT_MARKED_FOR_DESTRUCTION;

        /// <summary>
        /// The TimerSystem advances the timers of active entities: ACTIVE, as the game's numbers
        /// have it (the convert systems' buildings run their timer with nothing but it, the
        /// construction start copies the building's ACTIVE to its timer). Means the same on every
        /// entity.
        /// </summary>
        public const ulong TIME_ENABLED = 1ul << BIT_TIME_ENABLED;

        /// <summary>
        /// The TimerService's pause tag (512); the construction and upgrade process steps set it on
        /// timers that wait for builders and clear it on those that run without. The TimerSystem
        /// does not read it. Means the same on every entity.
        /// </summary>
        public const ulong TIMER_PAUSED = 1ul << BIT_TIMER_PAUSED;

        /// <summary>
        /// Created this tick (init systems pick it up); cleared at the end of every tick. Means the
        /// same on every entity.
        /// </summary>
        public const ulong DIRTY = 1ul << 10;

        /// <summary>
        /// Hidden visual. Means the same on every entity.
        /// </summary>
        public const ulong HIDDEN = 1ul << 11;

        /// <summary>
        /// A unit or settler is moving along a path. Means the same on every entity.
        /// </summary>
        public const ulong MOVING = 1ul << 12;

        /// <summary>
        /// A path was finished this iteration; cleared before pathfinding runs. Means the same on
        /// every entity.
        /// </summary>
        public const ulong PATH_TARGET_REACHED = 1ul << 13;

        /// <summary>
        /// The renderer lies in a visible coarse-grid cell. Means the same on every entity.
        /// </summary>
        public const ulong RENDERER_VISIBLE = 1ul << 14;

        /// <summary>
        /// Destroyed but kept (removed interactables); effects and navmesh cuts are off. Means the
        /// same on every entity.
        /// </summary>
        public const ulong DESTROYED = 1ul << 15;

        /// <summary>
        /// The entity's visuals/state were initialised. Means the same on every entity.
        /// </summary>
        public const ulong INITIALIZED = 1ul << 16;

        /// <summary>
        /// Loaded from a savegame and must be set up again; cleared at the end of the tick. Means
        /// the same on every entity.
        /// </summary>
        public const ulong NEEDS_INITIALIZING = 1ul << 17;

        /// <summary>
        /// Set by a finishing timer on the entity it works for, until the system handling it
        /// removes it. Means the same on every entity.
        /// </summary>
        public const ulong FINISHED = 1ul << 18;

        /// <summary>
        /// Temporary entity, deleted when a savegame is loaded. Means the same on every entity.
        /// </summary>
        public const ulong TEMPORARY = 1ul << 19;

        /// <summary>
        /// No game objects are created for its visuals. Means the same on every entity. No code
        /// sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong DONT_CREATE_GAMEOBJECTS = 1ul << 20;

        /// <summary>
        /// A hebbush. Used on zone buildings and their construction/upgrade timers,
        /// vegetation-world entities. No code sets it; it shares its bit with other such tags (see
        /// the layout above).
        /// </summary>
        public const ulong HEBBUSH = 1ul << 20;

        /// <summary>
        /// A citizen house. Used on zone buildings and their construction/upgrade timers. No code
        /// sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong HOUSE = 1ul << 20;

        /// <summary>
        /// A limited production reached its amount. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong PRODUCTION_LIMITED_DONE = 1ul << 20;

        /// <summary>
        /// Kept for savegame compatibility. Used on zone buildings and their construction/upgrade
        /// timers. No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong SAVEGAME_PLACEHOLDER = 1ul << 20;

        /// <summary>
        /// Plays its start-up animation; effects wait. Means the same on every entity. No code sets
        /// it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong STARTUP_ANIMATED = 1ul << 20;

        /// <summary>
        /// Vanishes without giving back its ground. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong VANISH = 1ul << 20;

        /// <summary>
        /// Vegetation. Used on zone buildings and their construction/upgrade timers,
        /// vegetation-world entities. No code sets it; it shares its bit with other such tags (see
        /// the layout above).
        /// </summary>
        public const ulong VEGETATION_FLAG = 1ul << 20;

        /// <summary>
        /// Abandoned. Used on zone buildings and their construction/upgrade timers. No code sets
        /// it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong ABANDONED = 1ul << 21;

        /// <summary>
        /// A building that creates other buildings. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong CREATOR_BUILDING = 1ul << 21;

        /// <summary>
        /// Interactive. Used on zone buildings and their construction/upgrade timers,
        /// vegetation-world entities. No code sets it; it shares its bit with other such tags (see
        /// the layout above).
        /// </summary>
        public const ulong INTERACTIVE = 1ul << 21;

        /// <summary>
        /// Waits for the main navigation graph check. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong MAIN_NAV_GRAPH_CHECK = 1ul << 21;

        /// <summary>
        /// The manual production queue is refilled. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong PRODUCTION_QUEUE_REFILLING = 1ul << 21;

        /// <summary>
        /// A sawmill. Used on zone buildings and their construction/upgrade timers. No code sets
        /// it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong SAWMILL = 1ul << 21;

        /// <summary>
        /// Selectable object (gets SEL without becoming the single selection). Means the same on
        /// every entity. No code sets it; it shares its bit with other such tags (see the layout
        /// above).
        /// </summary>
        public const ulong SELECTABLE_OBJECT = 1ul << 21;

        /// <summary>
        /// Cannot be claimed by a building's area. Used on zone buildings and their
        /// construction/upgrade timers, settler zone timers and resource slots, vegetation-world
        /// entities. No code sets it; it shares its bit with other such tags (see the layout
        /// above).
        /// </summary>
        public const ulong UNCLAIMABLE = 1ul << 21;

        /// <summary>
        /// Drawn in the zone colour instead of highlighting. Means the same on every entity. No
        /// code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong USE_ZONE_COLOR = 1ul << 21;

        /// <summary>
        /// Its working state changed. Used on zone buildings and their construction/upgrade timers.
        /// No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong WORKING_CHANGED = 1ul << 21;

        /// <summary>
        /// A berry bush. Used on zone buildings and their construction/upgrade timers,
        /// vegetation-world entities. No code sets it; it shares its bit with other such tags (see
        /// the layout above).
        /// </summary>
        public const ulong BERRY_BUSH = 1ul << 22;

        /// <summary>
        /// A building state that keeps the resource cleaner away. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong BUILDING_STATE = 1ul << 22;

        /// <summary>
        /// A deprecated building. Used on zone buildings and their construction/upgrade timers. No
        /// code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong DEPRECATED_BUILDING = 1ul << 22;

        /// <summary>
        /// Holds a spawner back from starting its next spawn. Used on zone buildings. No code sets
        /// it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong SPAWN_BLOCKED = 1ul << 22;

        /// <summary>
        /// Produces what the player queues. Used on zone buildings and their construction/upgrade
        /// timers. No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong MANUAL_PRODUCTION = 1ul << 22;

        /// <summary>
        /// Gives or gets the production speed buff. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong PRODUCTION_SPEED_BUFF = 1ul << 22;

        /// <summary>
        /// A building that spawns entities. Used on zone buildings and their construction/upgrade
        /// timers. No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong SPAWN_ENTITY = 1ul << 22;

        /// <summary>
        /// Spawned from the pool at once. Means the same on every entity. No code sets it; it
        /// shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong SPAWN_POOLED_INSTANTLY = 1ul << BIT_SPAWN_POOLED_INSTANTLY;

        /// <summary>
        /// Works on the current element of its queue. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong WORKING_ON_CURRENT_PRODUCTION = 1ul << 22;

        /// <summary>
        /// A bush. Used on zone buildings and their construction/upgrade timers, vegetation-world
        /// entities. No code sets it; it shares its bit with other such tags (see the layout
        /// above).
        /// </summary>
        public const ulong BUSH = 1ul << 23;

        /// <summary>
        /// Outlined on the coarse grid. Used on zone buildings and their construction/upgrade
        /// timers. No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong COARSE_GRID_OUTLINE = 1ul << 23;

        /// <summary>
        /// Every entity requirement is met. Used on zone buildings and their construction/upgrade
        /// timers. No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong ENTITY_REQUIREMENTS_DONE = 1ul << 23;

        /// <summary>
        /// Placed in the zone / landed unit. Used on zone buildings and their construction/upgrade
        /// timers, units. No code sets it: the vehicles' entity definitions carry it.
        /// </summary>
        public const ulong LANDED = 1ul << 8;

        /// <summary>
        /// A production that has not produced yet. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong NEW_PRODUCTION = 1ul << 23;

        /// <summary>
        /// A regular building: the ground plane system writes its ground. Used on zone buildings;
        /// the building definitions set it, with the road connection request (bit 57).
        /// </summary>
        public const ulong REGULAR_BUILDING = 1ul << 57;

        /// <summary>
        /// Re-initialise from the entity definition. Means the same on every entity. No code sets
        /// it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong SIMPLIFIED_INITIALIZATION = 1ul << 23;

        /// <summary>
        /// One of the zone's start buildings. Used on zone buildings and their construction/upgrade
        /// timers. No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong START_BUILDING = 1ul << 23;

        /// <summary>
        /// Occupies ground in the zone. Used on zone buildings and their construction/upgrade
        /// timers. No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong WORLD_OCCUPATION = 1ul << 23;

        /// <summary>
        /// Reachable by colonists. Used on zone buildings and their construction/upgrade timers,
        /// vegetation-world entities. No code sets it; it shares its bit with other such tags (see
        /// the layout above).
        /// </summary>
        public const ulong COLONIST_ACCESSIBLE = 1ul << 24;

        /// <summary>
        /// Connected to the town center by road. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong CONNECTED_TO_TOWN_CENTER = 1ul << 24;

        /// <summary>
        /// Uses the fallback building type. Used on zone buildings and their construction/upgrade
        /// timers. No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong FALLBACK_BUILDING_TYPE = 1ul << 24;

        /// <summary>
        /// A nut bush. Used on zone buildings and their construction/upgrade timers,
        /// vegetation-world entities. No code sets it; it shares its bit with other such tags (see
        /// the layout above).
        /// </summary>
        public const ulong NUT_BUSH = 1ul << 24;

        /// <summary>
        /// Draws its paused state in the world view. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong OPERATIONAL_DRAW_PAUSED = 1ul << 22;

        /// <summary>
        /// Asks for logistic transit. Used on zone buildings and their construction/upgrade timers.
        /// No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong REQUEST_LOGISTIC_TRANSIT = 1ul << 24;

        /// <summary>
        /// A storage building. Used on zone buildings and their construction/upgrade timers. No
        /// code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong STORAGE = 1ul << 24;

        /// <summary>
        /// Everything its construction needs is there. Used on zone buildings; the building
        /// definitions set it, with the road connection request (bit 57).
        /// </summary>
        public const ulong CONSTRUCTION_NECESSITIES_FULFILLED = 1ul << 57;

        /// <summary>
        /// Counts as an entity requirement target. Used on zone buildings and their
        /// construction/upgrade timers, vegetation-world entities. No code sets it; it shares its
        /// bit with other such tags (see the layout above).
        /// </summary>
        public const ulong ENTITY_REQUIREMENTS = 1ul << 25;

        /// <summary>
        /// A harvester (clears the vegetation under it). Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong HARVESTER = 1ul << 25;

        /// <summary>
        /// Part of a running timelapse. Means the same on every entity. No code sets it; it shares
        /// its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong IN_RUNNING_TIMELAPSE = 1ul << 22;

        /// <summary>
        /// Draws its warning in the world view. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong OPERATIONAL_DRAW_WARNING = 1ul << 21;

        /// <summary>
        /// A road connection to the town center was requested (the road connection system checks
        /// it). Used on zone buildings; the building definitions set it.
        /// </summary>
        public const ulong ROAD_CONNECTION_REQUESTED = 1ul << 57;

        /// <summary>
        /// Seeking a path. Used on zone buildings and their construction/upgrade timers, settlers.
        /// No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong SEEKING_PATH = 1ul << 25;

        /// <summary>
        /// Second registration step of a storage. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong STORAGE_INIT_STEP2 = 1ul << 25;

        /// <summary>
        /// The building consumes resources. Used on zone buildings and their construction/upgrade
        /// timers. No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong CONSUMES = 1ul << 22;

        /// <summary>
        /// Graphics were set from a prefab. Means the same on every entity. No code sets it; it
        /// shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong GRAPHICS_SET_PREFAB = 1ul << 26;

        /// <summary>
        /// Has iterations to consume. Used on zone buildings and their construction/upgrade timers,
        /// vegetation-world entities. No code sets it; it shares its bit with other such tags (see
        /// the layout above).
        /// </summary>
        public const ulong HAS_ITERATIONS = 1ul << 26;

        /// <summary>
        /// The building is producing / working. Used on zone buildings and their
        /// construction/upgrade timers. No code sets it; it shares its bit with other such tags
        /// (see the layout above).
        /// </summary>
        public const ulong PRODUCING = 1ul << 22;

        /// <summary>
        /// Rubble. Used on zone buildings and their construction/upgrade timers. No code sets it;
        /// it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong RUBBLE = 1ul << 22;

        /// <summary>
        /// A structure. Used on zone buildings and their construction/upgrade timers,
        /// vegetation-world entities. No code sets it: the building definitions carry it (the zone
        /// queries and the building amount count only structures); it shares its bit with other
        /// such tags (see the layout above).
        /// </summary>
        public const ulong STRUCTURE = 1ul << 26;

        /// <summary>
        /// Uses the zone inventory. Used on zone buildings and their construction/upgrade timers.
        /// No code sets it; it shares its bit with other such tags (see the layout above).
        /// </summary>
        public const ulong USE_INVENTORY = 1ul << 26;

        /// <summary>
        /// A production building (convert buildings from their definition, consume buildings when
        /// set up): the production finish delivers its output. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong HAS_PRODUCTION = 1ul << 27;

        /// <summary>
        /// A construction or destruction timer works on the building. Used on zone buildings and
        /// their construction/upgrade timers.
        /// </summary>
        public const ulong CONSTRUCTION_STARTED = 1ul << 28;

        /// <summary>
        /// Unit is an explorer of the running expedition. Used on units.
        /// </summary>
        public const ulong EXPLORER = 1ul << 28;

        /// <summary>
        /// Construction finished (on construction timers: the timer shows progress). Used on zone
        /// buildings and their construction/upgrade timers.
        /// </summary>
        public const ulong CONSTRUCTED = 1ul << 29;

        /// <summary>
        /// Vegetation subtype tree. Used on vegetation-world entities.
        /// </summary>
        public const ulong TREE = 1ul << 29;

        /// <summary>
        /// Vegetation subtype scrap: ruin demolition groups and their visual parts. Used on zone
        /// buildings and their construction/upgrade timers, vegetation-world entities, inter-world
        /// POIs and effects.
        /// </summary>
        public const ulong SCRAP = 1ul << 30;

        /// <summary>
        /// The building is being built. Used on zone buildings and their construction/upgrade
        /// timers.
        /// </summary>
        public const ulong UNDER_CONSTRUCTION = 1ul << 31;

        /// <summary>
        /// The unit waits (trade route paused). Used on units.
        /// </summary>
        public const ulong UNIT_PAUSED = 1ul << 31;

        /// <summary>
        /// Demolition requested / in progress. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong DEMOLISH = 1ul << 32;

        /// <summary>
        /// The storage was registered with the zone inventory. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong STORAGE_INIT_STEP1 = 1ul << 33;

        /// <summary>
        /// A producer takes the inputs of its next cycle; set with the delivery of an output, so
        /// that it is delivered once. Used on zone buildings and their construction/upgrade timers.
        /// </summary>
        public const ulong TAKE_INPUTS = 1ul << 34;

        /// <summary>
        /// A cell production without cells has nothing to do; the convert prepare step waits. Used
        /// on zone buildings and their construction/upgrade timers.
        /// </summary>
        public const ulong IDLE = 1ul << 35;

        /// <summary>
        /// A settler corpse in the vegetation world. Used on vegetation-world entities.
        /// </summary>
        public const ulong CORPSE = 1ul << 36;

        /// <summary>
        /// A spawner's spawn is running. Used on zone buildings and their construction/upgrade
        /// timers.
        /// </summary>
        public const ulong SPAWN_STAGE_RUNNING = 1ul << 36;

        /// <summary>
        /// A production cycle finished: the TimerSystem's mark of a timer that pauses on finish.
        /// The timer stands until the mark is removed (the convert prepare step; the spawn start
        /// step as it restarts the timer; the limited production finish step after handing the
        /// output over); the spawn and production finish steps wait for it. Used on zone
        /// buildings and their construction/upgrade timers.
        /// </summary>
        public const ulong PRODUCTION_FINISHED = 1ul << 37;

        /// <summary>
        /// Fewer workers than the target. Used on zone buildings and their construction/upgrade
        /// timers.
        /// </summary>
        public const ulong WORKERS_MISSING = 1ul << 38;

        /// <summary>
        /// Production disabled. Used on zone buildings and their construction/upgrade timers.
        /// </summary>
        public const ulong PRODUCTION_PAUSED = 1ul << 39;

        /// <summary>
        /// No worker at all. Used on zone buildings and their construction/upgrade timers.
        /// </summary>
        public const ulong NO_WORKERS = 1ul << 40;

        /// <summary>
        /// An upgrade is running. Used on zone buildings and their construction/upgrade timers.
        /// </summary>
        public const ulong UPGRADING = 1ul << 41;

        /// <summary>
        /// The construction is being reverted (the timer runs backwards). Used on zone buildings
        /// and their construction/upgrade timers.
        /// </summary>
        public const ulong DECONSTRUCTING = 1ul << 42;

        /// <summary>
        /// A spawner finished a spawn. Used on zone buildings and their construction/upgrade
        /// timers.
        /// </summary>
        public const ulong SPAWN_STAGE_FINISHED = 1ul << 43;

        /// <summary>
        /// Requirement: resources missing. Used on zone buildings and their construction/upgrade
        /// timers.
        /// </summary>
        public const ulong NEEDS_RESOURCES = 1ul << 44;

        /// <summary>
        /// Walks instead of driving. Used on units.
        /// </summary>
        public const ulong WALKING = 1ul << 44;

        /// <summary>
        /// Requirement: entities in the area missing / cannot spawn. Used on zone buildings and
        /// their construction/upgrade timers.
        /// </summary>
        public const ulong NEEDS_ENTITIES = 1ul << 45;

        /// <summary>
        /// A vehicle. Used on units.
        /// </summary>
        public const ulong VEHICLE = 1ul << 45;

        /// <summary>
        /// Requirement: limit reached. Used on zone buildings and their construction/upgrade
        /// timers.
        /// </summary>
        public const ulong LIMIT_REACHED = 1ul << 46;

        /// <summary>
        /// Transports goods. Used on units. No code sets it: the vehicles' entity definitions carry
        /// it, and TradeRouteSystem_Process takes only vehicles that carry it.
        /// </summary>
        public const ulong TRANSPORTER = 1ul << 46;

        /// <summary>
        /// A growing tree. Used on vegetation-world entities.
        /// </summary>
        public const ulong TREE_GROWING = 1ul << 46;

        /// <summary>
        /// The entity is a construction site (construction/upgrade timer). Used on zone buildings
        /// and their construction/upgrade timers.
        /// </summary>
        public const ulong CONSTRUCTION_SITE = 1ul << 47;

        /// <summary>
        /// Finished spawning its child. Used on vegetation-world entities.
        /// </summary>
        public const ulong SPAWN_CHILD_COMPLETED = 1ul << 47;

        /// <summary>
        /// Can serve a trade route. Used on units.
        /// </summary>
        public const ulong TRADE_ROUTE_ENTITY = 1ul << 47;

        /// <summary>
        /// A resource reference for queries. Used on vegetation-world entities.
        /// </summary>
        public const ulong RESOURCE_REFERENCE = 1ul << 48;

        /// <summary>
        /// One of the starting units. Used on units.
        /// </summary>
        public const ulong STARTER = 1ul << 48;

        /// <summary>
        /// The player asked for an upgrade (its costs are paid); the upgrade start takes it up.
        /// Used on zone buildings.
        /// </summary>
        public const ulong UPGRADE_REQUESTED = 1ul << 48;

        /// <summary>
        /// Created from a building definition. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong BUILDING_DEFINITION = 1ul << 49;

        /// <summary>
        /// Processes resources. Used on units.
        /// </summary>
        public const ulong RESOURCES_PROCESSOR = 1ul << 49;

        /// <summary>
        /// A resource node. Used on vegetation-world entities.
        /// </summary>
        public const ulong RESOURCE_NODE = 1ul << 49;

        /// <summary>
        /// The explorer's pathfinding is in charge. Used on units.
        /// </summary>
        public const ulong PATHFIND = 1ul << 50;

        /// <summary>
        /// An origin of reproduction. Used on vegetation-world entities.
        /// </summary>
        public const ulong REPRODUCTION_ORIGIN = 1ul << 50;

        /// <summary>
        /// The building asked for settlers to show work around it. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong REQUEST_BUILDING_FLUFF = 1ul << 50;

        /// <summary>
        /// A blueprint waiting for its construction resources. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong BLUEPRINT = 1ul << 51;

        /// <summary>
        /// Serves a trade route. Used on units.
        /// </summary>
        public const ulong ON_TRADE_ROUTE = 1ul << 51;

        /// <summary>
        /// Ore. Used on vegetation-world entities.
        /// </summary>
        public const ulong ORE = 1ul << 51;

        /// <summary>
        /// Construction paused. Used on zone buildings and their construction/upgrade timers.
        /// </summary>
        public const ulong CONSTRUCTION_PAUSED = 1ul << 52;

        /// <summary>
        /// Walks to a POI interaction. Used on units.
        /// </summary>
        public const ulong MOVING_TO_POI_INTERACTION = 1ul << 52;

        /// <summary>
        /// Its iterations are checked. Used on vegetation-world entities.
        /// </summary>
        public const ulong NEEDS_ITERATION_CHECK = 1ul << 52;

        /// <summary>
        /// An explorer on foot. Used on units.
        /// </summary>
        public const ulong FIRST_PERSON_HUMAN = 1ul << 53;

        /// <summary>
        /// Found by nature requirement queries. Used on vegetation-world entities.
        /// </summary>
        public const ulong NATURE_QUERY = 1ul << 53;

        /// <summary>
        /// Gets workers first. Used on zone buildings and their construction/upgrade timers.
        /// </summary>
        public const ulong PRIORITY = 1ul << 53;

        /// <summary>
        /// Its attachment visuals are set up again. Used on settlers.
        /// </summary>
        public const ulong VISUALS_MORPH_REQUIRE_INIT = 1ul << 53;

        /// <summary>
        /// A drone explorer. Used on units.
        /// </summary>
        public const ulong DRONE = 1ul << 54;

        /// <summary>
        /// Harvestable (sticks, wheat, mushrooms, ...). Used on vegetation-world entities.
        /// </summary>
        public const ulong HARVESTABLE = 1ul << 54;

        /// <summary>
        /// The output does not fit into the zone inventory. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong PRODUCTION_ON_HOLD = 1ul << 54;

        /// <summary>
        /// Shows the mesh it carries at the end of its way. Used on settlers.
        /// </summary>
        public const ulong VISUALS_IN_INVENTORY = 1ul << 54;

        /// <summary>
        /// Aggressive nature. Used on vegetation-world entities.
        /// </summary>
        public const ulong AGGRESSIVE = 1ul << 55;

        /// <summary>
        /// A vehicle carrying settlers. Used on units.
        /// </summary>
        public const ulong CARRIES_SETTLERS = 1ul << 55;

        /// <summary>
        /// The current recipe or spawn element is set up again. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong NEEDS_RECIPE_ELEMENT_INITIALIZATION = 1ul << 55;

        /// <summary>
        /// Stuck on its way. Used on settlers.
        /// </summary>
        public const ulong STUCK = 1ul << 55;

        /// <summary>
        /// A bandit unit. Used on units.
        /// </summary>
        public const ulong BANDIT = 1ul << 56;

        /// <summary>
        /// A settler figure that walks paths. Used on settlers. No code sets it: the adult settlers'
        /// entity definitions carry it, and SettlerVisualsSystem_Init counts the figures by it.
        /// </summary>
        public const ulong REQUEST_PATH = 1ul << 56;

        /// <summary>
        /// Respawns a destroyed child. Used on vegetation-world entities.
        /// </summary>
        public const ulong RESPAWN_DESTROYED_CHILD = 1ul << 56;

        /// <summary>
        /// A pathfinder. Used on settlers, units.
        /// </summary>
        public const ulong PATHFINDER = 1ul << 57;

        /// <summary>
        /// A new grower got its start values. Used on vegetation-world entities.
        /// </summary>
        public const ulong PREPARED = 1ul << 57;

        /// <summary>
        /// A production cycle was started on the producer. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong HAS_PRODUCTION_PIPELINE = 1ul << 58;

        /// <summary>
        /// No navmesh for the pathfinder. Used on settlers, units.
        /// </summary>
        public const ulong NAVMESH_NOT_AVAILABLE = 1ul << 58;

        /// <summary>
        /// Grows instantly (precalculated). Used on vegetation-world entities.
        /// </summary>
        public const ulong PRECALC_AS_INSTANT = 1ul << 58;

        /// <summary>
        /// The zone's corpse removal timer fired. Used on settler zone timers and resource slots.
        /// </summary>
        public const ulong REMOVE_CORPSE = 1ul << 58;

        /// <summary>
        /// The timer entity is destroyed when its timer ends. Used on settler zone timers and
        /// resource slots.
        /// </summary>
        public const ulong DESTROY_ON_TIMER_END = 1ul << 59;

        /// <summary>
        /// A grown plant asks to spawn a child. Used on vegetation-world entities.
        /// </summary>
        public const ulong HAS_CHILD_REQUEST = 1ul << 59;

        /// <summary>
        /// A timer of the building ran out (the TimerSystem's mark) or a requirement was added: the
        /// production finish delivers the output and removes it, the resource requirements system
        /// takes the resources the building waits for. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong HAS_PRODUCED = 1ul << 59;

        /// <summary>
        /// Health still has its initial values. Used on units, inter-world POIs and effects.
        /// </summary>
        public const ulong INITIAL_HEALTH_VALUES = 1ul << 59;

        /// <summary>
        /// Arrived at its target. Used on settlers.
        /// </summary>
        public const ulong JUST_ARRIVED = 1ul << 59;

        /// <summary>
        /// The building gets a proximity buff. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong BUFF_PROXIMITY = 1ul << 60;

        /// <summary>
        /// Drawn with the complex mesh renderer. Used on vegetation-world entities.
        /// </summary>
        public const ulong COMPLEX_MESH_RENDERING = 1ul << 60;

        /// <summary>
        /// The zone's child death timer fired. Used on settler zone timers and resource slots.
        /// </summary>
        public const ulong DEATH_CHILD = 1ul << 60;

        /// <summary>
        /// Counts for the settler count. Used on settlers.
        /// </summary>
        public const ulong IMPORTANT_FOR_SETTLER_COUNT = 1ul << 60;

        /// <summary>
        /// Its transform is driven directly. Used on units.
        /// </summary>
        public const ulong TRANSFORM_DRIVEN = 1ul << 60;

        /// <summary>
        /// Alive (has health). Used on settlers.
        /// </summary>
        public const ulong ALIVE = 1ul << 61;

        /// <summary>
        /// The building gets a housing proximity buff. Used on zone buildings and their
        /// construction/upgrade timers.
        /// </summary>
        public const ulong BUFF_HOUSING_PROXIMITY = 1ul << 61;

        /// <summary>
        /// A child spawned by a grown plant (it grows itself). Used on vegetation-world entities.
        /// </summary>
        public const ulong CHILD = 1ul << 61;

        /// <summary>
        /// Moved by a POI cutscene. Used on units.
        /// </summary>
        public const ulong CUTSCENE_LOCAL = 1ul << 61;

        /// <summary>
        /// The zone's adult death timer fired. Used on settler zone timers and resource slots.
        /// </summary>
        public const ulong DEATH_ADULT = 1ul << 61;

        /// <summary>
        /// Every resource requirement of the current element is met. Used on zone buildings and
        /// their construction/upgrade timers.
        /// </summary>
        public const ulong ALL_RESOURCE_REQUIREMENTS_DONE = 1ul << 62;

        /// <summary>
        /// A driving vehicle has its engine sound source attached. Used on units.
        /// </summary>
        public const ulong AUDIO_SOURCE_ATTACHED = 1ul << 62;

        /// <summary>
        /// Destroyed automatically (the player's tree). Used on vegetation-world entities.
        /// </summary>
        public const ulong AUTO_DESTROY_TREE = 1ul << 62;

        /// <summary>
        /// The zone's child-to-adult timer fired. Used on settler zone timers and resource slots.
        /// </summary>
        public const ulong CHILD_TO_ADULT = 1ul << 62;

        /// <summary>
        /// Looks for an entity to walk to. Used on settlers.
        /// </summary>
        public const ulong SEARCH_FOR_ENTITY_TARGET = 1ul << 62;

        /// <summary>
        /// A selectable object that is a city. Used on inter-world POIs and effects.
        /// </summary>
        public const ulong SELECTED_CITY = 1ul << 62;

        /// <summary>
        /// A POI visual with active effects. Used on inter-world POIs and effects.
        /// </summary>
        public const ulong ACTIVE_EFFECT = 1ul << 63;

        /// <summary>
        /// A vehicle is driving (engine sound). Used on units.
        /// </summary>
        public const ulong AUDIO_DRIVING = 1ul << 63;

        /// <summary>
        /// The zone's birth timer fired. Used on settler zone timers and resource slots.
        /// </summary>
        public const ulong BIRTH = 1ul << 63;

        /// <summary>
        /// Locked to a construction job. Used on settlers.
        /// </summary>
        public const ulong CONSTRUCTION_JOB_LOCK = 1ul << 63;

        /// <summary>
        /// A building-mode preview in the current zone. Used on misc-world previews.
        /// </summary>
        public const ulong IN_CURRENT_ZONE = 1ul << 63;

        /// <summary>
        /// An object of the zone (storages, corpses). Used on zone buildings and their
        /// construction/upgrade timers, vegetation-world entities.
        /// </summary>
        public const ulong ZONE_OBJECT = 1ul << 63;

        /// <summary>
        /// Marks a building as such (the previous name of BUILDING_DEFINITION).
        /// </summary>
        public const ulong IS_BUILDING = BUILDING_DEFINITION;

        /// <summary>
        /// A planned demolition.
        /// </summary>
        public const ulong DESTROYING = DEMOLISH;

        /// <summary>
        /// Any requirement a building still waits for.
        /// </summary>
        public const ulong NEEDS_ANY = NEEDS_RESOURCES | NEEDS_ENTITIES | LIMIT_REACHED;
    }
}
