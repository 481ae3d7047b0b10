using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Framework.Services;
using GentlyUI;
using Leopotam.EcsLite;
using Service.Audio;
using Service.Data;
using Service.GameplayCamera;
using Service.Input;
using Service.IngameUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UserInterface;
using Mouse = UnityEngine.InputSystem.Mouse;
using Object = UnityEngine.Object;
using PlayerInput = UnityEngine.InputSystem.PlayerInput;
using GentlyUI.UIElements;

namespace Service.UI
{
	/// <summary>
	/// Takes care of managing ui views.
	/// Handles the interactions with the gently ui framework.
	/// </summary>
	public partial class UIServiceImpl : IUIService, IService
	{
        /// <summary>
        /// The main UIManager object instantiated from the prefab.
        /// </summary>
        private UIManager uiManager;

        /// <summary>
        /// Equals 'object' here and makes literally no sense but gently ui wants an object without type. Whatever.
        /// Needed especially for when activating input fields to allow 'pressedEnter' to be registered.
        /// </summary>
        private object data;

        /// <summary>
        /// Holds the currently selected UI element.
        /// </summary>
        private GameObject currentSelectedUIElement;

        /// <summary>
        /// Holds the currently selected input field.
        /// </summary>
        private GMInputField currentSelectedInputField;

        /// <summary>
        /// True when a input field is currently selected and focused.
        /// In that case we will deactivate the main input action maps.
        /// </summary>
        private bool inputLocked;

        /// <summary>
        /// Current screen size. Damn you unity for not really offering an event for a resolution change.
        /// </summary>
        private Vector2 screenSize;

        /// <summary>
        /// Starts from the screen size at construction time, while screenSize starts at zero, so
        /// the first tick always assigns Value once with the same size it already holds.
        /// </summary>
        private readonly ObservableData<Vector2> screenSizeChangedObservable = new(new Vector2(Screen.width, Screen.height));
        
        /// <summary>
        /// The ui canvas root objects.
        /// </summary>
        private readonly Dictionary<CanvasType, UIRoot> canvasRoots = new();

        /// <summary>
        /// Tooltip will be instantiated here.
        /// </summary>
        private Transform tooltipRootTransform;

        /// <summary>
        /// Used to inject the input service;
        /// </summary>
        [InjectService] private IInputService inputService;

        /// <summary>
        /// Cache for the input state here.
        /// </summary>
        private InputServiceImpl.CurrentInputState currentInput;

        /// <summary>
        /// The currently inspected entity.
        /// </summary>
        private int? currentInspectedEntity;
        
        /// <summary>
        /// Used to inject the gameplay camera service;
        /// </summary>
        [InjectService] private IGameplayCameraService gameplayCameraService;
        
        /// <summary>
        /// Used to inject the ingame ui service;
        /// </summary>
        [InjectService] private IIngameUIService ingameUIService;
        
        /// <summary>
        /// Cached fader view instance.
        /// </summary>
        private UIView_BlackFade faderView;
        
