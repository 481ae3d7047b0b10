// The tag classes the game's systems, services and views name. Each constant is a bit (or mask,
// or type value) of the one tag word laid out in EntityTagBits.

namespace Components
{
    /// <summary>
    /// Tags of production, requirements, settler figures, vehicles and area queries. Every value is
    /// a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class EntityTags
    {
        public const ulong None = 0ul;
        public const ulong Aggressive = EntityTagBits.AGGRESSIVE;
        public const ulong AllResourceRequirementsDone = EntityTagBits.ALL_RESOURCE_REQUIREMENTS_DONE;
        public const ulong BerryBush = EntityTagBits.BERRY_BUSH;
        public const ulong BuildingState = EntityTagBits.BUILDING_STATE;
        public const ulong Bush = EntityTagBits.BUSH;
        public const ulong Consumer = EntityTagBits.CONSUMES;
        public const ulong EntityRequirements = EntityTagBits.ENTITY_REQUIREMENTS;
        public const ulong EntityRequirementsDone = EntityTagBits.ENTITY_REQUIREMENTS_DONE;
        public const ulong EntityRequirementsNotDone = EntityTagBits.NEEDS_ENTITIES;
        public const ulong Harvestables = EntityTagBits.HARVESTABLE;
        public const ulong HasIterations = EntityTagBits.HAS_ITERATIONS;
        public const ulong HasProductionPipeline = EntityTagBits.HAS_PRODUCTION_PIPELINE;
        public const ulong Hebbush = EntityTagBits.HEBBUSH;
        public const ulong House = EntityTagBits.HOUSE;

        /// <summary>
        /// Set by the production finish once the output is delivered: the producer takes the inputs
        /// of its next cycle (the convert prepare step clears it).
        /// </summary>
        public const ulong IdleProduction = EntityTagBits.TAKE_INPUTS;


        /// <summary>
        /// The production's cycle timer has run out and stands until its output is handed over.
        /// </summary>
        public const ulong InProduction = EntityTagBits.PRODUCTION_FINISHED;

        public const ulong MainNavGraphCheck = EntityTagBits.MAIN_NAV_GRAPH_CHECK;
        public const ulong ManualProduction = EntityTagBits.MANUAL_PRODUCTION;
        public const ulong MarkedForCleanupWorld = EntityTagBits.TEMPORARY;
        public const ulong NatureQuery = EntityTagBits.NATURE_QUERY;
        public const ulong NeedsIterationCheck = EntityTagBits.NEEDS_ITERATION_CHECK;

        /// <summary>
        /// The producer's timer ran out (the TimerSystem's mark) or a requirement was added: its
        /// output is delivered, its resource requirements are taken.
        /// </summary>
        public const ulong NeedsProductionCheck = EntityTagBits.HAS_PRODUCED;

        public const ulong NeedsRecipeElementInitialization = EntityTagBits.NEEDS_RECIPE_ELEMENT_INITIALIZATION;
        public const ulong NewProduction = EntityTagBits.NEW_PRODUCTION;
        public const ulong NutBush = EntityTagBits.NUT_BUSH;
        public const ulong Ore = EntityTagBits.ORE;
        public const ulong Producer = EntityTagBits.PRODUCING;
        public const ulong Production = EntityTagBits.HAS_PRODUCTION;
        public const ulong ProductionLimitedDone = EntityTagBits.PRODUCTION_LIMITED_DONE;
        public const ulong ProductionOnHold = EntityTagBits.PRODUCTION_ON_HOLD;
        public const ulong ProductionQueueRefilling = EntityTagBits.PRODUCTION_QUEUE_REFILLING;
        public const ulong RequirementCantSpawn = EntityTagBits.NEEDS_ENTITIES;
        public const ulong RequirementDead = EntityTagBits.MARKED_FOR_DESTRUCTION;
        public const ulong RequirementLimitsNotMet = EntityTagBits.LIMIT_REACHED;
        public const ulong ResourceNode = EntityTagBits.RESOURCE_NODE;
        public const ulong ResourceRequirementsNotDone = EntityTagBits.NEEDS_RESOURCES;
        public const ulong SpawnEntity = EntityTagBits.SPAWN_ENTITY;
        public const ulong Structure = EntityTagBits.STRUCTURE;
        public const ulong Tree = EntityTagBits.TREE;
        public const ulong TreeGrowing = EntityTagBits.TREE_GROWING;
        public const ulong UnClaimable = EntityTagBits.UNCLAIMABLE;
        public const ulong Vegetation = EntityTagBits.VEGETATION_FLAG;
        public const ulong WorkingOnCurrentProduction = EntityTagBits.WORKING_ON_CURRENT_PRODUCTION;
        public const ulong abandoned = EntityTagBits.ABANDONED;
        public const ulong databaseChanged = EntityTagBits.CHANGED;
        public const ulong destroyerOfWorlds = EntityTagBits.DEMOLISH;
        public const ulong importantForSettlerCount = EntityTagBits.IMPORTANT_FOR_SETTLER_COUNT;
        public const ulong justArrived = EntityTagBits.JUST_ARRIVED;
        public const ulong moveToDestination = EntityTagBits.MOVING;
        public const ulong onTradeRoute = EntityTagBits.ON_TRADE_ROUTE;
        public const ulong paused = EntityTagBits.UNIT_PAUSED;
        public const ulong requestBuildingFluff = EntityTagBits.REQUEST_BUILDING_FLUFF;
        public const ulong requestLogisticTransit = EntityTagBits.REQUEST_LOGISTIC_TRANSIT;
        public const ulong requestPath = EntityTagBits.REQUEST_PATH;
        public const ulong resourceSettlerCorpse = EntityTagBits.CORPSE;
        public const ulong searchForEntityTarget = EntityTagBits.SEARCH_FOR_ENTITY_TARGET;
        public const ulong seekingPath = EntityTagBits.SEEKING_PATH;
        public const ulong stuck = EntityTagBits.STUCK;
        public const ulong tradeRouteEntity = EntityTagBits.TRADE_ROUTE_ENTITY;
        public const ulong unfinished = EntityTagBits.UNDER_CONSTRUCTION;
        public const ulong zoneObject = EntityTagBits.ZONE_OBJECT;
    }

