using Framework.Services;
using Generator;
using Service.Data;

namespace Service.GameTime
{
    /// <summary>
    /// Clock service; Tick must run each frame for time, daytime and shader time to advance.
    /// </summary>
    [EZService]
    public interface IGameTimeService : IService
    {
        /// <summary>
        /// Advances the game time and returns the delta time scaled by the current game speed.
        /// </summary>
        public float Tick(float unscaledDeltaTime);

        /// <summary>
        /// Advances the time used by shaders; while paused only if enabled via SetAdvanceShaderTimeOnPause.
        /// </summary>
        public void AdvanceShaderTime(float unscaledDeltaTime);

        /// <summary>
        /// Sets the game speed used for the simulation.
        /// It is NOT used for UI responsiveness.
        /// Paused stops the simulation time.
        /// </summary>
        public void SetGameSpeed(GameSpeedEnum speed, bool setByPlayer = false, bool forceApply = false);

        public GameSpeedEnum GetGameSpeed();

        public float GetGameSpeedValue();

        public void ResetToLastPlayerSetGameSpeed();

        /// <summary>
        /// To be used for gameplay systems that incorporate the game speed
        /// </summary>
        public float GetDeltaTime();

        public void Reset();

        /// <summary>
        /// Global sim time of the current year normalized between 0 and 1
        /// </summary>
        public float GetNormalizedDaytime();

        /// <summary>
        /// Global sim year
        /// </summary>
        public int GetCurrentYear();

        /// <summary>
        /// Global sim year with fractional part: int year + seconds / seconds per year;
        /// </summary>
        public float GetCurrentYearF();

        /// <summary>
        /// Gets the simulation defined length of a year in seconds
        /// </summary>
        /// <returns>Seconds per year</returns>
        public float GetSecondsPerYear();

        /// <summary>
        /// Converts the given delta time (at scaled game speed) to years
        /// </summary>
        public float ToDeltaYear(float deltaTime);

        /// <summary>
        /// Converts the given delta time (at scaled game speed) to minutes
        /// </summary>
        public float ToDeltaMinute(float deltaTime);

        /// <summary>
        /// Whether the normalized daytime lies between 0.25 and 0.75
        /// </summary>
        public bool IsDaytime();


        public ObservableData<bool> GetGameTimeDataChangedObservable();
        //How much in-game time has passed in total since the local sim simulation has been started.
        public float GetTotalSeconds();
        /// <summary>
        /// The speed is only used while paused and advanceOnPause is true.
        /// </summary>
        public void SetAdvanceShaderTimeOnPause(bool advanceOnPause, GameSpeedEnum speed = GameSpeedEnum.Default);
        public bool GetAdvanceShaderTimeOnPause();

        public ObservableData<GameSpeedEnum> GetGameSpeedObservable();

        public class GameTimeConfig
        {
            /// <summary>
            /// One year lasts 720 seconds at speed 1, and also forms one full day-night cycle.
            /// </summary>
            public const float SECONDS_PER_YEAR = 720f; // 12 minutes
            /// <summary>
            /// Fraction of the year where day begins; IsDaytime is true only strictly between this
            /// and RANGE_Y.
            /// </summary>
            public const float NORMALIZED_DAYTIME_RANGE_X = 0.25f;
            public const float NORMALIZED_DAYTIME_RANGE_Y = 0.75f;
        }

        [EZServiceData]
        public class GameTimeData
        {
            public float totalSecondCount = 0;
            public float shaderSeconds = 0;
            /// <summary>
            /// Seconds into the current year, kept in [0, SECONDS_PER_YEAR) by Tick.
            /// </summary>
            public float currentSecondCount;
            public int currentYear;
            public float currentYearF = 0;
            public bool isDaytime;
            /// <summary>
            /// Marked dirty on a new year and on each day/night change.
            /// </summary>
            public ObservableData<bool> hasChanged = new ObservableData<bool>();
        }
    }
}
