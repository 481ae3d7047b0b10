/*
 * Maps each gamestate type to the UI canvasses it needs and switches canvasses and input maps when
 * the game changes state. SetUIState first deactivates the old state's canvasses that the new
 * state does not list, then activates or spawns each canvas of the new state, and last turns the
 * ingame and camera input maps on or off for the new state type. The same map, built in the
 * constructor, also decides whether a transition fades to black and which canvas types a state
 * uses. currentStateType is the only state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework.Services;
using Framework.Services.GamestateService;
using Gamestate;
using GentlyUI;
using Service.Input;
using Service.UI;
using UnityEngine;
using UserInterface;
using Debug = UnityEngine.Debug;

namespace Service.UIState
{
    public class UIStateServiceImpl : IUIStateService
    {
        [InjectService] private IUIService uiService;
        [InjectService] private IInputService inputService;
        
        private Dictionary<Type, List<string>> stateToUI;
        private Type currentStateType;

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        /// <summary>
        /// Calling again with the same state type does nothing, so canvasses opened or closed in
        /// between are not re-synced.
        /// </summary>
        public void SetUIState(IGamestate state)
        {
            Type gamestateType = state.GetType();
            if (currentStateType == gamestateType)
            {
                return;
            }
            
            // Must run before currentStateType is updated, because it reads the old type to know
            // which canvasses to drop. Example: going from SessionGS to ExpeditionGS deactivates
            // only Ingame, since IngameWorld, Debug and Tutorial are listed for both states.
            ResetCurrentStateType(gamestateType);
            currentStateType = gamestateType;
            
            // A state missing from the map activates nothing but still gets its input maps set
            // below; an empty list, as for Test_RendererGS, also activates nothing but logs no
            // warning.
            if (stateToUI.ContainsKey(currentStateType))
            {
                List<string> canvasses = stateToUI[currentStateType];
                for (int i = 0, n = canvasses.Count; i < n; i++)
                {
                    string canvasId = canvasses[i];
                    // Canvasses that already exist are activated and missing ones are spawned;
                    // canvasses kept from the old state are activated again here as well.
                    if (UIManager.Instance.GetCanvas(canvasId) != null)
                    {
                        // their mono awake is called at the spawn, but inactive canvasses won't awake their mono if they are not spawned in yet
                        // this was for the hub module ui to open the ingame ui
                        // the UI is getting spawned only when activation is requested now for activation
                        UIManager.Instance.ActivateCanvas(canvasId);
                    }
                    else
                    {
                        UIManager.Instance.SpawnCanvas(canvasId);
                    }
                }
            }
            else
            {
                Debug.LogWarning("GameState has no ui state implemented.");
            }

            // Input maps follow the new state type even when that type has no UI entry.
            if (AllowIngameInput())
            {
                inputService.ActivateIngameInputMap();
            }
            else
            {
                inputService.DeactivateIngameInputMap();
            }
            
            if (AllowCameraInput())
            {
                inputService.ActivateCameraInputMap();
            }
            else
            {
                inputService.DeactivateCameraInputMap();
            }
        }

        private void ResetCurrentStateType(Type newState)
        {
            // Nothing is dropped on the first call or when the old state had no entry.
            if ((currentStateType == null) || !stateToUI.ContainsKey(currentStateType))
            {
                return;
            }
            
            List<string> oldCanvasses = stateToUI[currentStateType];
            List<string> canvassesToKeep = null;
            if (stateToUI.ContainsKey(newState))
            {
                canvassesToKeep = stateToUI[newState];
            }

            for (int i = 0, n = oldCanvasses.Count; i < n; i++)
            {
                string oldCanvasId = oldCanvasses[i];
                // If the new state has no entry, every old canvas is deactivated.
                if (canvassesToKeep == null || !canvassesToKeep.Contains(oldCanvasId))
                {
                    UIManager.Instance.DeactivateCanvas(oldCanvasId);
                }
            }
        }

        /// <summary>
        /// A null state gives false here, while the Type overload gives true for null.
        /// </summary>
        public bool ShouldBlackFade(IGamestate state)
        {
            if (state == null) return false;
            return ShouldBlackFade(state.GetType());
        }

        /// <summary>
        /// True when the state lists LoadingScreen among its canvasses; state types missing from
        /// the map give false.
        /// </summary>
        public bool ShouldBlackFade(Type stateType)
        {
            if (stateType == null)
            {
                return true;
            }

            if (stateToUI.ContainsKey(stateType))
            {
                List<string> canvasses = stateToUI[stateType];
                for (int i = 0, n = canvasses.Count; i < n; i++)
                {
                    if (canvasses[i] == "LoadingScreen")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fades only when exactly one side shows nothing but the LoadingScreen. Example: SessionGS
        /// to CreateSessionGS compares false with true, so it fades; CreateSessionGS to
        /// LoadSessionGS is loading-only on both sides, so it does not. Both types must be keys in
        /// the map, because the indexer is read unchecked and throws KeyNotFoundException
        /// otherwise.
        /// </summary>
        public bool ShouldBlackFade(IGamestate currentState, IGamestate nextState)
        {
            if (currentState == null || nextState == null)
            {
                return false;
            }

            Type currentStateType = currentState.GetType();
            Type nextStateType = nextState.GetType();

            List<string> currentStateCanvasses = stateToUI[currentStateType];
            List<string> nextStateCanvasses = stateToUI[nextStateType];

            bool currentIsLoadingScreenOnly = currentStateCanvasses.Count == 1 && currentStateCanvasses.Contains("LoadingScreen");
            bool nextIsLoadingScreenOnly =  nextStateCanvasses.Count == 1 && nextStateCanvasses.Contains("LoadingScreen");
            return (currentIsLoadingScreenOnly != nextIsLoadingScreenOnly);
        }

        private bool AllowIngameInput()
        {
            return currentStateType == typeof(SessionGS) || 
                   currentStateType == typeof(ExpeditionGS) || 
                   currentStateType == typeof(GameOverGS);
        }

        /// <summary>
        /// AutoSaveSessionGS is the one state that gets camera input without ingame input.
        /// </summary>
        private bool AllowCameraInput()
        {
            return currentStateType == typeof(SessionGS) || 
                   currentStateType == typeof(ExpeditionGS) || 
                   currentStateType == typeof(GameOverGS) ||
                   currentStateType == typeof(AutoSaveSessionGS);
        }

        /// <summary>
        /// Returns a new list on each call, empty for unmapped states, with each canvas id
        /// translated through the UI service in map order.
        /// </summary>
        public List<CanvasType> GetCanvassesForState(IGamestate state)
        {
            Type gamestateType = state.GetType();
            List<CanvasType> canvasTypes = new List<CanvasType>();
            if (stateToUI.ContainsKey(gamestateType))
            {
                List<string> canvasses = stateToUI[gamestateType];
                for (int i = 0, n = canvasses.Count; i < n; i++)
                {
                    canvasTypes.Add(uiService.GetCanvasTypeByCanvasIdentifier(canvasses[i]));
                }
            }

            return canvasTypes;
        }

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

        public UIStateServiceImpl()
        {
            // Several states share canvas ids, such as MainMenu for both MainMenuGS and
            // PauseMenuGS, so a switch between them keeps that canvas active, because
            // ResetCurrentStateType skips ids the new state also lists.
            stateToUI = new Dictionary<Type, List<string>>()
            {
                //usually UI canvasses are kept open during expeditions, what unavoidably means that they also remain open during expedition/session switch.
                //but you can define here that some canvasses are activated/deactivated when a gamestate is activated or deactivated.
                //keep this in mind when changing stuff here, because 1 UI canvas can be wanted in 2 different gamestates, and you wouldn't want it disappearing just because of a gamestate change
                {typeof(SessionGS), new List<string>
                {
                    "Ingame",
                    "IngameWorld",
                    "Debug",
                    "Tutorial"
                }},
                {typeof(ExpeditionGS), new List<string>
                {
                    "Expedition",
                    "IngameWorld",
                    "Debug",
                    "Tutorial"
                }},
                {typeof(MainMenuGS), new List<string>
                {
                    "MainMenu"
                }},
                {typeof(CreateSessionGS), new List<string>
                {
                    "LoadingScreen"
                }},
                {typeof(CleanupSessionGS), new List<string>
                {
                    "LoadingScreen"
                }},
                {typeof(LoadSessionGS), new List<string>
                {
                    "LoadingScreen"
                }},
                {typeof(StartupGS), new List<string>
                {
                    "Startup"
                }},
                {typeof(ExpeditionSandboxGS), new List<string>
                {
                    "LoadingScreen"
                }},
                {typeof(CleanupExpeditionSandboxGS), new List<string>
                {
                    "LoadingScreen"
                }},
                {typeof(BenchmarkGS), new List<string>
                {
                    "Ingame",
                    "IngameWorld",
                    "Debug"
                }},
                {typeof(Test_RendererGS), new List<string>
                {
                }},
                {typeof(GameOverGS), new List<string>
                {
                    "GameOver"
                }},
                {typeof(PauseMenuGS), new List<string>
                {
                    "MainMenu"
                }},
                {typeof(SaveSessionGS), new List<string>
                {
                    "SaveGame"
                }},
                {typeof(AutoSaveSessionGS), new List<string>
                {
                    "SaveGame",
                    "Ingame",
                    "IngameWorld",
                    "Debug",
                    "Tutorial"
                }},
                {typeof(MapLayoutPreviewGS), new List<string>
                {
                    "Debug"
                }}
            };
        }
    }
}