        /// <summary>
        /// Is here for convenience, prefab is configured according to this.
        /// </summary>
        private static readonly Dictionary<EntityUIFilter, Type> _entityDefinitionLUT = new()
        {
            {
                // blueprint
                new EntityUIFilter
                {
                    // Entries are tried in dictionary order and the first match wins, so more
                    // specific filters must come before broader ones with the same entity type.
                    // The building general entry only requires the tags below and would catch
                    // every building if it sat earlier.
                    entityType = 1ul,
                    tags = 2251799813685249ul,
                    // left empty on purpose!
                    requiredComponents = Array.Empty<Type>(),
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorBlueprint)
            },
            {
                // construction
                new EntityUIFilter
                {
                    // A filter passes only when the entity has every bit of tags and none of the
                    // bits of forbiddenTags.
                    entityType = 1ul,
                    tags = 2415919105ul,
                    forbiddenTags = 536870913ul,
                    // left empty on purpose!
                    requiredComponents = Array.Empty<Type>(),
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorConstruction)
            },
            {
                // towncenter building
                new EntityUIFilter {
                    // Town center, radar tower, housing, storage, production and the other
                    // storage-type entries share the same tags and forbiddenTags and differ only
                    // in their components, so their relative order decides which inspector a
                    // building with several of those components gets.
                    entityType = 1ul,
                    tags = 1ul,
                    forbiddenTags = 6442450945ul,
                    requiredComponents = new Type[] {
                        typeof(TownCenterComponent),
                    },
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorDepot)
            },
            {
                // other buildings with storage - radar tower/galactic teleporter for example
                new EntityUIFilter {
                    // Requires UnitRelevantComponent without WorkersComponent. A forbidden
                    // component whose pool does not exist in the world does not fail the filter;
                    // only one the entity owns does.
                    entityType = 1ul,
                    tags = 1ul,
                    forbiddenTags = 6442450945ul,
                    requiredComponents =  new Type[] {
                        typeof(UnitRelevantComponent)
                    },
                    forbiddenComponents = new Type[] {
                        typeof(WorkersComponent)
                    },
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorDepot)
            },
            {
                // housing
                new EntityUIFilter {
                    entityType = 1ul,
                    tags = 1ul,
                    forbiddenTags = 6442450945ul,
                    requiredComponents = new Type[] {
                        typeof(BuildingInhabitantsComponent)
                    },
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorHousing)
            },
            {
                // storage
                new EntityUIFilter {
                    entityType = 1ul,
                    tags = 1ul,
                    forbiddenTags = 6442450945ul,
                    requiredComponents = new Type[] {
                        typeof(StorageComponent)
                    },
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorDepot)
            },
            {
                // production
                new EntityUIFilter {
                    entityType = 1ul,
                    tags = 1ul,
                    forbiddenTags = 6442450945ul,
                    requiredComponents = new Type[] {
                        typeof(ConvertResourcesComponent)
                    },
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorProduction)
            },
            {
                // manual production
                new EntityUIFilter {
                    entityType = 1ul,
                    tags = 1ul,
                    forbiddenTags = 6442450945ul,
                    requiredComponents = new Type[] {
                        typeof(ManualProductionComponent)
                    },
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_Inspector_ManualProduction)
            },
            {
                // entity spawning
                new EntityUIFilter {
                    entityType = 1ul,
                    tags = 1ul,
                    forbiddenTags = 6442450945ul,
                    requiredComponents = new Type[] {
                        typeof(SpawnEntityComponent)
                    },
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorSpawnEntity)
            },
            {
                // NOTE: Reactor and outlander tower
                // entity consuming
                new EntityUIFilter
                {
                    entityType = 1ul,
                    tags = 1ul,
                    forbiddenTags = 6442450945ul,
                    requiredComponents = new Type[] {
                        typeof(ConsumeEntityComponent)
                    },
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorConsumeEntity)
            },
            {
                // destruction
                new EntityUIFilter
                {
                    // Shares the 1 bit with the building general entry, so it has to stay before
                    // that entry or destruction would never be chosen.
                    entityType = 1ul,
                    tags = 4563402753ul,
                    // left empty on purpose!
                    requiredComponents = Array.Empty<Type>(),
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorDestruction)
            },
            {
                // building general
                new EntityUIFilter
                {
                    // Catch-all for buildings, with no forbidden tags and no component
                    // requirements, so it must stay after every other filter with entity type 1.
                    entityType = 1ul,
                    tags = 1ul,
                    // left empty on purpose!
                    requiredComponents = Array.Empty<Type>(),
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorBuildingGeneric)
            },
            {
                // settler
                new EntityUIFilter
                {
                    // Settler and resource slot filters rely on the type alone, because an unset
                    // tags field is zero and HasTagAll with zero is expected to pass.
                    entityType = 2ul,
                    // left empty on purpose!
                    requiredComponents = Array.Empty<Type>(),
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorSettler)
            },
            {
                // resource slot
                new EntityUIFilter
                {
                    entityType = 7ul,
                    // left empty on purpose!
                    requiredComponents = Array.Empty<Type>(),
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorResourceSlot)
            },
            {
                // building mode - see BuildingModeService!
                new EntityUIFilter
                {
                    // Only this entry keeps building mode running when its inspector opens; every
                    // other match calls TryStopAllModes before opening.
                    entityType = 4ul,
                    requiredComponents = new Type[] {
                        typeof(BuildingModeComponent)
                    },
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_ContextInspector_BuildingMode)
            },
            {
                // units
                new EntityUIFilter
                {
                    entityType = 5ul,
                    tags = 5ul,
                    // left empty on purpose!
                    requiredComponents = Array.Empty<Type>(),
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_Inspector_Unit)
            },            
            {
                // point of interest
                new EntityUIFilter
                {
                    entityType = 9ul,
                    requiredComponents = new Type[] {
                        typeof(RuinVisualParentComponent)
                    },
                    forbiddenComponents = Array.Empty<Type>(),
                    ingameView = "Inspector"
                },
                typeof(UIDef_InspectorPOI)
            }
        };

