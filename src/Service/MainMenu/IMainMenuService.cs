using System;
using Components;
using Framework.Services;
using Gamestate;
using Graph.POIGraph.Data;
using Leopotam.EcsLite;
using UnityEngine;
using Systems;
using Data;
using SharedData.Data.RuinSets;
using Unity.Mathematics;
using Task = System.Threading.Tasks.Task;

namespace Service.MainMenu
{
    using SessionOptions = global::Data.SessionOptions;
    [global::Generator.EZService]
    public interface IMainMenuService : IService
    {
        /// <summary>
        /// The number of seconds in a 24-hour day, used to normalise the system clock.
        /// </summary>
        const float TOTAL_SECONDS_IN_DAY = 86400f;

        /// <summary>
        /// Updates the normalized time of day inside the <see cref="LightingService"/>.
        /// </summary>
        void UpdateTimeOfDayNow();

        /// <summary>
        /// Sets the camera back to the given index and updates the fog of war.
        /// </summary>
        /// <param name="index">The new index. Indices beyond the available spots are ignored.</param>
        void SetCameraPosition(int index, bool animate = false);

        /// <summary>
        /// Sets the camera back to it's last known position and updates the fog of war over the current ruin set look.
        /// </summary>
        void SetCameraPosition(bool animate = false);

        /// <summary>
        /// Removes the menu prefab from the scene.
        /// </summary>
        void RemoveFakeMenu();

        /// <summary>
        /// Gets whether the fake menu is loaded into the scene as a prefab.
        /// </summary>
        bool IsFakeMenuActive();

        /// <summary>
        /// A huge task that spawns the world of the main menu and updates the camera position.
        /// </summary>
        System.Threading.Tasks.Task SpawnMainMenuWorld();

        /// <summary>
        /// Destroys the general systems of the main menu world.
        /// </summary>
        System.Threading.Tasks.Task DestroyWorld();

        /// <summary>
        /// Advances the generalSystems EcsSystems.
        /// </summary>
        void TickWorld(float unscaledDeltaTime);

        /// <summary>
        /// Fades the blurred background image.
        /// </summary>
        /// <param name="show">true = show, false = hide</param>
        /// <param name="setImmediatly">Shows/hides instantly.</param>
        void FadeBlurredBackgound(bool show, bool setImmediatly = false);

        /// <summary>
        /// Tells the <see cref="IMainMenuService"/> whether there is a session running.
        /// </summary>
        void ToggleSessionRunningState(bool sessionRunning);
        
        /// <summary>
        /// Gets whether there is a session ongoing right now, as set by <see cref="ToggleSessionRunningState"/>.
        /// </summary>
        bool IsSessionRunning();
        
        /// <summary>
        /// Opens the <see cref="UIDef_PromptQuitGame"/> dialog, if a session is running and the last save is too long ago. Otherwise quits immediatly.
        /// </summary>
        void QuitGameWithPrompt();
        
        /// <summary>
        /// Quits the game immediatly.
        /// </summary>
        void QuitGame();
        
        /// <summary>
        /// Opens a <see cref="UIDef_PromptDeleteSession"/> dialog for the given session.
        /// </summary>
        /// <param name="sessionID">The id of the session to be deleted.</param>
        /// <param name="reloadAction">The callback to call, when you clicked on the delete button.</param>
        void DeleteSessionWithPrompt(int sessionID, Action reloadAction = null);
        
        /// <summary>
        /// Instantly deletes the session without asking. Also calls the <see cref="reloadAction"/>, if given.
        /// </summary>
        /// <param name="sessionID">The id of the session to be deleted.</param>
        /// <param name="reloadAction">The callback to call, when you clicked on the delete button.</param>
        void DeleteSession(int sessionID, Action reloadAction = null);
        
