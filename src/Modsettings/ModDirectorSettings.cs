using Data;
using UnityEngine;

namespace Modsettings
{
    /// <summary>
    /// Settings of the game director: how often it checks for events, how catastrophe frequency
    /// and difficulty scale them, and the settings of each weather and catastrophe event.
    /// </summary>
    public class ModDirectorSettings
    {
        // check intervals, a random number of seconds in [x, y)
        public Vector2Int positiveEventCheckInterval;
        public Vector2Int safetyNetEventCheckInterval;
        public Vector2Int catastropheWeatherCheckInterval;
        public Vector2Int catastropheNonWeatherCheckInterval;

        /// <summary>
        /// Factor on the catastrophe checks per session frequency setting.
        /// </summary>
        public float frequencyFactorLow = 1f;
        public float frequencyFactorMedium = 1f;
        public float frequencyFactorHigh = 1f;

        public EventSettings rainEventSettings = new EventSettings();
        public EventSettings droughtEventSettings = new EventSettings();
        public RadiationEventSettings radiationEventSettings = new RadiationEventSettings();
        public SicknessEventSettings sicknessEventSettings = new SicknessEventSettings();

        /// <summary>
        /// Length limits of an event kind and its factor per session difficulty.
        /// </summary>
        public class EventSettings
        {
            public float minTriggerEventDurationInSeconds;
            public float maxEventLengthInSeconds;

            public float difficultyFactorEasy = 1f;
            public float difficultyFactorMedium = 1f;
            public float difficultyFactorHard = 1f;

            /// <summary>
            /// The factor of the difficulty; 0 when the event kind is off.
            /// </summary>
            public float GetDifficultyFactor(DifficultyOrOff difficulty)
            {
                switch (difficulty)
                {
                    case DifficultyOrOff.Easy:
                        return difficultyFactorEasy;
                    case DifficultyOrOff.Medium:
                        return difficultyFactorMedium;
                    case DifficultyOrOff.Hard:
                        return difficultyFactorHard;
                    default:
                        return 0f;
                }
            }
        }

        public class RadiationEventSettings : EventSettings
        {
            /// <summary>
            /// Radiation gained per minute during a storm.
            /// </summary>
            public float radiationStormIncrementRate;

            /// <summary>
            /// Each zone's storm rate varies by up to this share in either direction.
            /// </summary>
            public float zoneRadiationAmountRandomization;

            /// <summary>
            /// The radiation storms drive the settlements towards, over play time in years.
            /// </summary>
            public AnimationCurve radiationTargetForPlayTime = new AnimationCurve();
        }

        public class SicknessEventSettings : EventSettings
        {
            /// <summary>
            /// Sickness duration factor over the settlers' health (0..1).
            /// </summary>
            public AnimationCurve durationForSettlerHealth = new AnimationCurve();

            /// <summary>
            /// From this ratio of corpses to living settlers on, the duration is multiplied by
            /// tooManyCorpsesMultiplier.
            /// </summary>
            public float tooManyCorpsesThreshold;
            public float tooManyCorpsesMultiplier = 1f;
        }

        public float GetFrequencyFactor(Amount frequency)
        {
            switch (frequency)
            {
                case Amount.Low:
                    return frequencyFactorLow;
                case Amount.High:
                    return frequencyFactorHigh;
                default:
                    return frequencyFactorMedium;
            }
        }

        /// <summary>
        /// The radiation a storm at the given play time (in years) aims for: the curve value scaled
        /// by difficulty and the global radiation factor.
        /// </summary>
        public float GetTargetRadiationForTimeAndDifficulty(float time, DifficultyOrOff difficulty, float globalRadiationFactor)
        {
            return radiationEventSettings.radiationTargetForPlayTime.Evaluate(time)
                   * radiationEventSettings.GetDifficultyFactor(difficulty)
                   * globalRadiationFactor;
        }

        /// <summary>
        /// Sickness duration factor for the settlers' health, scaled by difficulty.
        /// </summary>
        public float GetSicknessDurationMultiplicatorForSettlerHealthAndDifficulty(float health, DifficultyOrOff difficulty)
        {
            return sicknessEventSettings.durationForSettlerHealth.Evaluate(health)
                   * sicknessEventSettings.GetDifficultyFactor(difficulty);
        }
    }
}