        /// <summary>
        /// Swapping in the enum!
        /// </summary>
        private static readonly Dictionary<CanvasType, string> _canvasLUT = new()
        {
            {CanvasType.MainMenu, "MainMenu"},
            {CanvasType.Ingame, "Ingame"},
            {CanvasType.Startup, "Startup"},
            {CanvasType.Tooltip, "Tooltip"},
            {CanvasType.Dialog, "Dialog"},
            {CanvasType.BlackFade, "BlackFade"},
            {CanvasType.PauseMenu, "PauseMenu"},
            {CanvasType.LoadingScreen, "LoadingScreen"},
            {CanvasType.IngameWorld, "IngameWorld"},
            {CanvasType.Debug, "Debug"},
            {CanvasType.Expedition, "Expedition"},
            {CanvasType.SaveGame, "SaveGame"},
            {CanvasType.Tutorial, "Tutorial"},
            {CanvasType.GameOver, "GameOver"},
            {CanvasType.ContextMenu, "ContextMenu"},
        };

        /// <summary>
        /// Track if the ingame input map was inactive before an input field took focus.
        /// </summary>
        private bool wasIngameInputLocked;
        
        /// <summary>
        /// Track if the camera input map was inactive before an input field took focus.
        /// </summary>
        private bool wasCameraInputLocked;

        /// <summary>
        /// The currently hovered selectable.
        /// </summary>
        private GMSelectable currentHoveredSelectable;

        /// <summary>
        /// The selectable hovered in the last frame.
        /// </summary>
        private GMSelectable lastHoveredSelectable;

        /// <summary>
        /// Caching UI sound data.
        /// </summary>
        private UISoundComponent soundComponent;

        /// <summary>
        /// Needed for audio only.
        /// </summary>
        [InjectService] private IAudioService audioService;
        
        /// <summary>
        /// Blocker guard for tooltip hover check.
        /// </summary>
        private GameObject blocker;

        /// <summary>
        /// Hovered game object guard for tooltip hover check.
        /// </summary>
        private GameObject hoveredGO;
        
        /// <summary>
        /// Hovered tooltip guard for tooltip hover check.
        /// </summary>
        private ITooltip currentHoveredTooltip;

        /// <summary>
        /// Tooltip cache guard for tooltip hover check.
        /// </summary>
        private ITooltip tooltipCache;

        /// <summary>
        /// Tooltip cache guard for tooltip hover check.
        /// </summary>
        private ITooltip tooltip;

        /// <summary>
        /// Tooltip data guard for tooltip hover check.
        /// </summary>
        private TooltipData tooltipData;

        /// <summary>
        /// GUARD - hate this but idk a better solution at the moment.
        /// </summary>
        private bool ignorePointerOverUI;

        /// <summary>
        /// Registers this instance as the global ui service.
        /// </summary>
        public UIServiceImpl()
        {
            // The static instance is set when the object is constructed, before InitializeAsync
            // runs, so callers can reach the service before the UIManager exists.
            IUIService.instance = this;
        }
        
        /// <summary>
        /// Set on service init. Simply Instantiates the gently ui prefab.
        /// </summary>
        public async Task InitializeAsync()
        {
            data = new object();
            // Throws if the UI/UIManager prefab is missing from Resources or has no UIManager
            // component.
            GameObject cachedObject = Resources.Load<GameObject>("UI/UIManager");
            uiManager = Object.Instantiate(cachedObject).GetComponent<UIManager>();
            // Keeps the UI alive across scene loads, so canvas roots registered once stay valid
            // for the whole application.
            Object.DontDestroyOnLoad(uiManager);
            
            // cache those references
            string tooltipCanvasID = GetCanvasIdentifierByCanvasType(CanvasType.Tooltip);
            // Reads through UIManager.Instance, so this depends on the freshly instantiated prefab
            // having set its singleton during Instantiate.
            tooltipRootTransform = UIManager.Instance.GetCanvas(tooltipCanvasID).transform;

            await Task.Yield();
        }
        