    /// <summary>
    /// Tags of buildings, their construction/upgrade timers and production entities in the zone
    /// worlds. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class EntityStateTags
    {
        public const ulong buildingPausedFlag = EntityTagBits.TIMER_PAUSED;
        public const ulong built = EntityTagBits.CONSTRUCTED;
        public const ulong completed = EntityTagBits.ACTIVE;
        public const ulong constructionRequirementsMissing = EntityTagBits.BLUEPRINT;
        public const ulong destroyed = EntityTagBits.MARKED_FOR_DESTRUCTION;

        /// <summary>
        /// The building is being upgraded.
        /// </summary>
        public const ulong destroying = EntityTagBits.UPGRADING;

        public const ulong earlyFinalization = EntityTagBits.FINISHED;
        public const ulong hidden = EntityTagBits.HIDDEN;
        public const ulong limitReached = EntityTagBits.LIMIT_REACHED;
        public const ulong loaded = EntityTagBits.NEEDS_INITIALIZING;

        /// <summary>
        /// A cell production without cells has nothing to do.
        /// </summary>
        public const ulong noResourcesAssignedWarning = EntityTagBits.IDLE;

        public const ulong paused = EntityTagBits.CONSTRUCTION_PAUSED;

        /// <summary>
        /// New entities (set on creation, cleared at the end of the tick).
        /// </summary>
        public const ulong persistent = EntityTagBits.DIRTY;

        /// <summary>
        /// A producer (consume buildings get it when set up, other producers from their definition).
        /// </summary>
        public const ulong productive = EntityTagBits.HAS_PRODUCTION;

        /// <summary>
        /// On a construction timer the constructed bit marks the running timer (as
        /// BuildingConstructionSystem_Start sets it).
        /// </summary>
        public const ulong progressBar = EntityTagBits.CONSTRUCTED;

        /// <summary>
        /// The timer is active when its building is.
        /// </summary>
        public const ulong readyToBeBuilt = EntityTagBits.ACTIVE;

        public const ulong readyToBeConverted = EntityTagBits.PRODUCTION_FINISHED;

        /// <summary>
        /// Makes the upgrade timer a construction site (builders, warnings).
        /// </summary>
        public const ulong receivable = EntityTagBits.CONSTRUCTION_SITE;

        public const ulong requirementsDelivered = EntityTagBits.ACTIVE;
        public const ulong respawnDestroyedChild = EntityTagBits.RESPAWN_DESTROYED_CHILD;
        public const ulong timerPausedFlag = EntityTagBits.TIMER_PAUSED;
    }

