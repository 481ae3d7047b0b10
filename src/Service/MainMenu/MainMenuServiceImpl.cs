/*
 * Runs the main menu backdrop. SpawnMainMenuWorld tears down any previous world, creates a misc
 * ECS world with rendering and destroy systems, spawns a randomly picked ruin set and takes its
 * camera spots from the ruin set's menu component. Once spawned, TickWorld drives those systems
 * and SetCameraPosition places the camera and clears fog of war around it; both stop acting once
 * DestroyWorld clears worldSpawned. The sessionRunning flag is set from outside through
 * ToggleSessionRunningState. It decides whether new-session and quit requests open a confirmation
 * dialog or act at once, and it also blocks camera moves.
 */
using System;
using System.Collections.Generic;
using Components;
using Data;
using Framework.Services;
using Gamestate;
using Leopotam.EcsLite;
using UnityEngine;
using Systems;
using Graph.POIGraph;
using SharedData.Data.RuinSets;
using Unity.Mathematics;
using UserInterface;
using Random = UnityEngine.Random;
using Task = System.Threading.Tasks.Task;

namespace Service.MainMenu
{
    using SessionOptions = global::Data.SessionOptions;
    public partial class MainMenuServiceImpl : IMainMenuService
    {
        [InjectService]
        private Data.IDataService dataService;

        [InjectService]
        private Lighting.ILightingService lightingService;

        [InjectService]
        private Asset.IAssetService assetService;

        [InjectService]
        private POI.IPOIService poiService;

        [InjectService]
        private GameplayCamera.IGameplayCameraService gameplayCameraService;

        [InjectService]
        private FogOfWar.IFogOfWarService fogOfWarService;

        [InjectService]
        private EntityManager.IEntityManagerService entityManager;

        [InjectService]
        private Framework.Services.GamestateService.IGamestateService gamestateService;

        [InjectService]
        private Session.ISessionService sessionService;

        [InjectService]
        private UI.IUIService uiService;

        /// <summary>
        /// Created and initialized in SpawnMainMenuWorld, and only run or destroyed while
        /// worldSpawned is true, so it is never touched before the first spawn.
        /// </summary>
        private EcsSystems generalSystems;
        /// <summary>
        /// Set by RemoveFakeMenu and never reset, so the scene search happens at most once.
        /// </summary>
        private bool fakeMenuDeleted;
        /// <summary>
        /// Radius of the spawned ruin set, multiplied by fogOfWarRadiusMultiplier to size the
        /// fog-clearing circle.
        /// </summary>
        private float ruinSetRadius;
        /// <summary>
        /// True from the end of SpawnMainMenuWorld until the next DestroyWorld, and it gates camera
        /// moves, ticking and teardown.
        /// </summary>
        private bool worldSpawned;

        /// <summary>
        /// The last camera position we set.
        /// </summary>
        private int currentCamerPosition;

        /// <summary>
        /// do we have a session currently running?
        /// </summary>
        private bool sessionRunning;

        /// <summary>
        /// The settings that were loaded at the start of the main menu.
        /// </summary>
        private MainMenuSettings settings;

        /// <summary>
        /// The settings that were loaded at the start of the main menu.
        /// </summary>
        public MainMenuSettings Settings
        {
            // Loads from Resources on first access and caches the result. A missing asset leaves
            // the field null, so the load is tried again on the next access.
            get
            {
                if (settings == null)
                {
                    settings = IMainMenuService.GetSettings();
                }
                return settings;
            }
        }

        /// <summary>
        /// The time of the last save.
        /// </summary>
        private float lastSaveTime;

        /// <summary>
        /// EcsSystems runs systems in the order they are added, so renderer setup and rendering
        /// come before the two destroy systems within each Run.
        /// </summary>
        private EcsSystems CreateGeneralSystems(EZMiscWorld world)
        {
            var systems = new EcsSystems(world);

            systems
               .Add(new SetupRendererSystem(world, 0, 0))
               .Add(new RenderSystem(world, 0))
               .Add(new DestroyRendererSystem(world))
               .Add(new DestroyEntitySystem(world));

            return systems;
        }

        /// <summary>
        /// Only yields once, because the world is built later in SpawnMainMenuWorld.
        /// </summary>
        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        /// <summary>
        /// These session lifecycle hooks do nothing; session state reaches this class only through
        /// ToggleSessionRunningState.
        /// </summary>
        public void OnExitSession()
        {
        }

        public void OnNewSession()
        {
        }

        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }

