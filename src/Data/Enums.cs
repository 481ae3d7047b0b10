namespace Data
{
    /// <summary>
    /// The zone sizes. Values run 0..n-1; zone files of a size live in Zones/&lt;name&gt;.
    /// </summary>
    public enum ZoneSize
    {
        Small = 0,
        Medium = 1,
        Large = 2,

        /// <summary>
        /// A zone without a size of its own; it has no zone files.
        /// </summary>
        None = 3,
    }

    /// <summary>
    /// Radiation level of a zone or sector, from clean to high.
    /// </summary>
    public enum RadiationStrength
    {
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3,
    }

    /// <summary>
    /// The ground of a terrain cell or detail mesh. Soil grounds of the zones lie below Bio (forest
    /// aside), then come the player's camp grounds, then the grounds outside the zones (from Bio
    /// on); count is a sentinel, not a ground. Forest, interArea, River, MOUNTAIN, Desert and LAKE
    /// carry the numbers that the ground sound's lookup (AudioServiceImpl.FindGroundAudio) answers
    /// with their sounds. Values stay below 255, as the ground is stored in a byte.
    /// </summary>
    public enum GroundType
    {
        None = 0,
        Standard = 1,
        Contamination = 2,
        Pollution = 3,
        TILLABLE = 4,
        Grass = 5,
        OpenGrass = 6,
        RockyGround = 7,
        Sand = 8,
        PackedSand = 9,
        Forest = 50,
        Cliffs = 11,
        PlayerStartingZoneDirt = 12,
        PlayerCamp_StoneBrick = 13,
        PlayerCamp_Stonebrick = 14,
        PlayerCamp_Dirt = 15,
        PlayerCamp_Rugs = 16,
        PlayerCamp_Parquet = 17,
        PlayerCamp_StoneFloorwork = 18,
        PlayerCamp_Paving = 19,
        Bio = 20,
        Water = 21,
        ShallowWater = 29,
        River = 23,
        LAKE = 28,
        BEACH = 25,
        BEACH_MOUNTAIN = 26,
        MOUNTAIN = 24,
        interArea = 22,
        Desert = 27,

        /// <summary>
        /// Ground requirement that accepts every ground a building can be placed on.
        /// </summary>
        AllValid = 30,
        count = 31,
    }

    /// <summary>
    /// Notifications a zone shows; each can carry a happiness buff.
    /// </summary>
    public enum ZoneNotificationType
    {
        corpse,
        setllers,
        lowWater,
        lowFood,
        sickness,
    }

    /// <summary>
    /// The states a zone can be in; MAX is the number of states.
    /// </summary>
    public enum ZoneState
    {
        SAND_STORM,
        SANDED,
        DROUGHT,
        RAIN,
        SICKNESS,
        MAX,
    }

    /// <summary>
    /// Session difficulty; the values are the dropdown indices.
    /// </summary>
    public enum Difficulty
    {
        Easy = 0,
        Medium = 1,
        Hard = 2,
    }

    /// <summary>
    /// Session difficulty of an event kind that can be switched off; the values are the dropdown
    /// indices (off first).
    /// </summary>
    public enum DifficultyOrOff
    {
        Off = 0,
        Easy = 1,
        Medium = 2,
        Hard = 3,
    }

    /// <summary>
    /// Session density or frequency setting; the values are the dropdown indices.
    /// </summary>
    public enum Amount
    {
        Low = 0,
        Medium = 1,
        High = 2,
    }

    /// <summary>
    /// The mixer effect a sound is played with.
    /// </summary>
    public enum AudioEffect
    {
        Off = 0,
        AddDistort = 1,
    }

    /// <summary>
    /// Named colours of the UI settings.
    /// </summary>
    public static class Colors
    {
        public enum ColorName
        {
            positive,
            negative,
        }
    }
}
