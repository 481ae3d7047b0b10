using System.Collections.Generic;
using Service.ZoneState;

namespace Modsettings
{
    /// <summary>
    /// Zone happiness: where it starts, how fast it follows its target and the buffs that raise
    /// or lower the target.
    /// </summary>
    public class ZoneHappiness
    {
        public float defaultZoneHappiness;

        /// <summary>
        /// Largest change of the current happiness per second.
        /// </summary>
        public float happinessAdaptSpeed;

        // buffs while the zone shows the notification
        public float corpsesBuff;
        public float homelessSettlersBuff;
        public float lowWaterBuff;
        public float lowFoodBuff;
        public float sicknessBuff;

        public RadiationBuffs radiationBuffs = new RadiationBuffs();
    }

    /// <summary>
    /// Zone health: where it starts, how fast it follows its target and the buffs that raise or
    /// lower the target.
    /// </summary>
    public class ZoneHealth
    {
        public float defaultZoneHealth;

        /// <summary>
        /// Largest change of the current health per second.
        /// </summary>
        public float healthAdaptSpeed;

        public float corpsesBuff;
        public float homelessSettlersBuff;
        public float lowFoodBuff;
        public float sicknessBuff;

        public RadiationBuffs radiationBuffs = new RadiationBuffs();
    }

    /// <summary>
    /// A value added per settler radiation level.
    /// </summary>
    public class RadiationBuffs
    {
        public float none;
        public float low;
        public float medium;
        public float high;
    }

    /// <summary>
    /// Radiation: the thresholds of the levels, how settlers take up and shed radiation and the
    /// goods that protect them.
    /// </summary>
    public class Radiation
    {
        public RadiationFactors radiationFactors = new RadiationFactors();
        public float settlerContaminationRateFactor;
        public float settlerRadiationReductionPerMinute;
        public List<AntiRadiationResources> resourceBuffs = new List<AntiRadiationResources>();

        /// <summary>
        /// Radiation (0..1) from which on a level applies.
        /// </summary>
        public class RadiationFactors
        {
            public float low;
            public float medium;
            public float high;
        }

        /// <summary>
        /// A good that, while in stock and allowed for consumption, lowers the radiation settlers
        /// take up.
        /// </summary>
        public class AntiRadiationResources
        {
            public int resourceID;
            public float radiationEffectReduction;
        }
    }

    /// <summary>
    /// Timings of the zone states (delay, fades and how long they stay).
    /// </summary>
    public class ZoneStateData
    {
        public ZoneStateValueTimer raining;
        public ZoneStateValueTimer sandstorm;
        public ZoneStateValueTimer sanded;
        public ZoneStateValueTimer drought;
        public ZoneStateValueTimer sickness;
        public ZoneStateValueTimer radiation;
    }
}
