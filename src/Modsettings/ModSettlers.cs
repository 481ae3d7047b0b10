using System.Collections.Generic;
using Data;
using UnityEngine;

namespace Modsettings
{
    /// <summary>
    /// Settler life cycle: base times of birth, growing up, death and corpse decay, the curves
    /// that scale them by headcount and radiation, and what settlers consume and produce.
    /// </summary>
    public class ModSettlers
    {
        /// <summary>
        /// Seconds between two consumption ticks.
        /// </summary>
        public float consumptionTick = 1f;

        public List<ResourceConsumption> resourceConsumptionEasy = new List<ResourceConsumption>();
        public List<ResourceConsumption> resourceConsumptionMedium = new List<ResourceConsumption>();
        public List<ResourceConsumption> resourceConsumptionHard = new List<ResourceConsumption>();
        public List<ResourceConsumption> resourceSpawning = new List<ResourceConsumption>();

        // base times of the life cycle timers, in seconds
        public float birthBasetime;
        public float childToAdultBasetime;
        public float deathBasetime;
        public float deathChildBasetime;
        public float autoVanishBasetime;

        // rate factors by headcount
        public AnimationCurve birthCurve = new AnimationCurve();
        public AnimationCurve childToAdultCurve = new AnimationCurve();
        public AnimationCurve deathCurve = new AnimationCurve();
        public AnimationCurve deathChildCurve = new AnimationCurve();
        public AnimationCurve autoVanishCorpseCurve = new AnimationCurve();

        // death speed-up by settler radiation
        public AnimationCurve radiationDeathSpeedup = new AnimationCurve();
        public AnimationCurve radiationChildDeathSpeedup = new AnimationCurve();

        /// <summary>
        /// Death rate factor at full sickness.
        /// </summary>
        public float sicknessDeathMultiplier = 1f;

        /// <summary>
        /// Birth rate factor per settler radiation level; a level missing here stops births.
        /// </summary>
        public Dictionary<RadiationStrength, float> radiationBirthrateLUT = new Dictionary<RadiationStrength, float>();

        /// <summary>
        /// At or below the threshold the birth rate is multiplied by the multiplier.
        /// </summary>
        public float healthBirthrateThreshold;
        public float healthBirthrateMultiplier = 1f;
        public float happinessBirthrateThreshold;
        public float happinessBirthrateMultiplier = 1f;
    }
}