    /// <summary>
    /// Tags the zone query service filters buildings and vegetation by. Every value is a bit (or
    /// mask) of EntityTagBits.
    /// </summary>
    public static class StateEnum
    {
        public const ulong colonistAccessible = EntityTagBits.COLONIST_ACCESSIBLE;
        public const ulong connectedToTC = EntityTagBits.CONNECTED_TO_TOWN_CENTER;
        public const ulong constructed = EntityTagBits.CONSTRUCTED;
        public const ulong disabled = EntityTagBits.PRODUCTION_PAUSED;
        public const ulong initialized = EntityTagBits.INITIALIZED;
        public const ulong interactive = EntityTagBits.INTERACTIVE;
        public const ulong reproductionOrigin = EntityTagBits.REPRODUCTION_ORIGIN;
        public const ulong resourceReference = EntityTagBits.RESOURCE_REFERENCE;
        public const ulong structure = EntityTagBits.STRUCTURE;
        public const ulong vegetation = EntityTagBits.VEGETATION_FLAG;
    }

    /// <summary>
    /// Tags of storages, spawners, settlers and trade route vehicles. Every value is a bit (or
    /// mask) of EntityTagBits.
    /// </summary>
    public static class TagID
    {
        public const ulong s_Active = EntityTagBits.ACTIVE;
        public const ulong s_Constructed = EntityTagBits.CONSTRUCTED;
        public const ulong s_ConstructionJobLock = EntityTagBits.CONSTRUCTION_JOB_LOCK;

        /// <summary>
        /// The spawner's timer has run out and stands (SpawnEntitySystem_Start clears it as it
        /// starts the timer again).
        /// </summary>
        public const ulong s_CreateTimer = EntityTagBits.PRODUCTION_FINISHED;

        public const ulong s_EntityTypeBuilding = EntityTagBits.TYPE_STATIC;
        public const ulong s_EntityTypeSettler = EntityTagBits.TYPE_SETTLER;
        public const ulong s_EntityTypeVehicle = EntityTagBits.TYPE_UNIT;
        public const ulong s_HasProduction = EntityTagBits.HAS_PRODUCTION;
        public const ulong s_HasStorage = EntityTagBits.STORAGE;

        /// <summary>
        /// The spawner's timer has run out (SpawnEntitySystem_Finish waits for it). Nothing sets it
        /// on settlers or storages.
        /// </summary>
        public const ulong s_InBuilding = EntityTagBits.PRODUCTION_FINISHED;

        public const ulong s_Init = EntityTagBits.TAKE_INPUTS;
        public const ulong s_InitStep1 = EntityTagBits.STORAGE_INIT_STEP1;
        public const ulong s_InitStep2 = EntityTagBits.STORAGE_INIT_STEP2;
        public const ulong s_NavmeshNotAvailable = EntityTagBits.NAVMESH_NOT_AVAILABLE;
        public const ulong s_PendingDeletion = EntityTagBits.MARKED_FOR_DESTRUCTION;
        public const ulong s_Production = EntityTagBits.SPAWN_BLOCKED;
        public const ulong s_SlotInventoryInit = EntityTagBits.DIRTY;
        public const ulong s_SpawnStage1Running = EntityTagBits.SPAWN_STAGE_RUNNING;
        public const ulong s_SpawnStage2Finished = EntityTagBits.SPAWN_STAGE_FINISHED;
        public const ulong s_SpawnStageInit = EntityTagBits.TAKE_INPUTS;
        public const ulong s_Transporter = EntityTagBits.TRANSPORTER;
        public const ulong s_UnderConstruction = EntityTagBits.UNDER_CONSTRUCTION;
        public const ulong s_UseInventory = EntityTagBits.USE_INVENTORY;
    }

    /// <summary>
    /// Lifecycle tags of entities in every world. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class EcsTags
    {
        public const ulong Constructed = EntityTagBits.CONSTRUCTED;
        public const ulong Destroyed = EntityTagBits.DESTROYED;
        public const ulong GraphicsSetPrefab = EntityTagBits.GRAPHICS_SET_PREFAB;
        public const ulong Initialized = EntityTagBits.INITIALIZED;
        public const ulong Invalidated = EntityTagBits.MARKED_FOR_DESTRUCTION;
        public const ulong IsDirty = EntityTagBits.DIRTY;
        public const ulong IsPartOfRunningTimelapse = EntityTagBits.IN_RUNNING_TIMELAPSE;
        public const ulong IsStartBuilding = EntityTagBits.START_BUILDING;
        public const ulong NeedsInitializing = EntityTagBits.NEEDS_INITIALIZING;
        public const ulong PlaceholderTagForSavegames = EntityTagBits.SAVEGAME_PLACEHOLDER;
        public const ulong SimplifiedInitialization = EntityTagBits.SIMPLIFIED_INITIALIZATION;
        public const ulong StartupAnimated = EntityTagBits.STARTUP_ANIMATED;
        public const ulong Vanish = EntityTagBits.VANISH;
    }

