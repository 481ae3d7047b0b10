using System.Collections.Generic;
using System.Reflection;
using Modsettings;
using Modsettings.EnvFluff;
using Modsettings.Roads;
using Newtonsoft.Json;

namespace Data
{
    /// <summary>
    /// The game settings a mod ships in its ModSettings folder, one group per field. The asset
    /// service starts from the defaults and lays every mod's settings over them in mod order:
    /// each group a mod defines replaces the group as a whole.
    /// </summary>
    public class ModSettings
    {
        public ModResources resources = new ModResources();
        public ModResourceSlots resourceSlots = new ModResourceSlots();
        public ModSettlers settlers = new ModSettlers();
        public ModBuildings buildings = new ModBuildings();
        public ModUnits units = new ModUnits();
        public ModAnimations animations = new ModAnimations();
        public ModBuffTrigger buffTrigger = new ModBuffTrigger();
        public ModAudio audioSettings = new ModAudio();
        public UISettings uiSettings = new UISettings();
        public ModRoads roads = new ModRoads();
        public ModIntermediateAreaRoads intermediateAreaRoads = new ModIntermediateAreaRoads();
        public ModEnvironmentFluff environmentFluff = new ModEnvironmentFluff();
        public Radiation radiation = new Radiation();
        public ZoneHappiness zoneHappiness = new ZoneHappiness();
        public ZoneHealth zoneHealth = new ZoneHealth();
        public ZoneStateData zoneStates = new ZoneStateData();
        public ZoneSpecializationSettings zoneSpecializationSettings = new ZoneSpecializationSettings();
        public ModZoneCustomization zoneCustomization = new ModZoneCustomization();
        public ModSectorProperties sectorProperties = new ModSectorProperties();
        public RuinSetSettings ruinSetSettings = new RuinSetSettings();
        public ExpeditionSettings expeditionSettings = new ExpeditionSettings();
        public ModEventContainerSettings eventContainerSettings = new ModEventContainerSettings();
        public ModDirectorSettings directorSettings = new ModDirectorSettings();
        public TutorialSettings tutorialSettings = new TutorialSettings();
        public AchievementSettings achievementSettings = new AchievementSettings();

        /// <summary>
        /// Names of the groups this instance's mod defines; null for settings made in code, which
        /// count as defining every group.
        /// </summary>
        [JsonIgnore]
        private HashSet<string> definedGroups;

        private static readonly FieldInfo[] groupFields =
            typeof(ModSettings).GetFields(BindingFlags.Public | BindingFlags.Instance);

        /// <summary>
        /// Takes over every group that other defines.
        /// </summary>
        public void ApplyFrom(ModSettings other)
        {
            foreach (FieldInfo field in groupFields)
            {
                if (other.definedGroups == null || other.definedGroups.Contains(field.Name))
                {
                    field.SetValue(this, field.GetValue(other));
                }
            }
        }

        /// <summary>
        /// Records that the mod these settings were read from defines the named groups.
        /// </summary>
        internal void MarkDefined(IEnumerable<string> groupNames)
        {
            definedGroups ??= new HashSet<string>();
            definedGroups.UnionWith(groupNames);
        }
    }
}
