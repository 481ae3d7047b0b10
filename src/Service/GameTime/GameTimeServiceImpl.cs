/*
 * Keeps the simulation clock: a year counter, seconds into the current year, a day/night flag
 * derived from that fraction, a total elapsed count and a separate shader clock, all held in a
 * GameTimeData object fetched from the data service. SetGameSpeed sets a target multiplier. Each
 * Tick eases the applied multiplier toward that target, scales the frame delta by it, advances the
 * counters, updates the shader clock and then reads the speed hotkeys. OnNewSession or
 * OnSaveGameLoaded must assign the data object before Reset or Tick touch it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Generator;
using Service.Data;
using Service.Input;
using Service.UI;
using Framework.Services;
using UnityEngine;
using static Service.Input.InputServiceImpl;
using static Service.GameTime.IGameTimeService;

namespace Service.GameTime
{
    public class GameTimeServiceImpl : IGameTimeService
    {
        [InjectService]
        private IInputService inputService;
        [InjectService]
        private IDataService dataService;
        [InjectService]
        private IUIService uiService;


        #region Game Time Data
        GameTimeData data;
        #endregion

        #region Game Speed
        /// <summary>
        /// Multiplier per speed setting; Paused maps to 0, so the scaled delta becomes zero. It is
        /// public and static, so other code reads the same factors.
        /// </summary>
        public static readonly Dictionary<GameSpeedEnum, float> gameSpeedLUT = new Dictionary<GameSpeedEnum, float>
        {
            { GameSpeedEnum.Default, 1 },
            { GameSpeedEnum.Paused, 0 },
            { GameSpeedEnum.Fast, 2 },
            { GameSpeedEnum.VeryFast, 4 },
            { GameSpeedEnum.EDITOR_VERYFAST, 25 }
        };
        /// <summary>
        /// The selected speed, exposed as an observable for subscribers; gameSpeedValue holds its
        /// multiplier, which is the target that Tick eases toward.
        /// </summary>
        private ObservableData<GameSpeedEnum> gameSpeed = new ObservableData<GameSpeedEnum>(GameSpeedEnum.Default);
        private float gameSpeedValue = 1f;
        #endregion

        private Vector4 shaderTime;
        /// <summary>
        /// The multiplier actually applied to the frame delta; it lags behind gameSpeedValue while
        /// a change between two nonzero speeds is being eased in.
        /// </summary>
        private float currentGameSpeedValue;
        private float currentDeltaTime;

        private bool advanceShaderTimeOnPause = false;
        private GameSpeedEnum shaderSpeedOnPause = GameSpeedEnum.Default;

        /// <summary>
        /// The last speed chosen with setByPlayer; ResetToLastPlayerSetGameSpeed restores it when
        /// leaving pause.
        /// </summary>
        private GameSpeedEnum lastGameSpeed = GameSpeedEnum.Default;

        /// <summary>
        /// Tick divides the remaining speed gap by this many unscaled seconds to get its easing
        /// step.
        /// </summary>
        private const float GameSpeedChangeDuration = 0.1f;

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public bool GetAdvanceShaderTimeOnPause()
        {
            return this.advanceShaderTimeOnPause;
        }

        public void Reset()
        {
            SetGameSpeed(GameSpeedEnum.Default);

            this.data.totalSecondCount = 0;
            // Starts the clock 30 percent into year 1: 720 × 0.3 = 216 seconds, a normalized
            // daytime of 0.3, which lies inside the daytime range.
            this.data.currentSecondCount = GameTimeConfig.SECONDS_PER_YEAR * 0.3f;
            this.data.currentYear = 1;// StartGame - FirstYear
        }

        public void SetGameSpeed(GameSpeedEnum speed, bool setByPlayer = false, bool forceApply = false)
        {
            // Captured before any assignment. It is true when the applied multiplier is zero, on
            // the first call or right after a pause, and then the new speed applies at once
            // instead of easing in. Example: Paused → Fast sets the applied value straight to 2,
            // while Default → VeryFast leaves it at 1 for Tick to ramp up to 4.
            var setup = this.currentGameSpeedValue == 0;

            // Only player-chosen speeds are remembered, so pausing and
            // ResetToLastPlayerSetGameSpeed do not overwrite the speed to return to.
            if (setByPlayer)
            {
                this.lastGameSpeed = speed;
            }

            this.gameSpeed.Value = speed;
            this.gameSpeedValue = gameSpeedLUT[speed];

            //always assign currentGameSpeedValue when paused (otherwise shader time)
            if (speed == GameSpeedEnum.Paused)
            {
                this.currentGameSpeedValue = 0.0f;
            }
            else if (setup)
            {
                this.currentGameSpeedValue = this.gameSpeedValue;
            }
        }

        public void ResetToLastPlayerSetGameSpeed()
        {
            // Passes setByPlayer as false, so lastGameSpeed stays unchanged.
            SetGameSpeed(lastGameSpeed);
        }

        

        #region Time Data

        public GameSpeedEnum GetGameSpeed()
        {
            return this.gameSpeed.Value;
        }

        public float GetGameSpeedValue()
        {
            return this.gameSpeedValue;
        }

        public int GetCurrentYear()
        {
            return this.data.currentYear;
        }

        public float GetCurrentYearF()
        {
            return this.data.currentYearF;
        }

        public float GetSecondsPerYear()
        {
            return GameTimeConfig.SECONDS_PER_YEAR;
        }

        public float ToDeltaYear(float deltaTime)
        {
            // Example: 72 scaled seconds is 72 / 720 = 0.1 year.
            return deltaTime / GameTimeConfig.SECONDS_PER_YEAR;
        }

        public float ToDeltaMinute(float deltaTime)
        {
            return deltaTime / 60f;
        }


        public bool IsDaytime()
        {
            return this.data.isDaytime;
        }

        public ObservableData<bool> GetGameTimeDataChangedObservable()
        {
            return this.data.hasChanged;
        }
        #endregion

        public float Tick(float unscaledDeltaTime)
        {
            // The step limit is the remaining gap divided by 0.1, times the frame time. Each tick
            // therefore closes the fraction dt / 0.1 of the gap, and a frame of 0.1 s or longer
            // jumps straight to the target. Example: applied 1, target 2, dt 0.02 gives a step of
            // 0.2, reaching 1.2.
            this.currentGameSpeedValue = Mathf.MoveTowards(this.currentGameSpeedValue, this.gameSpeedValue, Mathf.Abs(this.gameSpeedValue - this.currentGameSpeedValue) / GameSpeedChangeDuration * unscaledDeltaTime);
            this.currentDeltaTime = unscaledDeltaTime * this.currentGameSpeedValue;


            this.data.totalSecondCount += currentDeltaTime;

            // Rollover example: 700 + 30 = 730 reaches 720, so the count wraps to 10 and the year
            // goes up by one. Because of the modulo, one tick raises the year by at most one.
            this.data.currentSecondCount += currentDeltaTime;

            //new year
            if (this.data.currentSecondCount >= GameTimeConfig.SECONDS_PER_YEAR)
            {
                this.data.currentSecondCount = this.data.currentSecondCount % GameTimeConfig.SECONDS_PER_YEAR;
                data.currentYear++;

                Framework.Logger.Log($"New Year:{data.currentYear}");

                // Notifies listeners of the data-changed observable; it is marked again below when
                // day and night flip.
                data.hasChanged.MarkDirty();

            }
            // Example: year 3 with 360 seconds gives 3 + 360 / 720 = 3.5.
            this.data.currentYearF = this.data.currentYear + (this.data.currentSecondCount / GameTimeConfig.SECONDS_PER_YEAR);

            //update daytime
            bool isDaytimeBeforeTick = this.data.isDaytime;

            // Both bounds are exclusive, so a normalized value of exactly 0.25 or 0.75 counts as
            // night.
            if (GetNormalizedDaytime() > GameTimeConfig.NORMALIZED_DAYTIME_RANGE_X && GetNormalizedDaytime() < GameTimeConfig.NORMALIZED_DAYTIME_RANGE_Y)
            {
                this.data.isDaytime = true;
            }
            else
            {
                this.data.isDaytime = false;
            }

            if(isDaytimeBeforeTick != this.data.isDaytime)
            {
                data.hasChanged.MarkDirty();
            }

            // Shader time runs on the unscaled delta and the target multiplier, not the eased one.
            AdvanceShaderTime(unscaledDeltaTime);

            // Input is read after time has advanced, so a speed change made here takes effect from
            // the next Tick.
            CheckInput();

            return currentDeltaTime;
        }

        public void AdvanceShaderTime(float unscaledDeltaTime)
        {
            // Uses the target multiplier. While paused that is 0, unless
            // SetAdvanceShaderTimeOnPause enabled a substitute speed.
            float shaderSpeed = this.gameSpeedValue;
            if (this.gameSpeed.Value == GameSpeedEnum.Paused && this.advanceShaderTimeOnPause)
            {
                shaderSpeed = gameSpeedLUT[this.shaderSpeedOnPause];
            }

            this.data.shaderSeconds += unscaledDeltaTime * shaderSpeed;
            // fix imprecision with large floats 
            if (this.data.shaderSeconds > GameTimeConfig.SECONDS_PER_YEAR * 20)
            {
                // Wraps at 20 years, which is 14400 seconds; example: 14410 becomes 10.
                this.data.shaderSeconds = this.data.shaderSeconds % (GameTimeConfig.SECONDS_PER_YEAR * 20);
            }

            // Packs four rates of the same clock (1/20, 1, 2 and 3 times) into the global shader
            // vector _CustomTime.
            this.shaderTime.x = this.data.shaderSeconds / 20f;
            this.shaderTime.y = this.data.shaderSeconds;
            this.shaderTime.z = this.data.shaderSeconds * 2f;
            this.shaderTime.w = this.data.shaderSeconds * 3f;
            Shader.SetGlobalVector("_CustomTime", shaderTime);

        }

        private void CheckInput()
        {
            // Hotkeys are ignored unless the ingame UpperHUD view is open.
            if (!this.uiService.IsViewOpen(UserInterface.CanvasType.Ingame, "UpperHUD"))
            {
                return;
            }
            var inputState = this.inputService.GetCurrentInputState();
            // Only the first matching action in this chain is handled per tick. Pause toggles
            // between Paused and the last player-chosen speed.
            if (inputState.gamespeedPause.performed)
            {
                //pause
                if (gameSpeed.Value != GameSpeedEnum.Paused)
                {
                    SetGameSpeed(GameSpeedEnum.Paused);
                }
                else
                {
                    ResetToLastPlayerSetGameSpeed();
                }
                
            }
            else if (inputState.gamespeedDefault.performed)
            {
                SetGameSpeed(GameSpeedEnum.Default, true);
            }
            else if (inputState.gamespeedFast.performed)
            {
                SetGameSpeed(GameSpeedEnum.Fast, true);
            }
            else if (inputState.gamespeedFastest.performed)
            {
                SetGameSpeed(GameSpeedEnum.VeryFast, true);
            }
        }

        public float GetDeltaTime() => this.currentDeltaTime;

        public float GetNormalizedDaytime()
        {
            return this.data.currentSecondCount / GameTimeConfig.SECONDS_PER_YEAR;
        }

        public float GetTotalSeconds()
        {
            return this.data.totalSecondCount;
        }

        public ObservableData<GameSpeedEnum> GetGameSpeedObservable()
        {
            return this.gameSpeed;
        }

        public void SetAdvanceShaderTimeOnPause(bool advanceOnPause, GameSpeedEnum speed)
        {
            this.advanceShaderTimeOnPause = advanceOnPause;
            this.shaderSpeedOnPause = speed;
        }

        public void OnNewSession()
        {
            // The data must be fetched before Reset, which writes into it.
            data = dataService.Get<GameTimeData>();
            Reset();
        }

        public async Task OnSaveGameLoaded()
        {
            // Reset is not called here, so the counters come from whatever object the data service
            // returns.
            data = dataService.Get<GameTimeData>(false);
            await Task.Yield();
        }

        public void OnQuit()
        {
        }

        public void OnExitSession()
        {
        }
    }
}