    /// <summary>
    /// Tags of buildings, settlers and units for fluff, ground planes, health and animation. Every
    /// value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class TagManager
    {
        public const ulong ADMIN_BUILDING_TYPE_TAG = EntityTagBits.TYPE_STATIC;
        public const ulong BLUEPRINT_TAG = EntityTagBits.BLUEPRINT;
        public const ulong DEPRECATED_BUILDING_TAG = EntityTagBits.DEPRECATED_BUILDING;
        public const ulong FALLBACK_BUILDING_TYPE_TAG = EntityTagBits.FALLBACK_BUILDING_TYPE;
        public const ulong HARVESTER_TAG = EntityTagBits.HARVESTER;
        public const ulong HARVESTER_WORKING_TAG = EntityTagBits.PRODUCING;
        public const ulong INITIAL_HEALTH_VALUES = EntityTagBits.INITIAL_HEALTH_VALUES;
        public const ulong MARKED_FOR_DESTRUCTION_TAG = EntityTagBits.MARKED_FOR_DESTRUCTION;
        public const ulong PLACED_TAG = EntityTagBits.LANDED;
        public const ulong REGULAR_BUILDING_TAG = EntityTagBits.REGULAR_BUILDING;
        public const ulong STARTED_CONSTRUCTION_TAG = EntityTagBits.CONSTRUCTION_STARTED;
        public const ulong TAG_Building = EntityTagBits.BUILDING_DEFINITION;
        public const ulong TAG_Construction = EntityTagBits.UNDER_CONSTRUCTION;
        public const ulong TAG_Corpse = EntityTagBits.CORPSE;
        public const ulong TAG_DirtyWorking = EntityTagBits.WORKING_CHANGED;
        public const ulong TAG_Pathfinder = EntityTagBits.PATHFINDER;
        public const ulong TAG_Rubble = EntityTagBits.RUBBLE;
        public const ulong TAG_Settler = EntityTagBits.TYPE_SETTLER;
        public const ulong TAG_ToDestroy = EntityTagBits.MARKED_FOR_DESTRUCTION;
        public const ulong TAG_Unit = EntityTagBits.TYPE_UNIT;
        public const ulong TAG_Working = EntityTagBits.PRODUCING;
        public const ulong UNDER_CONSTRUCTION_TAG = EntityTagBits.CONSTRUCTION_SITE;
        public const ulong UNIT_COMPONENT_REMOVE = EntityTagBits.MARKED_FOR_DESTRUCTION;
    }

    /// <summary>
    /// Tags of buildings, settlers and units, and ChangedComponent flags of buildings. Every value
    /// is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class TagType
    {
        public const ulong AnyBuildingTypeMask = EntityTagBits.TYPE_STATIC;
        public const ulong BuildingBaseProximityChangedMask = ChangedComponent.ChangedFlags.BaseProximity;
        public const ulong BuildingProximityChangedMask = ChangedComponent.ChangedFlags.Proximity;
        public const ulong Building_MaxProximityAffectingStateChanged = ChangedComponent.ChangedFlags.MaxProximityState;
        public const ulong Building_ProductionPaused_mask = EntityTagBits.PRODUCTION_PAUSED;
        public const ulong Building_ProductionSpeedBuff_enabled = EntityTagBits.PRODUCTION_SPEED_BUFF;
        public const ulong DemolitionInProgressMask = EntityTagBits.DEMOLISH | EntityTagBits.DECONSTRUCTING;
        public const ulong IsSettler = EntityTagBits.TYPE_SETTLER;
        public const ulong TradeRoute_paused_on = EntityTagBits.UNIT_PAUSED;
        public const ulong VisualsInInventory_set = EntityTagBits.VISUALS_IN_INVENTORY;
        public const ulong Visuals_Morph_requireInit = EntityTagBits.VISUALS_MORPH_REQUIRE_INIT;
    }

