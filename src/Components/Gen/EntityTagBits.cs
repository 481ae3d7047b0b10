namespace Components
{
    /// <summary>
    /// The layout of the 64-bit tag word every entity carries. The lowest four bits hold the entity
    /// type (a value, not flags); every other bit is one flag. The game names the same bits in
    /// several places (TagEnum, BitTag, EntityFlags, ...); they all point here, so a flag set
    /// under one name is seen under the others. Bits that appear as plain numbers in the game's
    /// code keep those numbers (active 5, marked for destruction 7, timer paused 9, dirty 10,
    /// building definition 49, blueprint 51, destruction timer 42, resource
    /// requirements 44).
    /// </summary>
    public static class EntityTagBits
    {
        public const ulong TYPE_MASK = 15ul;
        public const ulong TYPE_NONE = 0ul;
        public const ulong TYPE_STATIC = 1ul;
        public const ulong TYPE_VEGETATION = 2ul;
        public const ulong TYPE_UNIT = 3ul;
        public const ulong TYPE_PREVIEW = 4ul;
        public const ulong TYPE_EFFECT = 5ul;
        public const ulong TYPE_ROUTE = 6ul;
        public const ulong TYPE_TIMER = 7ul;
        public const ulong TYPE_INTERWORLD_OBJECT = 9ul;

        public const ulong CHANGED = 1ul << 4;
        public const ulong ACTIVE = 1ul << 5;
        public const ulong SELECTED = 1ul << 6;
        public const ulong MARKED_FOR_DESTRUCTION = 1ul << 7;
        public const ulong TIME_ENABLED = 1ul << 8;
        public const ulong TIMER_PAUSED = 1ul << 9;
        public const ulong DIRTY = 1ul << 10;
        public const ulong TIMER_FINISHED = 1ul << 11;
        public const ulong MOVING = 1ul << 12;
        public const ulong PATH_TARGET_REACHED = 1ul << 13;
        public const ulong RENDERER_VISIBLE = 1ul << 14;
        public const ulong INVISIBLE = 1ul << 15;
        public const ulong INITIALIZED = 1ul << 16;
        public const ulong NEEDS_INITIALIZING = 1ul << 17;
        public const ulong INVALIDATED = 1ul << 18;
        public const ulong GRAPHICS_SET_PREFAB = 1ul << 19;
        public const ulong CONSTRUCTED = 1ul << 20;
        public const ulong UNDER_CONSTRUCTION = 1ul << 21;
        public const ulong AUDIO_DRIVING = 1ul << 22;
        public const ulong AUDIO_SOURCE_ATTACHED = 1ul << 23;
        public const ulong PAUSED = 1ul << 24;
        public const ulong PRODUCING = 1ul << 25;
        public const ulong CONSUMES = 1ul << 26;
        public const ulong HAS_PRODUCED = 1ul << 27;
        public const ulong NEEDS_RECALCULATION = 1ul << 28;
        public const ulong BUFF_PROXIMITY = 1ul << 29;
        public const ulong BUFF_HOUSING_PROXIMITY = 1ul << 30;
        public const ulong COARSE_GRID_OUTLINE = 1ul << 31;
        public const ulong HIDDEN = 1ul << 32;
        public const ulong UPGRADING = 1ul << 33;
        public const ulong PRIORITY = 1ul << 34;
        public const ulong STORAGE = 1ul << 35;
        public const ulong MANUAL_PRODUCTION = 1ul << 36;
        public const ulong IN_CURRENT_ZONE = 1ul << 37;
        public const ulong UI_ELEMENT_SHOWN = 1ul << 38;
        public const ulong IS_BUILDING = 1ul << 39;
        public const ulong NEEDS_SPAWN_SPACE = 1ul << 40;
        public const ulong NEEDS_ENERGY = 1ul << 41;
        public const ulong DESTROYING = 1ul << 42;
        public const ulong PERSISTENT = 1ul << 43;
        public const ulong NEEDS_RESOURCES = 1ul << 44;
        public const ulong NEEDS_ENTITIES = 1ul << 45;

        /// <summary>
        /// Any requirement a building still waits for.
        /// </summary>
        public const ulong NEEDS_ANY = NEEDS_SPAWN_SPACE | NEEDS_RESOURCES | NEEDS_ENTITIES;

        public const ulong BUILDING_DEFINITION = 1ul << 49;
        public const ulong BLUEPRINT = 1ul << 51;
    }
}