        /// <summary>
        /// Does nothing while a session runs or before the world is spawned. Indices at or past the
        /// number of camera locations are ignored and keep the current index, so with no locations
        /// every call returns early.
        /// </summary>
        public void SetCameraPosition(int index, bool animate = false)
        {
            if (sessionRunning || !worldSpawned)
            {
                return;
            }

            if (index >= cameraLocations.Count)
            {
                return;
            }

            var cameraLocation = cameraLocations[index];
            // Turns around the up axis by ruinRotation, the same angle the ruin set was spawned
            // with, so the stored camera spots line up with the rotated ruins.
            var pivotRotation = Quaternion.Euler(Vector3.up * Settings.ruinRotation);
            gameplayCameraService.SetFixedCameraView(pivotRotation, cameraLocation.position, cameraLocation.rotation,
                animate);

            // Fog is cleared around the dolly position the camera service reports after the
            // change. For example, radius 20 with multiplier 1.5 clears a circle of radius 30.
            var dollyPosition = gameplayCameraService.GetCurrentCameraDollyPosition();

            fogOfWarService._RemoveFogOfWarForCircle(dollyPosition, ruinSetRadius * Settings.fogOfWarRadiusMultiplier,
                Settings.fogOfWarSoftness);

            // Stored only after a successful move, so the parameterless overload reapplies the
            // last valid spot.
            currentCamerPosition = index;
        }

        /// <summary>
        /// Spawns through the POI service right away, then yields once before the caller continues.
        /// </summary>
        private async Task SpawnRuinSet(IngameRuinSet ruinSet, Vector3 worldPos, float yRotation, EZMiscWorld miscWorld)
        {
            poiService.SpawnRuinSet(ref ruinSet, worldPos, yRotation, 0, miscWorld);
            await Task.Yield();
        }

        public async Task SpawnMainMenuWorld()
        {
            // Tears down any previous world first, so its systems are destroyed before miscWorld
            // and generalSystems are replaced.
            await DestroyWorld();
            miscWorld = entityManager.CreateWorld<EZMiscWorld>(0, 0);
            generalSystems = CreateGeneralSystems(miscWorld);
            generalSystems.Init();

            // Random.Range with int arguments excludes the upper bound, so with 3 IDs it picks
            // index 0, 1 or 2.
            var setIDs = assetService.GetSettings().uiSettings.mainMenuVisual;
            var ruinSetID = setIDs[Random.Range(0, setIDs.Count)];
            var ruinSet = assetService.GetRuinSet(ruinSetID);
            await SpawnRuinSet(ruinSet, Vector3.zero, Settings.ruinRotation, miscWorld);

            ruinSetRadius = ruinSet.radius;

            // If the ruin set lacks the menu component, the previous camera locations stay in
            // place; before the first such component this is an empty list.
            if (ruinSet.GetComponent<MainMenuRuinSetComponent>(out var menuRuinSetComponent) &&
                cameraLocations != menuRuinSetComponent.cameraLocations)
            {
                cameraLocations = menuRuinSetComponent.cameraLocations;
            }

            // Must be set before SetCameraPosition, which returns early without it. The spot used
            // is currentCamerPosition, which DestroyWorld reset to 0 if a world existed.
            worldSpawned = true;
            SetCameraPosition(false);
            UpdateTimeOfDayNow();
        }

        public async Task DestroyWorld()
        {
            if (worldSpawned)
            {
                // Cleared first so TickWorld and SetCameraPosition stop using the systems about to
                // be destroyed. Only the systems are destroyed here, not miscWorld or the spawned
                // ruins.
                worldSpawned = false;
                currentCamerPosition = 0;
                generalSystems.Destroy();

                await Task.Yield();
            }
        }

        public void UpdateTimeOfDayNow()
        {
            // Lighting receives the time-slot value for the snapped time of day, not the raw time.
            lightingService.SetNormalizedTimeOfDay(IMainMenuService.GetNormalizedTimeFloat(Settings));
        }

        public void RemoveFakeMenu()
        {
            // FindObjectOfType returns null when no FakeMenu exists. The flag is set either way,
            // so IsFakeMenuActive reports false after the first call.
            if (!fakeMenuDeleted)
            {
                var fakeMenu = UnityEngine.Object.FindObjectOfType<FakeMenu>();
                if (fakeMenu != null)
                {
                    UnityEngine.Object.Destroy(fakeMenu.gameObject);
                }

                fakeMenuDeleted = true;
            }
        }

        public bool IsFakeMenuActive()
        {
            return !fakeMenuDeleted;
        }