        /// <summary>
        /// Broadcast data to currently open ui view.
        /// </summary>
        public void BroadcastDataToView(CanvasType canvasType, string viewType, object data)
        {
            if (canvasRoots.ContainsKey(canvasType))
            {
                canvasRoots[canvasType].BroadcastDataToView(viewType, data);
            }
        }
        
        /// <summary>
        /// Opens ui view with data. Data defined by the user.
        /// </summary>
        public void OpenView(UIView view, object data = null, bool broadcastDataIfAlreadyOpen = false)
        {
            // Throws InvalidCastException if the view's root is not a UIRootEZ2.
            // broadcastDataIfAlreadyOpen is not passed on, so this overload always reopens instead
            // of broadcasting.
            var canvasType = ((UIRootEZ2)view.UIRoot).CanvasType;
            OpenView(canvasType, view.ViewType, data);
        }
        
        /// <summary>
        /// Opens ui view with data. Data defined by the user.
        /// </summary>
        public void OpenView(CanvasType canvasType, string viewType, object data = null,
            bool broadcastDataIfAlreadyOpen = false)
        {
            if (canvasRoots.ContainsKey(canvasType))
            {
                UIRoot root = canvasRoots[canvasType];
            
                // Broadcasting is done only when both are true; an open view without the flag is
                // sent to OpenView again.
                if (root.IsViewOpen(viewType) && broadcastDataIfAlreadyOpen)
                {
                    root.BroadcastDataToView(viewType, data);
                }
                else
                {
                    root.OpenView(viewType, data);
                }
            }
        }

        /// <summary>
        /// Notifies the ui root to close view.
        /// </summary>
        public void CloseView(CanvasType canvasType, string viewType)
        {
            if (canvasRoots.ContainsKey(canvasType))
            {
                canvasRoots[canvasType].CloseView(viewType);
            }
        }

        /// <summary>
        /// Notifies the ui root to escape view.
        /// </summary>
        public void EscapeView(CanvasType canvasType, string viewType)
        {
            if (canvasRoots.ContainsKey(canvasType))
            {
                canvasRoots[canvasType].EscapeView(viewType, true);
            }
        }

        /// <summary>
        /// Closes all ui views.
        /// </summary>
        public void CloseAllViews(CanvasType canvasType, Action callback = null)
        {
            if (canvasType == CanvasType.Ingame)
            {
                CloseInspector();
            }
            
            // Unlike the other calls, this does no ContainsKey check and throws
            // KeyNotFoundException for an unregistered canvas type.
            canvasRoots[canvasType].CloseAllViews(callback);
        }

        /// <summary>
        /// Returns whether the view is currently open.
        /// </summary>
        public bool IsViewOpen(CanvasType canvasType, string viewType)
        {
            return canvasRoots.ContainsKey(canvasType) && canvasRoots[canvasType].IsViewOpen(viewType);
        }