    /// <summary>
    /// Tags of rendered and moving entities, as uint (the render system keeps its tag filter as a
    /// uint). Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class MWATags
    {
        public const uint CURRENTLY_BUILDING = (uint)EntityTagBits.UNDER_CONSTRUCTION;
        public const uint DONT_CREATE_GAMEOBJECTS = (uint)EntityTagBits.DONT_CREATE_GAMEOBJECTS;
        public const uint IS_INVISIBLE = (uint)EntityTagBits.HIDDEN;
        public const uint IS_VISIBLE = (uint)EntityTagBits.RENDERER_VISIBLE;
        public const uint MOVING = (uint)EntityTagBits.MOVING;
        public const uint PATH_TARGET_REACHED = (uint)EntityTagBits.PATH_TARGET_REACHED;
        public const uint USE_ZONE_COLOR = (uint)EntityTagBits.USE_ZONE_COLOR;
    }

    /// <summary>
    /// Tags of POI visuals, ruin demolition groups and effects. Every value is a bit (or mask) of
    /// EntityTagBits.
    /// </summary>
    public static class EntityConsts
    {
        public const ulong ACTIVE_EFFECT = EntityTagBits.ACTIVE_EFFECT;
        public const ulong DEMOLITION_GROUP = EntityTagBits.SCRAP;
        public const ulong HIDDEN = EntityTagBits.HIDDEN;
    }

    /// <summary>
    /// Tags of units. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class UnitTags
    {
        public const ulong Selected = EntityTagBits.SELECTED;
        public const ulong TradeRoutePausedTag = EntityTagBits.UNIT_PAUSED;
        public const ulong VehicleTag = EntityTagBits.VEHICLE;
    }

    /// <summary>
    /// Tags the highlighting service tests. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class EcsComponentTags
    {
        public const ulong Renderable = EntityTagBits.ACTIVE;
        public const ulong Removed = EntityTagBits.MARKED_FOR_DESTRUCTION;

        /// <summary>
        /// A visual part of a ruin demolition group.
        /// </summary>
        public const ulong PartialBuildingPart = EntityTagBits.SCRAP;
    }

    /// <summary>
    /// Worker tags of buildings. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class _Tags
    {
        public const ulong DisabledTag = EntityTagBits.PRODUCTION_PAUSED;
        public const ulong ModifiedWorkers = EntityTagBits.NO_WORKERS;

        /// <summary>
        /// Only running buildings take a worker target.
        /// </summary>
        public const ulong WorkersTarget = EntityTagBits.ACTIVE;
    }

    /// <summary>
    /// Worker tags of buildings. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class _ComfortTags
    {
        public const ulong ModifiedWorkersTarget = EntityTagBits.WORKERS_MISSING;
    }

    /// <summary>
    /// Tags the tutorial looks entities up by. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class TagsManager
    {
        public const ulong COMPONENT_CITIZEN_HOUSE = EntityTagBits.HOUSE;
        public const ulong COMPONENT_SAWMILL = EntityTagBits.SAWMILL;
        public const ulong DEAD = EntityTagBits.MARKED_FOR_DESTRUCTION;
        public const ulong UNIT_TYPE_BANDIT = EntityTagBits.BANDIT;
    }

    /// <summary>
    /// Tags the audio service tests. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class TagsFlags
    {
        public const ulong AvailableFirst = EntityTagBits.ACTIVE;
        public const ulong IsBuilding = EntityTagBits.BUILDING_DEFINITION;
        public const ulong IsBuilt = EntityTagBits.CONSTRUCTED;
        public const ulong IsMoving = EntityTagBits.MOVING;
        public const ulong IsRunning = EntityTagBits.ACTIVE;
        public const ulong IsTree = EntityTagBits.TREE;
    }

    /// <summary>
    /// Tags of explorers in the inter world. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class ComponentTags
    {
        public const ulong Drone = EntityTagBits.DRONE;
        public const ulong Explorer = EntityTagBits.TYPE_UNIT | EntityTagBits.EXPLORER;
        public const ulong FirstPersonHuman = EntityTagBits.FIRST_PERSON_HUMAN;
        // an explorer sent to an interaction has arrived: its path's target is reached
        public const ulong MovingToPOIInteraction = EntityTagBits.PATH_TARGET_REACHED;
        public const ulong SelectedByInput = EntityTagBits.SELECTED;
    }

