/*
 * Shows the savegames of one session, which is passed in as DeleteSessionData. The page has a
 * header with the selected save's picture, a pooled scroll view with one entry per save, and load
 * and remove buttons. selectedIndex is shared state: the entry callbacks set it,
 * OnSavegameSelectionChanged redraws the list and updates the buttons and header, and LoadGame and
 * RemoveSavegame act on that save. On every save metadata change the page re-fetches the session's
 * list, resets the selection to the first save and resizes the scroll view.
 */
using System.Linq;
using GentlyUI.ModularUI;
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine;
using Gamestate;
using Framework.Services.GamestateService;
using Service.Session;
using Service.Options;
using Service.UIData;
using SharedData;
using Service.Data;
using Service.Roadmap;
using GentlyUI.UIElements;
using Graph.POIGraph;
using Service.Asset;
using Service.GameOver;
using Service.IngameUI;
using Service.Input;
using Service.MainMenu;
using Service.UI;
using SharedData.Data.POIs;
using SharedData.Data.RuinSets;
using Framework.Services;
using static UserInterface.UIData;

namespace UserInterface
{
    public class UIDef_MainMenu_LoadGameDetails : UIDefinitionEZ2
    {
        [InjectService]
        private IGamestateService gamestateService;
        [InjectService]
        private IUIService uiService;
        [InjectService]
        private ISessionService sessionService;
        [InjectService]
        private IUIDataService uiDataService;
        [InjectService]
        private IMainMenuService mainMenuService;

        public UIDef_MainMenu_LoadGameDetails(UIDefinitionContainer container, object data = null) : base(container, data) { }

        private UISavegameEntry itemPrefab;
        /// <summary>
        /// Loads the entry prefab on first access and caches its component, so later reads do not
        /// load it again.
        /// </summary>
        private UISavegameEntry ItemPrefab
        {
            get
            {
                if (itemPrefab == null)
                {
                    GameObject prefab = UIPrefabLoader.LoadUIElement("MainMenu/mm_savegameEntry");
                    itemPrefab = prefab.GetComponent<UISavegameEntry>();
                }
                return itemPrefab;
            }
        }

        private GMButton loadButton;
        private GMButton removeButton;
        private UISavegameHeader header;
        private Action reloadAction;
        /// <summary>
        /// sessionID and reloadAction come from DeleteSessionData and are handed to the delete
        /// prompts. selectedIndex indexes sessionSavegames and starts at 0, the first save.
        /// </summary>
        private int sessionID;
        private int savegamesCount;
        private List<SavegameMetaData> sessionSavegames;
        private int selectedIndex;
        private GMPooledScrollView scrollView;

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // The page content is built only when data is DeleteSessionData; if no save group
            // matches the session, only an error is logged.
            if (data is DeleteSessionData deleteSessionData)
            {
                sessionID = deleteSessionData.sessionID;
                reloadAction = deleteSessionData.reloadAction;

                if (TryGetSavegamesForSessionID(sessionID, out sessionSavegames))
                {
                    savegamesCount = sessionSavegames.Count;
                    // The first save of the group is the initial selection, which matches
                    // selectedIndex's starting value of 0.
                    SavegameMetaData selectedMeta = sessionSavegames[0];

                    header = AddSavegameHeader(LoadGame, DeleteSession);
                    UpdateHeader(selectedMeta);

                    AddContent("content_footer");

                    // The scroll view creates its entries from ItemPrefab and fills each one
                    // through OnUpdateItem.
                    scrollView = AddPooledScrollView(this.ItemPrefab, savegamesCount, OnUpdateItem, 1, 200);

                    AddContent("MainMenu/mm_rowNoMinHeight");
                    loadButton = AddButton("MainMenu/mm_button_labelIcon", LoadGame, localizationService.GetLocalization(266281399), UIIcons.GetIconSprite(UIICON_IDENTIFIERS.SPEED1));
                    // The load button is enabled only when the selected save is valid.
                    loadButton.SetInteractable(selectedMeta.IsValid);

                    removeButton = AddButton("MainMenu/mm_button_labelIcon", RemoveSavegame, localizationService.GetLocalization(1587935769), UIIcons.GetIconSprite(UIICON_IDENTIFIERS.TRASH));

                    EndContent();

                    // The two EndContent calls close the button row first and then the footer
                    // content opened above it.
                    EndContent();
                }
                else
                {
                    Debug.LogError("No savegames found for session ID.");
                }
            }

            sessionService.GetSaveMetaDataChangeObservable().SubscribeTo(this, SaveMetaChanged);
        }

        private void DeleteSession()
        {
            mainMenuService.DeleteSessionWithPrompt(sessionID, reloadAction);
        }

        /// <summary>
        /// The bool argument is ignored. Any change refetches the group and resets the selection to
        /// the first save, since the old index may no longer exist.
        /// </summary>
        private void SaveMetaChanged(bool obj)
        {
            if (TryGetSavegamesForSessionID(sessionID, out List<SavegameMetaData> savegames))
            {
                sessionSavegames = savegames;
                savegamesCount = sessionSavegames.Count;
                selectedIndex = 0;
                scrollView.UpdateItemCount(savegamesCount);
                UpdateHeader(sessionSavegames[selectedIndex]);
            }
        }

        private void UpdateHeader(SavegameMetaData meta)
        {
            if (uiDataService.TryGetSavegamePicture(meta, out Sprite picture))
            {
                header.SetIcon(picture);
                // The aspect ratio is texture width divided by height; for example, a 1920x1080
                // picture gives about 1.78. The loadable state follows IsValid whether or not a
                // picture was found.
                header.SetImageAspectRatio((float)picture.texture.width / (float)picture.texture.height);
            }
            header.SetLoadable(meta.IsValid);
        }