        /// <summary>
        /// Will return true if at least one ui view is currently open.
        /// </summary>
        public bool AnyViewOpen(CanvasType canvasType)
        {
            // None is never registered, so it is filtered here before the dictionary lookup; any
            // other unregistered type still throws.
            if (canvasType == CanvasType.None)
                return false;
            
            UIRoot root = canvasRoots[canvasType];
            
            List<UIView> views = root.GetAllViews();

            for (int i = 0, j = views.Count; i < j; i++)
            {
                if (views[i].IsOpen)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the view by view type.
        /// </summary>
        public UIView GetView(CanvasType canvasType, string viewType)
        {
            if (canvasRoots.ContainsKey(canvasType))
            {
                return canvasRoots[canvasType].GetView(viewType);
            }

            return null;
        }

        /// <summary>
        /// Opens inspector view for the given entity.
        /// </summary>
        public void OpenUIForEntity(int entity, bool focusWithCamera = false, bool forceUpdate = false)
        {
            var world = entity.GetGlobalEcsWorld();
            // Dead entities are refused before currentInspectedEntity is compared, so a stale id
            // never blocks or reopens the inspector.
            if(!EcsWorld.IsPackedEntityAlive(entity))
            {
                Debug.LogError("Entity is not alive!");
                return;
            }
            
            // don't update if already active UI for the entity!
            if (currentInspectedEntity.HasValue && currentInspectedEntity.Value == entity && !forceUpdate)
            {
                return;
            }
            
            // get the world of the entity.
            EcsWorld ecsWorld = EcsWorld.GetPackedWorld(entity);
            
            // don't show UI for lost entities!
            if (ecsWorld.HasTagAll(entity, EntityTagBits.MARKED_FOR_DESTRUCTION))
            {
                CloseInspector();
                return;
            }

            // get entity type data.
            ulong entityType = ecsWorld.GetEntityType(entity);

            // iterate over all entries in the db and return the first matching one.
            foreach (var kv in _entityDefinitionLUT)
            {
                // the entity type gets special treatment and need to be checked first.
                if (entityType != kv.Key.entityType)
                    continue;
                
                // conditions need to be met.
                if(!ecsWorld.HasTagAll(entity, kv.Key.tags))
                    continue;
                
                // forbidden tags.
                if (ecsWorld.HasTagSome(entity, kv.Key.forbiddenTags))
                    continue;
                
                // required components check.
                bool allComponentsMet = true;
                foreach (Type type in kv.Key.requiredComponents)
                {
                    // if missing at least one component bail out.
                    IEcsPool testPool = ecsWorld.GetPoolByType(type);
                    // A missing pool means no entity in this world can have that component, so the
                    // required check fails.
                    if (testPool == null || testPool.Has(entity) == false)
                    {
                        allComponentsMet = false;
                        break;
                    }
                }

                // forbidden components check
                if (allComponentsMet)
                {
                    foreach (Type type in kv.Key.forbiddenComponents)
                    {
                        // if missing at least one component bail out.
                        IEcsPool testPool = ecsWorld.GetPoolByType(type);
                        if (testPool != null && testPool.Has(entity))
                        {
                            allComponentsMet = false;
                            break;
                        }
                    }
                }

                // if we come here all requirements are met so return true!
                if (allComponentsMet)
                {
                    // close building mode inspector only if not BuildingModeInspector is the new inspector ui to open...
                    if(kv.Value != typeof(UIDef_ContextInspector_BuildingMode))
                        ingameUIService.TryStopAllModes(false);

                    // Set only when a filter matches; if nothing matches, closing the inspector
                    // clears it, so reselecting the previous entity opens it again.
                    currentInspectedEntity = entity;
                    
                    OpenView(CanvasType.Ingame, kv.Key.ingameView, new EntityViewData(entity, kv.Value));

                    if (focusWithCamera)
                    {
                        gameplayCameraService.FocusEntityWithCamera(entity);
                    }
                    return;
                }
            }
            
            // close the inspector if no definition exists.
            CloseInspector();
        }

        /// <summary>
        /// Closes the ingame inspector.
        /// </summary>
        public void CloseInspector()
        {
            CloseView(CanvasType.Ingame, "Inspector");
        }

        /// <summary>
        /// Clear currently inspected entity.
        /// When a lost entity event gets triggered and we need to open
        /// UI right in that frame we set this to null so the UI opens up
        /// guaranteed. 
        /// </summary>
        public void ClearCurrentInspectedEntity()
        {
            currentInspectedEntity = null;
        }

        /// <summary>
        /// Registers an ui object.
        /// </summary>
        public void RegisterCanvasRoot(CanvasType canvasType,UIRoot root)
        {
            // The first root registered for a type wins; later registrations for the same type are
            // ignored silently.
            if (!canvasRoots.ContainsKey(canvasType))
            {
                // add to database
                canvasRoots.Add(canvasType, root);
            }
        }

        /// <summary>
        /// Shortcut to get the fader view.
        /// </summary>
        private UIView_BlackFade FaderView
        {
            get
            {
                // Uses Unity's overloaded null check, so a destroyed fader is looked up again. A
                // failed lookup or cast leaves null and the callers below throw.
                if (faderView == null)
                {
                    // cache the view reference
                    faderView = GetView(CanvasType.BlackFade, "Fader") as UIView_BlackFade;
                }

                return faderView;
            }
        }
        
        /// <summary>
        /// Starts the black fade.
        /// </summary>
        public void StartBlackFade(bool fadeType)
        {
            FaderView.StartFade(fadeType);
        }

        /// <summary>
        /// Returns whether or not the screen is currently fading.
        /// </summary>
        public bool IsBlackFadeRunning() { return FaderView.TransitionRunning; }

        /// <summary>
        /// Invoked from main controller when new game session starts.
        /// </summary>
        public void OnNewSession()
        {
        }
        
        /// <summary>
        /// Is called when the game data has been loaded. This is used to reset an old save-game.
        /// </summary>
        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }

        /// <summary>
        /// Close all views for all roots. We do that to keep the global ui state "sane".
        /// </summary>
        private void ResetAllViewsForAllRoots()
        {
            var roots = canvasRoots.Values;

            foreach (var root in roots)
            {
                root.ResetAllViews();
            }
        }
        
        private bool AllowDebugMenu
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Ticks the ui every frame.
        /// </summary>
        public void Tick(float unscaledDeltaTime)
        {
            // special ui manager tick to allow for tweens etc
            UIManager.Instance.ProcessPointerEventData();

            // Unity has no resolution changed event, so the size is polled every tick and
            // observers hear only about real changes.
            DoScreenSizeChangedCheck();

            // cache the current input state
            currentInput = inputService.GetCurrentInputState();

            if (AllowDebugMenu && currentInput.debugMenu.performed)
            {
                if (IsViewOpen(CanvasType.Debug, "DEBUGMENU"))
                {
                    CloseView(CanvasType.Debug, "DEBUGMENU");
                }
                else
                {
                    OpenView(CanvasType.Debug, "DEBUGMENU");
                }
            }

            // fixes input field input losses.
            UpdateCurrentSelectedUI();

            // guard against RuntimeOnly
            if (UIManager.Instance != null)
            {
                PerformHoveredElementCheck();
                UIManager.Instance.Tick();
            }
        }

        /// <summary>
        /// Most efficient way of detecting screen size change.
        /// </summary>
        private void DoScreenSizeChangedCheck()
        {
            Vector2 newScreenSize = new Vector2(Screen.width, Screen.height);
            if (screenSize != newScreenSize)
            {
                screenSize = newScreenSize;
                screenSizeChangedObservable.Value = screenSize;
            }
        }

        /// <summary>
        /// Updates current ui selected input field stuff.
        /// </summary>
        private void UpdateCurrentSelectedUI()
        {
            // this makes sure we do not continue listen to
            // keyboard input or enter is registered by the input field.
            if (currentSelectedInputField != null && currentSelectedInputField.IsFocused)
            {
                // do not activate input action maps if an input field is currently active!
                if (!inputLocked)
                {
                    // Remembers which maps were already off, so unfocusing the field does not
                    // switch on a map that something else disabled.
                    wasIngameInputLocked = !inputService.IsIngameInputMapActive();
                    wasCameraInputLocked = !inputService.IsCameraInputMapActive();
                    
                    inputService.DeactivateIngameInputMap();
                    inputService.DeactivateCameraInputMap();
                    inputLocked = true;
                }
            }
            else if (inputLocked)
            {
                // activate it again!!! But only if, before the input field took focus, they were still active! 
                if(!wasIngameInputLocked)
                    inputService.ActivateIngameInputMap();
                
                if(!wasCameraInputLocked)
                    inputService.ActivateCameraInputMap();

                inputLocked = false;
            }

            // update the currently selected ui.
            if (EventSystem.current != null && currentSelectedUIElement != EventSystem.current.currentSelectedGameObject)
            {
                // update currently selected ui
                currentSelectedUIElement = EventSystem.current.currentSelectedGameObject;

                // set selected input field
                if(currentSelectedUIElement != null)
                {
                    // update the input field reference
                    currentSelectedInputField = currentSelectedUIElement.GetComponent<GMInputField>();
                }
                else
                {
                    currentSelectedInputField = null;
                }
            }
        }

        /// <summary>
        /// Looks for tooltips etc. these are in different assembly.
        /// hope this doesn't add too many performance hits.
        /// </summary>
        private void PerformHoveredElementCheck()
        {
            CheckForSound();
            CheckForTooltip();
        }
        
        /// <summary>
        /// Great to know: this sends all sorts of events and needs the gently framework update cycle to run correctly!
        /// </summary>
        private void CheckForSound()
        {
            // Plays the hover sound only on the frame the hovered selectable changes, and the
            // click sound only while it stays hovered.
            currentHoveredSelectable = UIManager.Instance.GetCurrentHoveredSelectable();
            if (currentHoveredSelectable != null)
            {
                if (currentHoveredSelectable != lastHoveredSelectable)
                {
                    // hovered sound
                    if(currentHoveredSelectable.TryGetComponent(out soundComponent))
                    {
                        audioService.PlaySoundUI(soundComponent.HoveredSoundHash);
                    }
                    else
                    {
                        audioService.PlaySoundUI(1875367553);
                    }
                }
                else
                {
                    // press sound
                    if (WasSubmitPressed())
                    {
                        if (soundComponent != null)
                        {
                            if (currentHoveredSelectable.Interactable)
                            {
                                audioService.PlaySoundUI(soundComponent.ClickSoundHash, false);
                            }
                            else
                            {
                                audioService.PlaySoundUI(soundComponent.DisabledSoundHash, false);
                            }
                        }
                        else
                        {
                            if (currentHoveredSelectable.Interactable)
                            {
                                audioService.PlaySoundUI(1339063009, false);
                            }
                            else
                            {
                                audioService.PlaySoundUI(-2085148101, false);
                            }
                        }
                    }
                }
            }

            lastHoveredSelectable = currentHoveredSelectable;
        }

        /// <summary>
        /// Virtual so the submit check can be replaced; the default reads the mouse directly and
        /// throws when no mouse device is present.
        /// </summary>
        protected virtual bool WasSubmitPressed()
        {
            return Mouse.current.leftButton.wasPressedThisFrame;
        }

        /// <summary>
        /// Checks for tooltip.
        /// </summary>
        private void CheckForTooltip()
        {
            // only return if we are actually hovering something
            if (currentInput.shift.held && currentHoveredTooltip != null)
            {
                return;
            }

            // hide hover in outliner when holding mouse or shift action 
            if (currentInput.cameraMove.isActive || currentInput.cameraMoveMouse.isActive || currentInput.cameraRotateAndTilt.isActive)
            {
                ResetAndCloseTooltip();
                return;
            }
            
            // These are cleared each frame before the scan, so a stale tooltip or blocker never
            // survives into the next check.
            ignorePointerOverUI = false;
            currentHoveredTooltip = null;
            blocker = null;

            // No tooltips are shown while an element is being dragged, and currentHoveredTooltip
            // stays null so an open tooltip closes.
            if(GMDraggable.currentDraggedElement == null)
            {
                // check for tooltips attached to ui components
                for(int i = 0, j = UIManager.hoveredElements.Count; i < j; i++)
                {
                    hoveredGO = UIManager.hoveredElements[i].gameObject;

                    // Only the last hovered element decides whether IsPointerOverUI may ignore the
                    // pointer.
                    if(i == UIManager.hoveredElements.Count - 1)
                    {
                        if(hoveredGO.GetComponentInParent<IIgnorePointerOverUI>() != null)
                        {
                            ignorePointerOverUI = true;
                        }
                    }

                    // skip tooltip ancestors
                    if(!hoveredGO.transform.IsChildOf(tooltipRootTransform))
                    {
                        // use blocker to check if the hovered elements ancestors are clickable ui object and break the loop
                        if(blocker != null)
                        {
                            // Once the first element without a tooltip is found, the scan
                            // continues only up its own ancestors; an unrelated element underneath
                            // stops it, so tooltips behind opaque UI do not show.
                            if(!blocker.transform.IsChildOf(hoveredGO.transform))
                            {
                                break;
                            }
                        }

                        // if the hovered object has a tooltip
                        tooltip = hoveredGO.GetComponentInParent<ITooltip>();
                        if (tooltip != null && tooltip.GetTooltipData(out tooltipData))
                        {
                            // if the last hovered tooltip is not the current tooltip, display the new one
                            if (tooltipCache != tooltip)
                            {
                                // Passes broadcastDataIfAlreadyOpen, so moving between two tooltip
                                // sources updates the open view in place instead of reopening it.
                                OpenView(CanvasType.Tooltip, "tooltip", tooltipData, true);

                                // cache new hovered tooltip for comparison next frame
                                tooltipCache = tooltip;
                            }
                            // refresh tooltip if it has been updated
                            else if (tooltipData.HasChanges)
                            {
                                BroadcastDataToView(CanvasType.Tooltip, "tooltip", tooltipData);

                                // Clears the dirty flag after broadcasting, so unchanged data is
                                // not sent again each frame.
                                tooltipData.ResetDirtyFlag();
                            }

                            currentHoveredTooltip = tooltip;
                            
                            break;
                        }

                        // if no tooltip is found on the ui object
                        // don't use first ui object in the stack to block other tooltip from appearing
                        if (i == 0)
                        {
                            blocker = hoveredGO;
                        }
                    }
                }
            }

            // when no tooltip is found, close the tooltip view
            if (currentHoveredTooltip == null)
            {
                ResetAndCloseTooltip();
            } 
        }

        private void ResetAndCloseTooltip()
        {
            // tooltipCache is non-null only while a tooltip view is open, so the close is issued
            // once instead of every frame.
            if (tooltipCache != null)
            {
                // close the current tooltip
                CloseView(CanvasType.Tooltip, "tooltip");

                // reset tooltip cache
                tooltipCache = null;
            }
        }

        /// <summary>
        /// Returns the global gently ui identifier by the given <see cref="CanvasType"/>.
        /// </summary>
        public string GetCanvasIdentifierByCanvasType(CanvasType canvasType)
        {
            if (_canvasLUT.ContainsKey(canvasType))
            {
                return _canvasLUT[canvasType];
            }
            // Unknown types give an empty identifier instead of throwing, so callers must handle a
            // failed canvas lookup themselves.
            return "";
        }

        /// <summary>
        /// Returns the canvas type by the given gently canvas identifier.
        /// </summary>
        public CanvasType GetCanvasTypeByCanvasIdentifier(string canvasIdentifier)
        {
            foreach (var temp in _canvasLUT)
            {
                if (temp.Value == canvasIdentifier)
                {
                    return temp.Key;
                }
            }
            // Scans every entry, and if two types ever shared a name the first in dictionary order
            // would be returned.
            return CanvasType.None;
        }

        /// <summary>
        /// Skips all transitions.
        /// </summary>
        public void SkipAllRunningTransitions()
        {
            // Iterates a copy because SkipTransition may remove the container from
            // runningTransitions while the loop runs.
            List<GMAnimatedContainer> list = new List<GMAnimatedContainer>(GMAnimatedContainer.runningTransitions);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].SkipTransition();
            }
            list.Clear();
            list = null;
        }