    /// <summary>
    /// The tags the settler zone timers set when they fire. Every value is a bit (or mask) of
    /// EntityTagBits.
    /// </summary>
    public static class SettlerTimerEntityTags
    {
        public const ulong Birth = EntityTagBits.BIRTH;
        public const ulong ChildToAdult = EntityTagBits.CHILD_TO_ADULT;
        public const ulong DeathAdult = EntityTagBits.DEATH_ADULT;
        public const ulong DeathChild = EntityTagBits.DEATH_CHILD;
        public const ulong RemoveCorpse = EntityTagBits.REMOVE_CORPSE;
    }

    /// <summary>
    /// Tags of POIs and explorers in the inter world. Every value is a bit (or mask) of
    /// EntityTagBits.
    /// </summary>
    public static class SelfTag
    {
        public const ulong CutsceneLocal = EntityTagBits.CUTSCENE_LOCAL;
        public const ulong Hidden = EntityTagBits.HIDDEN;
        public const ulong Pathfind = EntityTagBits.PATHFIND;
        public const ulong Transform = EntityTagBits.TRANSFORM_DRIVEN;
    }

    /// <summary>
    /// Tags of vegetation entities. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class EzEcsTags
    {
        public const ulong AutoDestroyTreeTag = EntityTagBits.AUTO_DESTROY_TREE;
        public const ulong ComplexMeshRenderingTag = EntityTagBits.COMPLEX_MESH_RENDERING;
    }

    /// <summary>
    /// Tags of buildings. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class WorldObjectTag
    {
        public const ulong UPGRADING = EntityTagBits.UPGRADING;
    }

    /// <summary>
    /// Tags every kind of entity may carry. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class GlobalEntityTags
    {
        public const ulong Hidden = EntityTagBits.HIDDEN;
    }

    /// <summary>
    /// Tags of nature. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class NatureTags
    {
        public const ulong Vegetation = EntityTagBits.VEGETATION_FLAG;
    }

    /// <summary>
    /// Tags configuring timer entities. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class TimerConfigTags
    {
        public const ulong DestroyEntityOnTimerEnd = EntityTagBits.DESTROY_ON_TIMER_END;
    }

    /// <summary>
    /// Tags of buildings. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class BuildingTags
    {
        public const ulong FinishedTag = EntityTagBits.CONSTRUCTED;
    }

    /// <summary>
    /// Entity type values. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class EntityType
    {
        public const ulong Static = EntityTagBits.TYPE_STATIC;
    }

    /// <summary>
    /// ChangedComponent flags. Every value is a bit (or mask) of EntityTagBits.
    /// </summary>
    public static class StateChange
    {
        public const ulong Transform = ChangedComponent.ChangedFlags.Transform;
    }

    /// <summary>
    /// Bit numbers (not masks) of tags, for 1ul << (int)EntityTag.X.
    /// </summary>
    public enum EntityTag
    {
        MARKED_FOR_DESTRUCTION = EntityTagBits.BIT_TIMER_RAN_OUT,
        PauseTimer = EntityTagBits.BIT_TIMER_PAUSED_ON_FINISH,
        SpawnPooledInstantly = EntityTagBits.BIT_SPAWN_POOLED_INSTANTLY,
        TimeEnabled = EntityTagBits.BIT_TIME_ENABLED,
    }

    /// <summary>
    /// Builds tag masks.
    /// </summary>
    public static class TagsUtil
    {
        /// <summary>
        /// The mask holding every given tag.
        /// </summary>
        public static ulong TagMask(params ulong[] tags)
        {
            ulong mask = 0ul;
            for (int i = 0; i < tags.Length; i++)
            {
                mask |= tags[i];
            }
            return mask;
        }
    }

    /// <summary>
    /// Tag tests of vegetation-world resources.
    /// </summary>
    public static class EcsWorldTagExtensions
    {
        /// <summary>
        /// A world resource: tree, scrap, plant or corpse (entity type vegetation).
        /// </summary>
        public static bool IsResource(this Leopotam.EcsLite.EcsWorld world, int entity)
        {
            return (world.GetTagMask(entity) & EntityTagBits.TYPE_MASK) == EntityTagBits.TYPE_VEGETATION;
        }

        public static bool IsTree(this Leopotam.EcsLite.EcsWorld world, int entity)
        {
            return world.IsResource(entity) && (world.GetTagMask(entity) & EntityTagBits.TREE) != 0ul;
        }

        public static bool IsScrap(this Leopotam.EcsLite.EcsWorld world, int entity)
        {
            return world.IsResource(entity) && (world.GetTagMask(entity) & EntityTagBits.SCRAP) != 0ul;
        }
    }
}
