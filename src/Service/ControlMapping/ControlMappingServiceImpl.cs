/*
 * Collects the rebindable keyboard bindings of the "Ingame" action map and runs interactive
 * rebinding for one binding at a time. It saves the overrides to a JSON file in the config folder
 * and loads them again at startup. It also keeps track of paths that are bound more than once.
 * InitializeAsync sets the order: caching sets the action map that LoadRebinds and SaveRebinds
 * use, and duplicates are counted again after loading because loaded overrides change effective
 * paths. Every save recounts duplicates and then calls OnControlMappingChanged.
 */
using System.Collections.Generic;
using Framework.Services;
using Service.FileSystem;
using Service.UI;
using UserInterface;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.Events;
using System.Threading.Tasks;


namespace Service.ControlMapping
{
    public class ControlMappingServiceImpl : IControlMappingService
    {
        [InjectService]
        private IUIService uiService;

        [InjectService]
        private IFileSystemService fileSystemService;

        object data;
        /// <summary>
        /// Shared by all instances; loaded once, on the first read of Settings.
        /// </summary>
        private static ControlMappingSettings _settings;

        /// <summary>
        /// Non-null only while a rebind is running; StartRebinding refuses to begin a second one
        /// until this is cleared.
        /// </summary>
        private InputActionRebindingExtensions.RebindingOperation rebindOperation;
        /// <summary>
        /// Keyed by identifier (the action name, plus the part name for composite parts), in step
        /// with rebindableIdentifiers.
        /// </summary>
        private Dictionary<string, BindingData> rebindables;
        private List<string> rebindableIdentifiers;
        private InputActionAsset inputAsset;
        private InputActionMap actionMapIngame;
        private UnityAction onControlMappingChanged;
        /// <summary>
        /// Effective paths that more than one rebindable binding uses; rebuilt by
        /// CheckForDuplicates.
        /// </summary>
        private List<string> duplicates = new List<string>();

        private const string ControlConfigFileName = "controls.json";
        /// <summary>
        /// Matched as substrings of binding paths in IsValidPath and as exact control names in
        /// OnPotentialMatch.
        /// </summary>
        private List<string> invalidBindings = new List<string>() { "delta",
                                                                    "press",
                                                                    "position",
                                                                    "escape",
                                                                    "scroll",
                                                                    "printScreen",
                                                                    "radius",
                                                                    "leftMeta",
                                                                    "rightMeta"};

        public static ControlMappingSettings Settings
        {
            get
            {
                // Loads the asset and builds its lookup only once, so later reads skip
                // InitializeOnRuntime.
                if (_settings == null)
                {
                    _settings = Resources.Load<ControlMappingSettings>(ControlMappingSettings.EXPECTED_PATH);
                    _settings.InitializeOnRuntime();
                }

                return _settings;
            }
        }

        public UnityAction OnControlMappingChanged { get => onControlMappingChanged; set => onControlMappingChanged = value; }

        public async Task InitializeAsync()
        {
            data = new object();

            CacheAllRebindableInputActionStates();
            LoadRebinds();
            CheckForDuplicates();

            await Task.Yield();
        }

        public void OnNewSession()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }

        public void StartRebinding(InputAction actionToRebind, int bindingIndex)
        {
            if (rebindOperation != null)
            {
                Debug.LogWarning("A rebinding operation is already running.");
                return;
            }
            // The action is disabled while it is rebound and enabled again in OnRebindingComplete.
            actionToRebind.Disable();

            // Only controls that are not mouse, gamepad or joystick are accepted, which in
            // practice leaves keyboard keys.
            rebindOperation = actionToRebind.PerformInteractiveRebinding(-1)
                .WithTargetBinding(bindingIndex)
                .WithControlsExcluding("Mouse")
                .WithControlsExcluding("Gamepad")
                .WithControlsExcluding("Joystick")
                .OnPotentialMatch(operation =>
                {
                    OnPotentialMatch(operation);
                })
                .OnComplete(operation =>
                {
                    OnRebindingComplete(operation);
                })
                .OnCancel(operation =>
                {
                    OnRebindingComplete(operation);
                });

            rebindOperation.Start();


            // The dialog receives the action being rebound as its data.
            uiService.OpenView(UserInterface.CanvasType.Dialog, "DefaultDialog", new UIView_DialogData
            {
                uiDefinition = typeof(UIDef_DialogRemapControls),
                data = actionToRebind
            });
        }

        /// <summary>
        /// Rejects listed controls: Reset cancels the operation, whose OnCancel closes the dialog,
        /// so Escape (a listed control) leaves it without a new binding.
        /// </summary>
        void OnPotentialMatch(InputActionRebindingExtensions.RebindingOperation rebindingOperation)
        {
            if (invalidBindings.Contains(rebindOperation.selectedControl.name))
            {
                rebindOperation.Reset();
                return;
            }
        }


        void OnRebindingComplete(InputActionRebindingExtensions.RebindingOperation rebindingOperation)
        {
            // Clearing the field to null is what allows StartRebinding to begin again.
            rebindOperation.action.Enable();
            rebindOperation.Dispose();
            rebindOperation = null;

            // Overrides are saved after a cancel too, so the file and the duplicate list stay in
            // step with the map.
            SaveRebinds();

            uiService.CloseView(UserInterface.CanvasType.Dialog, "DefaultDialog");
        }