        /// <summary>
        /// Returns an instance of the observable value indicating any screen size change.
        /// </summary>
        public ObservableData<Vector2> GetScreenSizeChangedObservable()
        {
            return screenSizeChangedObservable;
        }

        /// <summary>
        /// Called when the application is quit.
        /// </summary>
        public void OnQuit()
        {
        }

        /// <summary>
        /// Is invoked when the player loads a game from a saved file when he is in the game session.
        /// </summary>
        public void OnExitSession()
        {
            ResetAllViewsForAllRoots();
        }

        /// <summary>
        /// Toggles the given ui canvas interactable state
        /// NOTE: This prevents screen input (useCase: fullscreen map) only partially atm (non 'static' ui is still interactable)
        /// </summary>
        public void ToggleCanvasInteractability(string canvasType, bool setInteractable)
        {
            if(UIManager.Instance.GetCanvas(canvasType).TryGetComponent(out GraphicRaycaster graphicRayCaster))
            {
                graphicRayCaster.enabled = setInteractable;
            }
        }

        /// <summary>
        /// A bit hacky but makes sure the gently ui is consistent with "true" pointer over ui information.
        /// </summary>
        public bool IsPointerOverUI(bool considerIgnoreCheck)
        {
            var inputState = inputService.GetCurrentInputState();
            if (considerIgnoreCheck)
            {
                // When considerIgnoreCheck is set, UI marked with IIgnorePointerOverUI under the
                // pointer counts as not over UI, based on the last tooltip scan.
                return inputState.isPointerOverUI && !ignorePointerOverUI;
            }
            else
            {
                return inputState.isPointerOverUI;
            }
        }

        /// <summary>
        /// Closes the first open view in any of the ui roots.
        /// </summary>
        public bool EscapeFirstView()
        {
            foreach (UIRoot root in canvasRoots.Values)
            {
                if (root.EscapeFirstView())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A zero tags or forbiddenTags field means that check is not applied; the component arrays
        /// must not be null because they are iterated directly.
        /// </summary>
        private struct EntityUIFilter
        {
            public ulong entityType;
            public ulong tags;
            public ulong forbiddenTags;
            public Type[] requiredComponents;
            public Type[] forbiddenComponents;
            public string ingameView;
        }
	}
}
