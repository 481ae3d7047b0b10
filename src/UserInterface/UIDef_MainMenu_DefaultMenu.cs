/*
 * Builds the main menu as a vertical list of floating buttons. Which buttons appear depends on
 * whether a session is running, whether a valid latest save exists and whether the game is over.
 * Most buttons open a named view on the main-menu canvas or hand off to a service, while Continue
 * either closes the pause menu or switches the gamestate to loading the newest save. When no
 * session is running and expedition testing is enabled in the game options, a sandbox panel is
 * added: a combined ruin-set/story dropdown drives a dependent vehicle-location dropdown, and the
 * enter button packs both choices plus a loot toggle into the sandbox gamestate context.
 */
using Framework.Services;
using Framework.Services.GamestateService;
using Graph.POIGraph;
using Gamestate;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.Data;
using Service.GameOver;
using Service.IngameUI;
using Service.Input;
using Service.MainMenu;
using Service.Options;
using Service.Roadmap;
using Service.Session;
using Service.UI;
using SharedData.Data.POIs;
using SharedData.Data.RuinSets;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace  UserInterface
{
    public class UIDef_MainMenu_DefaultMenu : UIDefinitionEZ2, IUITickable
    {
        /// <summary>
        /// The service fields are assigned through the InjectService attribute; nothing in this
        /// class sets them.
        /// </summary>
        [InjectService]
        private IUIService uiService;
        [InjectService]
        private IRoadmapService roadmapService;
        [InjectService]
        private IGamestateService gamestateService;
        [InjectService]
        private IMainMenuService mainMenu;
        [InjectService]
        private ISessionService sessionService;
        [InjectService]
        private IInputService inputService;
        [InjectService]
        private IIngameUIService ingameUIService;
        [InjectService]
        private IGameOverService gameOverService;

        public UIDef_MainMenu_DefaultMenu(UIDefinitionContainer container, object data = null) : base(container, data) { }

        /// <summary>
        /// Groups of save metadata, with saves[0][0] treated as the save to continue from. CreateUI
        /// fills this field and ContinueSession reads it, so ContinueSession relies on CreateUI
        /// having run first.
        /// </summary>
        private List<List<SavegameMetaData>> saves;

        public override void CreateUI(object data = null)
        {
            AddImage("gameLogo");
            
            // Kept in a field so the Continue handler uses the same list that decided whether the
            // Continue button is shown.
            saves = sessionService.GetSortedMetaDataList();
            
            // Continue is shown mid-session, or when the first group's first entry exists and is
            // valid. Each null and count check guards the next index, so an empty list or an empty
            // first group hides the button instead of throwing.
            if (mainMenu.IsSessionRunning() || (saves != null && saves.Count > 0 && saves[0] != null && saves[0].Count > 0 && saves[0][0].IsValid))
            {
                AddLocalizedButton("MainMenu/mm_floatingButton_main", ContinueSession, 1281597384);
            }

            // Buttons appear in the order they are added, so New Session always follows the
            // optional Continue button.
            AddLocalizedButton("MainMenu/mm_floatingButton_main", NewSession, 303736309);

            // Saving is offered only during a running session and never after game over.
            if (mainMenu.IsSessionRunning() && !gameOverService.IsGameOver() )
            {
                AddLocalizedButton("MainMenu/mm_floatingButton_main", SaveGame, -431866434);
            }
            AddLocalizedButton("MainMenu/mm_floatingButton_main", LoadGame, 266281399);

            AddLocalizedButton("MainMenu/mm_floatingButton_main", OpenOptions, -666251953);
            AddLocalizedButton("MainMenu/mm_floatingButton_main", PlayIntro, -1288990940);
            AddLocalizedButton("MainMenu/mm_floatingButton_main",ShowRoadmap, 1655164143);
            AddLocalizedButton("MainMenu/mm_floatingButton_main",Quit, 1316155296);

            // The sandbox panel is built only from the main menu proper, never over a running
            // session.
            if (!mainMenu.IsSessionRunning())
            {
                CreateExpeditionSandboxUI();
            }
        }

        private void PlayIntro()
        {
            uiService.OpenView(CanvasType.MainMenu, "Intro");
        }
        
        private void ShowCredits()
        {
            uiService.OpenView(CanvasType.MainMenu, "Credits");
        }

        private void ShowRoadmap()
        {
            roadmapService.ShowRoadmap();
        }

        private void NewSession()
        {
            uiService.OpenView(CanvasType.MainMenu, "SessionWizard");
        }

        private void SaveGame()
        {
            uiService.OpenView(CanvasType.MainMenu, "SaveMenu");
        }

        private void LoadGame()
        {
            uiService.OpenView(CanvasType.MainMenu, "LoadGameMenu");
        }

        /// <summary>
        /// During a running session, continuing only closes the pause menu and returns before saves
        /// is touched. Otherwise it loads saves[0][0], which the button condition in CreateUI
        /// guarantees exists and is valid.
        /// </summary>
        private void ContinueSession()
        {
            if (mainMenu.IsSessionRunning())
            {
                ingameUIService.ClosePauseMenu();
                return;
            }

            SavegameMetaData latestSave = saves[0][0];
            string filename = latestSave.filename;
            Debug.Log("trying to continue with save file " + filename);
            // Saves with fileFormat 44 or higher are loaded as a stream; for example, format 43
            // gives false and 44 gives true.
            gamestateService.SwitchTo<LoadSessionGS>(new LoadSessionGS.Context()
            {
                filename = filename,
                loadAsStream = latestSave.fileFormat >= 44,
            });
        }

        /// <summary>
        /// Escape acts like Continue only while a session runs. The escape input is reset after use
        /// so this check does not handle the same press again.
        /// </summary>
        public void Tick(float unscaledDeltaTime)
        {
            if (mainMenu.IsSessionRunning() && inputService.GetCurrentInputState().escape.performed)
            {
                ContinueSession();
                inputService.ResetEscapeInput();
            }
        }
        private void StartBenchmark()
        {
            gamestateService.SwitchTo<BenchmarkGS>(new BenchmarkGS.Context
            {
                mapSeed = 914584343
            });
        }
        void OpenOptions()
        {
            uiService.OpenView(CanvasType.MainMenu, "Options");
        }
        void Quit()
        {
            mainMenu.QuitGameWithPrompt();
        }
        
        [InjectService]
        private IOptionsService optionsService;
        [InjectService]
        private IAssetService assetService;
        
        /// <summary>
        /// These fields are kept because EnterExpeditionSandbox and UpdateVehicleLocationDropdown
        /// read their current values later; they stay null when the sandbox panel is not built.
        /// </summary>
        private GMDropdown expeditionSandboxDropdown;
        private GMDropdown vehicleLocationsDropdown;
        private GMToggle spawnAllRandomLootToggle;

        private void CreateExpeditionSandboxUI()
        {
            // The whole panel depends on the EnableExpeditionTesting game option.
            if (optionsService.GetGameOptions().EnableExpeditionTesting.Value)
            {
                AddText("MainMenu/mm_text_headline", "Expedition Testing", TMPro.TextAlignmentOptions.Center);
                // The dropdown starts at index 0 with one option per ruin set, POI set and story
                // combination; changing it calls UpdateVehicleLocationDropdown.
                expeditionSandboxDropdown = AddDropdown(0, UpdateVehicleLocationDropdown, CreateRuinSetDropdownData());

                // The initially selected story seeds the vehicle-location list, which requires the
                // first dropdown to have at least one option.
                SandboxDropdownData selectedOption = (SandboxDropdownData) expeditionSandboxDropdown.Options[expeditionSandboxDropdown.Value].Data;
                EventContainer eventContainer = selectedOption.story;
                // The vehicle-location change handler does nothing; its value is only read when
                // the sandbox is entered.
                vehicleLocationsDropdown = AddDropdown(0, (int _) => {}, GetVehicleLocationOptions(eventContainer));

                // The label and toggle share one row, and EndContent closes that row so the enter
                // button is added below it.
                AddContent("row");
                AddText("Spawn all random loot items", TMPro.TextAlignmentOptions.Left);
                spawnAllRandomLootToggle = AddToggle(false, (bool _) => {});
                EndContent();

                AddButton("MainMenu/mm_floatingButton_main", EnterExpeditionSandbox, "Enter Expedition Sandbox");                
            }
        }

        /// <summary>
        /// Reads each dropdown's current index and casts the option Data back to the types stored
        /// when the options were built: SandboxDropdownData and VehicleLocation.
        /// </summary>
        private void EnterExpeditionSandbox()
        {
            SandboxDropdownData selectedRuinSetOption = (SandboxDropdownData) expeditionSandboxDropdown.Options[expeditionSandboxDropdown.Value].Data;
            VehicleLocation selectedVehicleLocationOption = (VehicleLocation) vehicleLocationsDropdown.Options[vehicleLocationsDropdown.Value].Data;

            gamestateService.SwitchTo<ExpeditionSandboxGS>(new ExpeditionSandboxGS.Context
            {
                ruinSet = selectedRuinSetOption.ruinSet,
                poiSet = selectedRuinSetOption.poiSet,
                eventContainer = selectedRuinSetOption.story,
                vehicleLocation = selectedVehicleLocationOption,
                spawnAllRandomLoot = spawnAllRandomLootToggle.IsOn
            });      
        }

        /// <summary>
        /// Holds the three selections that one sandbox option stands for; it is stored as the
        /// dropdown option's Data.
        /// </summary>
        private struct SandboxDropdownData
        {
            public IngameRuinSet ruinSet;
            public IngamePOISet poiSet;
            public EventContainer story;

            public SandboxDropdownData(IngameRuinSet ruinSet, IngamePOISet poiSet, EventContainer story)
            {
                this.ruinSet = ruinSet;
                this.poiSet = poiSet;
                this.story = story;
            }
        }

        /// <summary>
        /// Flattens ruin set, POI set and story into one option per story. For example, a ruin set
        /// with two POI sets holding 3 and 1 stories yields 4 options. Ruin sets with null or empty
        /// poiSets are skipped.
        /// </summary>
        private List<GMDropdown.DropdownOptionData> CreateRuinSetDropdownData()
        {
            List<GMDropdown.DropdownOptionData> dropdownOptions = new();

            List<IngameRuinSet> ruinSets = assetService.GetAllRuinSets();
            
            for (int i = 0, count = ruinSets.Count; i < count; i++)
            {
                IngameRuinSet ruinSet = ruinSets[i];
                if (ruinSet.poiSets == null || ruinSet.poiSets.Count == 0)
                {
                    continue;
                }
                
                for (int j = 0, j_count = ruinSet.poiSets.Count; j < j_count; j++)
                {
                    IngamePOISet poiSet = ruinSet.poiSets[j];
                    List<EventContainer> eventContainers = poiSet.possibleStories;

                    for (int k = 0, k_count = eventContainers.Count; k < k_count; k++)
                    {
                        SandboxDropdownData data = new SandboxDropdownData(ruinSet, poiSet, eventContainers[k]);
                        // The label suffix is the asset name with "poiSet_" removed, or empty when
                        // there is no asset name. For example, "poiSet_Tower" gives "<localized
                        // story title> (Tower)".
                        string poiUniqueName = poiSet.assetName != null ? poiSet.assetName.Replace("poiSet_", "") : "";
                        dropdownOptions.Add(new GMDropdown.DropdownOptionData(
                            $"{localizationService.GetLocalization(eventContainers[k].title)} ({poiUniqueName})", data
                        ));
                    }
                }
            }

            return dropdownOptions;
        }

        /// <summary>
        /// Rebuilds the second dropdown from the newly chosen story, then selects its first entry
        /// and refreshes the shown text so an index from the previous story's list is not kept.
        /// </summary>
        private void UpdateVehicleLocationDropdown(int value)
        {
            SandboxDropdownData selectedOption = (SandboxDropdownData) expeditionSandboxDropdown.Options[value].Data;
            EventContainer eventContainer = selectedOption.story;
            
            vehicleLocationsDropdown.SetOptions(GetVehicleLocationOptions(eventContainer));
            vehicleLocationsDropdown.SetValue(0, true);
            vehicleLocationsDropdown.RefreshShownValue();
        }

        /// <summary>
        /// Builds one option per possible vehicle location, labelled with its list index and world
        /// position. Each option's Data is the VehicleLocation itself, which EnterExpeditionSandbox
        /// casts back.
        /// </summary>
        private List<GMDropdown.DropdownOptionData> GetVehicleLocationOptions(EventContainer eventContainer)
        {            
            List<GMDropdown.DropdownOptionData> dropdownOptions = new();
            
            List<VehicleLocation> vehicleLocations = eventContainer.possibleVehicleLocations;
            
            for (int i = 0, count = vehicleLocations.Count; i < count; i++)
            {
                VehicleLocation vehicleLocation = vehicleLocations[i];
                string label = $"VehicleLocation {i} {vehicleLocation.transform.position}";
                dropdownOptions.Add(new GMDropdown.DropdownOptionData(label, vehicleLocation));
            }

            return dropdownOptions;
        }
    }
}