        /// <summary>
        /// Opens a <see cref="UIDef_PromptDeleteSavegame"/> dialog for the given savegame.
        /// </summary>
        /// <param name="savegameMeta">The metadata of the savegame to be deleted.</param>
        /// <param name="reloadAction">The callback to call, when you clicked on the delete button.</param>
        void DeleteSavegameWithPrompt(Data.SavegameMetaData savegameMeta, Action reloadAction);
        
        /// <summary>
        /// Instantly deletes the savegame without asking. Also calls the <see cref="reloadAction"/>, if given.
        /// </summary>
        /// <param name="savegameMeta">The metadata of the savegame to be deleted.</param>
        /// <param name="reloadAction">The callback to call, when you clicked on the delete button.</param>
        void DeleteSavegame(Data.SavegameMetaData savegameMeta, Action reloadAction);

        /// <summary>
        /// Opens a <see cref="UIDef_PromptNewSession"/> dialog, if a session is running. Otherwise calls <see cref="CreateNewSession"/> directly.
        /// </summary>
        /// <param name="newSessionContext">The context of the new session. Tells the <see cref="CreateSessionGS"/> gamestate, later how to generate the world and so on.</param>
        void CreateNewSessionWithPrompt(ref SessionOptions newSessionContext);

        /// <summary>
        /// Cleanes the current session immediatly and switches to the <see cref="CreateSessionGS"/> gamestate.
        /// </summary>
        /// <param name="newSessionContext">The context of the new session. Tells the <see cref="CreateSessionGS"/> gamestate, later how to generate the world and so on.</param>
        void CreateNewSession(ref SessionOptions newSessionContext);

        /// <summary>
        /// Updates the time, when the game was last saved, so we know, when it's enough time to exit the game without asking.
        /// </summary>
        void UpdateLastSaveTime();

        /// <summary>
        /// Helper function to get the main menu settings.
        /// </summary>
        public static MainMenuSettings GetSettings()
        {
            // This path must match MainMenuSettings.EXPECTED_PATH under a Resources folder. If the
            // asset is missing, Load returns null.
            return Resources.Load<MainMenuSettings>("Settings" + "/" + nameof(MainMenuSettings));
        }

        /// <summary>
        /// Returns 0..1 time of day, depending on either user driven time of day or given normalized menu time.
        /// </summary>
        public static float GetNormalizedTimeOfDay(MainMenuSettings settings)
        {
            float timeOfDay;
            if (settings.timeOfDayDrivenMenuTime)
            {
                // The local wall-clock seconds since midnight, divided by 86400, gives a value in
                // 0..1. For example, 18:00 is 64800 / 86400 = 0.75.
                timeOfDay = (float) DateTime.Now.TimeOfDay.TotalSeconds / TOTAL_SECONDS_IN_DAY;
            }
            else
            {
                timeOfDay = settings.menuTime;
            }

            // Snaps the time to the nearest slot boundary. With 4 slots, 0.6 becomes round(2.4)/4
            // = 0.5, and 0.9 becomes round(3.6)/4 = 1.0. An empty timeSlots array divides by zero
            // here.
            timeOfDay = Mathf.Round(timeOfDay * settings.timeSlots.Length) / settings.timeSlots.Length;
            // Keeps the result below 1 so it never names a slot past the last one. With 4 slots,
            // 1.0 is clamped to 0.75, which is also where late evening lands instead of wrapping
            // to midnight.
            timeOfDay = Mathf.Clamp(timeOfDay, 0f, 1f - 1f / settings.timeSlots.Length);
            return timeOfDay;
        }

        /// <summary>
        /// Gets the time slot value for the rounded time of day.
        /// </summary>
        public static float GetNormalizedTimeFloat(MainMenuSettings settings)
        {
            // Rounding to the nearest index recovers the slot that the snapped time names. With 4
            // slots, 0.5 gives (0.5*4) = 2, which rounds to index 2. A time of 0 gives index 0.
            // Because of the clamp above, the index never reaches timeSlots.Length.
            var round = Mathf.RoundToInt(GetNormalizedTimeOfDay(settings) * settings.timeSlots.Length);
            return settings.timeSlots[round];
        }
    }
}