        public void TickWorld(float unscaledDeltaTime)
        {
            if (worldSpawned)
            {
                // Nothing runs before the world is spawned or after it is destroyed.
                generalSystems.Run(unscaledDeltaTime);
            }
        }

        public void SetCameraPosition(bool animate = false)
        {
            // Still returns early while a session runs, because the indexed overload checks
            // sessionRunning.
            SetCameraPosition(currentCamerPosition, animate);
        }

        public void FadeBlurredBackgound(bool show, bool setImmediatly = false)
        {
            // Does nothing when no BlurBackground instance exists.
            if (BlurBackground.Instance != null)
            {
                BlurBackground.Instance.Fade(show, setImmediatly);
            }
        }

        public void ToggleSessionRunningState(bool sessionRunning)
        {
            this.sessionRunning = sessionRunning;
        }

        public bool IsSessionRunning()
        {
            return sessionRunning;
        }

        public void DeleteSavegameWithPrompt(Data.SavegameMetaData savegameMeta, Action reloadAction)
        {
            // Nothing is deleted here; the metadata and callback are handed to the dialog
            // definition as its data.
            uiService.OpenView(CanvasType.Dialog, "DefaultDialog", new UIView_DialogData()
            {
                uiDefinition = typeof(UIDef_PromptDeleteSavegame), data = new UIDef_MainMenu_LoadGameDetails.DeleteSaveData()
                {
                    savegameMeta = savegameMeta,
                    reloadAction = reloadAction
                },
            });
        }

        public void CreateNewSessionWithPrompt(ref SessionOptions newSessionContext)
        {
            // With no session running there is nothing to lose, so the session is created at once.
            if (sessionRunning)
            {
                uiService.OpenView(CanvasType.Dialog, "DefaultDialog", new UIView_DialogData()
                {
                    uiDefinition = typeof(UIDef_PromptNewSession), data = newSessionContext
                });
            }
            else
            {
                CreateNewSession(ref newSessionContext);
            }
        }

        public void QuitGameWithPrompt()
        {
            // Prompts only when a session runs and more than quitPromptThreshold seconds of
            // unscaled time have passed since the last save. With a save at 100 s and a threshold
            // of 30, the prompt appears after 130 s; before that the game quits at once.
            // lastSaveTime starts at 0.
            if (sessionRunning && Time.unscaledTime > this.lastSaveTime + Settings.quitPromptThreshold)
            {
                uiService.OpenView(CanvasType.Dialog, "DefaultDialog", new UIView_DialogData()
                {
                    uiDefinition = typeof(UIDef_PromptQuitGame)
                });
            }
            else
            {
                QuitGame();
            }
        }
        
        public void QuitGame()
        {
            Application.Quit();
        }

        public void CreateNewSession(ref SessionOptions newSessionContext)
        {
            if (sessionRunning)
            {
                // A running session is first cleaned up, with CreateSession as the next state
                // carrying the options.
                gamestateService.SwitchTo<CleanupSessionGS>(new CleanupSessionGS.Context(CleanupSessionGS.Context.NextState.CreateSession, newSessionContext), true);
            }
            else
            {
                gamestateService.SwitchTo<CreateSessionGS>(newSessionContext, false);
            }
        }

        public void DeleteSavegame(Data.SavegameMetaData savegameMeta, Action reloadAction)
        {
            // The callback runs after the delete call returns and is skipped when null.
            sessionService.DeleteSavegame(savegameMeta, true);
            reloadAction?.Invoke();
        }

        public void UpdateLastSaveTime()
        {
            // Uses unscaled time, matching the comparison in QuitGameWithPrompt.
            this.lastSaveTime = Time.unscaledTime;
        }

        public void DeleteSessionWithPrompt(int sessionID, Action reloadAction)
        {
            uiService.OpenView(CanvasType.Dialog, "DefaultDialog", new UIView_DialogData()
            {
                uiDefinition = typeof(UIDef_PromptDeleteSession), data = new UIDef_MainMenu_LoadGameDetails.DeleteSessionData()
                {
                    sessionID = sessionID,
                    reloadAction = reloadAction
                }
            });
        }
        
        public void DeleteSession(int sessionID, Action reloadAction)
        {
            // Same order as DeleteSavegame: delete first, then the optional callback.
            sessionService.DeleteSession(sessionID);
            reloadAction?.Invoke();
        }
        
        /// <summary>
        /// Camera spots indexed by SetCameraPosition. They are replaced from the spawned ruin set's
        /// menu component and kept across spawns when that component is missing.
        /// </summary>
        private List<Graph.POIGraph.Data.Transform> cameraLocations = new List<Graph.POIGraph.Data.Transform>();
    }
}