        /// <summary>
        /// Autosaves all share one localized title. Untitled saves get localized text plus a number
        /// that counts down by index: with 5 saves, index 0 gives 5 and index 4 gives 1. Otherwise
        /// the save's own title is used.
        /// </summary>
        private string GetSavegameTitle(SavegameMetaData savegame, int index)
        {
            if (savegame.isAutosave)
            {
                return localizationService.GetLocalization(1862350479);
            }
            if (string.IsNullOrWhiteSpace(savegame.title))
            {
                return localizationService.GetLocalization(-1320169720) + " " + (this.savegamesCount - index).ToString();
            }
            return savegame.title;
        }

        /// <summary>
        /// Returns the first group whose first entry has the requested sessionId; a group is
        /// matched only by its first entry.
        /// </summary>
        private bool TryGetSavegamesForSessionID(int sessionID, out List<SavegameMetaData> sessionSavegames)
        {
            sessionSavegames = null;

            List<List<SavegameMetaData>> sortedList = sessionService.GetSortedMetaDataList();

            for (int i = 0, count = sortedList.Count; i < count; i++)
            {
                List<SavegameMetaData> list = sortedList[i];

                if (list[0].sessionId == sessionID)
                {
                    sessionSavegames = list;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs for each displayed entry with its data index. It sets the toggle from
        /// selectedIndex, fills in the fields and rebinds callbacks that capture this dataIndex.
        /// </summary>
        private void OnUpdateItem(UIBehaviour item, int dataIndex)
        {
            UISavegameEntry savegameEntry = (UISavegameEntry)item;
            SavegameMetaData savegameMeta = sessionSavegames[dataIndex];

            savegameEntry.SetInitialValue(dataIndex == selectedIndex);
            savegameEntry.Setup(GetSavegameTitle(savegameMeta, dataIndex),
                                savegameMeta.date,
                                savegameMeta.seasons,
                                dataIndex, savegameMeta.IsValid);

            // A double-click loads only when the entry is on. It selects the entry first so that
            // LoadGame uses this index.
            savegameEntry.SetDoubleClickCallback(() =>
            {
                if (savegameEntry.IsOn)
                {
                    OnSavegameSelected(dataIndex);
                    LoadGame();
                }
            });

            savegameEntry.SetToggleCallback((bool active) =>
            {
                if (active)
                {
                    OnSavegameSelected(dataIndex);
                }
                else
                {
                    OnSavegameDeselected(savegameEntry, dataIndex);
                }
            });
        }

        private void OnSavegameSelected(int dataIndex)
        {
            selectedIndex = dataIndex;
            OnSavegameSelectionChanged();
        }

        /// <summary>
        /// Turning off the selected entry switches it back on without notifying, so one save always
        /// stays selected.
        /// </summary>
        private void OnSavegameDeselected(UISavegameEntry savegameEntry, int dataIndex)
        {
            if (selectedIndex == dataIndex)
            {
                // prevent the toggle from being deselected
                savegameEntry.SetIsOnWithoutNotify(true);
            }

            OnSavegameSelectionChanged();
        }

        private void OnSavegameSelectionChanged()
        {
            // Redrawing re-runs OnUpdateItem for the visible entries, so only the selected one
            // shows as on.
            scrollView.UpdateAllDisplayedItems();

            if (selectedIndex > -1)
            {
                SavegameMetaData save = sessionSavegames[selectedIndex];
                loadButton.SetInteractable(save.IsValid);
                removeButton.SetInteractable(true);
                UpdateHeader(sessionSavegames[selectedIndex]);
            }
            else
            {
                loadButton.SetInteractable(false);
                removeButton.SetInteractable(false);
            }
        }

        private void LoadGame()
        {
            // Saves with fileFormat below 34 return without loading. For example, 30 does nothing,
            // 40 loads without a stream and 44 loads as a stream.
            if (sessionSavegames[selectedIndex].fileFormat < 34)
            {
                return;
            }

            SavegameMetaData metaData = sessionSavegames[selectedIndex];
            var context = new LoadSessionGS.Context()
            {
                filename = metaData.filename,
                loadAsStream = metaData.fileFormat >= 44,
            };

            // During a running session, the cleanup gamestate is entered with
            // NextState.LoadSession and the load context, so the current session is cleaned up
            // before the save loads.
            if (mainMenuService.IsSessionRunning())
            {
                gamestateService.SwitchTo<CleanupSessionGS>(new CleanupSessionGS.Context(CleanupSessionGS.Context.NextState.LoadSession, context), true);
            }
            else
            {
                gamestateService.SwitchTo<LoadSessionGS>(context);
            }
        }

        private void RemoveSavegame()
        {
            // Deletion goes through a prompt, and reloadAction is passed along with the selected
            // save.
            mainMenuService.DeleteSavegameWithPrompt(sessionSavegames[selectedIndex], reloadAction);
        }

        /// <summary>
        /// Pairs one save's metadata with a reload callback.
        /// </summary>
        public struct DeleteSaveData
        {
            public SavegameMetaData savegameMeta;
            public Action reloadAction;
        }

        /// <summary>
        /// CreateUI requires this data: sessionID picks the save group, and reloadAction is passed
        /// to both delete prompts.
        /// </summary>
        public struct DeleteSessionData
        {
            public int sessionID;
            public Action reloadAction;
        }
    }
}
