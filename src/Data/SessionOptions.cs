/*
 * Holds the options chosen for a new session as plain public fields with defaults, plus a preset
 * type that pairs a set of them with a name and a description key. The defaults come from field
 * initializers, which run in both constructors, and Copy moves every field from one instance into
 * another so an existing object can take over a preset without being replaced.
 */
namespace Data
{
    /// <summary>
    /// The settings a session is created with (map, difficulty, events, unlocks). They are kept
    /// in the session's saved data.
    /// </summary>
    public class SessionOptions
    {
        public int mapSeed;
        public int ruinSetCount;
        public bool tutorialActive;
        /// <summary>
        /// Fields without an initializer start at false or 0; those with one, such as this, start
        /// at the given value in both constructors.
        /// </summary>
        public bool showHelpTexts = true;

        // map
        public bool allowLargeZones = true;
        public bool allowMediumZones = true;
        public bool allZonesHaveScrap;
        public bool allZonesHaveTrees;
        public bool allZonesHaveLakes;
        public bool largeRuinsOnZones;
        public Amount scrapDensityOnZones = Amount.Medium;
        public Amount treesDensityOnZones = Amount.Medium;
        public bool noMutualExclusionOfSoilTypes;
        public bool noMutualExclusionOfResourceSlots;
        public bool removeFogOfWar;
        public bool bridgesAreRepaired;

        // economy
        public Difficulty difficultySettlerConsumption = Difficulty.Medium;
        public Difficulty difficultyStartResources = Difficulty.Medium;
        public bool unlockAllTechnologies;
        public bool unlockAllSeeds;
        public int initialTechPoints;
        public bool spawnAdditionalVehicle;

        // events
        public DifficultyOrOff difficultyRain = DifficultyOrOff.Medium;
        public DifficultyOrOff difficultyDrought = DifficultyOrOff.Medium;
        public DifficultyOrOff difficultySickness = DifficultyOrOff.Medium;
        public DifficultyOrOff difficultyRadiation = DifficultyOrOff.Medium;
        public Amount catastropheFrequency = Amount.Medium;
        public bool permanentDrought;
        public bool enableLowConfidenceConsequences;

        /// <summary>
        /// Example: new SessionOptions() yields mapSeed 0, showHelpTexts true, allowLargeZones
        /// true, allZonesHaveScrap false and every difficulty at Medium.
        /// </summary>
        public SessionOptions()
        {
        }

        public SessionOptions(int mapSeed)
        {
            // Field initializers have already run here, so only the seed differs from the
            // parameterless defaults.
            this.mapSeed = mapSeed;
        }

        /// <summary>
        /// The seed as shown in logs and reports.
        /// </summary>
        public string GetMapSeedString()
        {
            return mapSeed.ToString();
        }

        /// <summary>
        /// Takes over every setting of other, keeping this instance.
        /// </summary>
        public void Copy(SessionOptions other)
        {
            // Every field is listed by hand: a field added to the class but not here keeps the
            // receiver's old value after Copy. A null other throws NullReferenceException on this
            // first line, before anything is changed.
            mapSeed = other.mapSeed;
            ruinSetCount = other.ruinSetCount;
            tutorialActive = other.tutorialActive;
            showHelpTexts = other.showHelpTexts;

            allowLargeZones = other.allowLargeZones;
            allowMediumZones = other.allowMediumZones;
            allZonesHaveScrap = other.allZonesHaveScrap;
            allZonesHaveTrees = other.allZonesHaveTrees;
            allZonesHaveLakes = other.allZonesHaveLakes;
            largeRuinsOnZones = other.largeRuinsOnZones;
            scrapDensityOnZones = other.scrapDensityOnZones;
            treesDensityOnZones = other.treesDensityOnZones;
            noMutualExclusionOfSoilTypes = other.noMutualExclusionOfSoilTypes;
            noMutualExclusionOfResourceSlots = other.noMutualExclusionOfResourceSlots;
            removeFogOfWar = other.removeFogOfWar;
            bridgesAreRepaired = other.bridgesAreRepaired;

            difficultySettlerConsumption = other.difficultySettlerConsumption;
            difficultyStartResources = other.difficultyStartResources;
            unlockAllTechnologies = other.unlockAllTechnologies;
            unlockAllSeeds = other.unlockAllSeeds;
            initialTechPoints = other.initialTechPoints;
            spawnAdditionalVehicle = other.spawnAdditionalVehicle;

            difficultyRain = other.difficultyRain;
            difficultyDrought = other.difficultyDrought;
            difficultySickness = other.difficultySickness;
            difficultyRadiation = other.difficultyRadiation;
            catastropheFrequency = other.catastropheFrequency;
            permanentDrought = other.permanentDrought;
            enableLowConfidenceConsequences = other.enableLowConfidenceConsequences;
        }
    }

    /// <summary>
    /// A named set of session options offered in the session menu (content of a .sopt file).
    /// </summary>
    public class SessionOptionsPreset
    {
        public int presetNameLocaKey;
        public int presetDescriptionLocaKey;
        /// <summary>
        /// A reference: presets holding the same SessionOptions share it, and changes through one
        /// show in the other, whereas Copy moves the values into a separate instance. Null until
        /// assigned.
        /// </summary>
        public SessionOptions sessionOptions;
    }
}