        /// <summary>
        /// Counts how often each effective path occurs across every binding index of every
        /// rebindable. For example, if "Jump" and "Move_up" both resolve to &lt;Keyboard&gt;/space,
        /// that path gets a count of 2 and is stored in duplicates.
        /// </summary>
        private void CheckForDuplicates()
        {
            Dictionary<string, int> duplicateLookUp = new Dictionary<string, int>();

            foreach (var binding in rebindables.Values)
            {
                for (int i = 0, c = binding.BindingIndices.Count; i < c; i++)
                {
                    var mainBinding = binding.Action.bindings[binding.BindingIndices[i]];

                    if (!duplicateLookUp.ContainsKey(mainBinding.effectivePath))
                    {
                        duplicateLookUp[mainBinding.effectivePath] = 1;
                    }
                    else
                    {
                        duplicateLookUp[mainBinding.effectivePath] += 1;
                    }
                }
            }

            duplicates.Clear();

            // keep the ones that occur more than once
            foreach (var entry in duplicateLookUp)
            {
                if (entry.Value > 1)
                {
                    duplicates.Add(entry.Key);
                }
            }
        }

        /// <summary>
        /// Only exact path matches are found, in the effective-path form that CheckForDuplicates
        /// records.
        /// </summary>
        public bool HasDuplicate(string effectivePath)
        {
            return duplicates.Contains(effectivePath);
        }

        public void ResetBindingsToDefault()
        {
            // An action that has several identifiers is cleared more than once; removing overrides
            // again changes nothing.
            foreach (var entry in rebindables)
            {
                entry.Value.Action.RemoveAllBindingOverrides();
            }

            SaveRebinds();
        }

        /// <summary>
        /// Walks the map-level bindings, skipping composite heads and any path that contains a
        /// listed name, and groups the rest by identifier.
        /// </summary>
        private void CacheAllRebindableInputActionStates()
        {
            rebindables = new Dictionary<string, BindingData>();
            rebindableIdentifiers = new List<string>();

            // for now we just use the ingame action map
            inputAsset = Resources.Load<InputActionAsset>("Settings/Main");
            // The map has to be found before LoadRebinds and SaveRebinds run, because both use it.
            actionMapIngame = inputAsset.FindActionMap("Ingame");

            for (int i = 0, c = actionMapIngame.bindings.Count; i < c; i++)
            {
                var binding = actionMapIngame.bindings[i];

                if (IsValidPath(binding.path) && !binding.isComposite)
                {
                    InputAction inputAction = actionMapIngame.FindAction(binding.action);
                    string identifier = GetIdentifierByBinding(binding);

                    // Map-level indices are not the same as indices inside a single action, so the
                    // index is looked up again by binding id.
                    int bindingIndex = inputAction.bindings.IndexOf(b => b.id == binding.id);

                    if (!rebindables.ContainsKey(identifier))
                    {
                        BindingData bindingWrapper = new BindingData(inputAction, identifier, bindingIndex);

                        rebindables.Add(identifier, bindingWrapper);
                        rebindableIdentifiers.Add(identifier);
                    }
                    else
                    {
                        rebindables[identifier].BindingIndices.Add(bindingIndex);
                    }
                }
            }

            CheckForDuplicates();
        }

        /// <summary>
        /// For example, part "up" of a composite on action "Move" gives "Move_up", and a plain
        /// binding on "Jump" gives "Jump".
        /// </summary>
        private string GetIdentifierByBinding(InputBinding binding)
        {
            string result = binding.action;
            if (binding.isPartOfComposite)
            {
                result = result + "_" + binding.name;
            }

            return result;
        }

        public BindingData GetBindingDataForIdentifier(string identifier)
        {
            // An unknown identifier throws KeyNotFoundException from the dictionary indexer.
            return rebindables[identifier];
        }

        public List<string> GetIdentifiersForAllRebindables()
        {
            // Returns the live list, ordered by the first appearance of each identifier in the
            // map.
            return rebindableIdentifiers;
        }

        /// <summary>
        /// The check matches substrings, so "&lt;Mouse&gt;/delta" and "&lt;Keyboard&gt;/escape" are
        /// both rejected, as is any path that only contains a listed name.
        /// </summary>
        private bool IsValidPath(string path)
        {
            for (int i2 = 0, c2 = invalidBindings.Count; i2 < c2; i2++)
            {
                if (path.Contains(invalidBindings[i2]))
                    return false;
            }

            return true;
        }

        private void SaveRebinds()
        {
            // Serialize ActionMap.
            var rebinds = actionMapIngame.SaveBindingOverridesAsJson();

            fileSystemService.WriteStringToFileAtDomain(FSDomain.ConfigFolder, ControlConfigFileName, rebinds, false);

            CheckForDuplicates();

            // The delegate is called with no null check, so a handler has to be assigned before
            // any save.
            OnControlMappingChanged();
        }

        private void LoadRebinds()
        {
            // If no file exists, the map keeps its default bindings.
            if (fileSystemService.FileExistsInDomain(FSDomain.ConfigFolder, ControlConfigFileName))
            {
                var rebinds = fileSystemService.LoadFileAsStringAtDomain(FSDomain.ConfigFolder, ControlConfigFileName);
                actionMapIngame.LoadBindingOverridesFromJson(rebinds);
            }
        }

        public void OnQuit()
        {
        }

        public void OnExitSession()
        {
        }
    }
}
