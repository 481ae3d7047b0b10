/*
 * Lets the player save the running session, either as a new save or by overwriting one of the
 * current session's existing saves. On open it finds the current session's group of saves, fills
 * the pooled scroll view with one selectable entry per save, and sets up two Tab objects indexed
 * by GameSaveTypes whose submit buttons start a new save or an overwrite. The typed title is kept
 * in the title field, updated by the input field's submit event or by Tick. selectedIndex marks
 * the entry to overwrite. Every save path ends in SaveGame, which closes the main-menu views and
 * pushes a SaveSessionGS carrying that title.
 */
namespace UserInterface
{
    using System.Collections.Generic;
    using Framework;
    using Framework.Services;
    using Framework.Services.GamestateService;
    using Gamestate;
    using GentlyUI;
    using GentlyUI.ModularUI;
    using GentlyUI.UIElements;
    using SharedData;
    using UnityEngine;
    using UnityEngine.Events;

    public class UIView_MainMenu_SaveMenu : UIView_MainMenuBase, IUITickable
    {
        [InjectService] private IGamestateService gamestateService;
        [InjectService] private Service.Input.IInputService inputService;
        [InjectService] private Service.Session.ISessionService sessionService;
        [InjectService] private Service.Localization.ILocalizationService localizationService;
        [InjectService] private Service.Options.IOptionsService optionsService;

        [SerializeField] private GMInputField inputField;
        [SerializeField] private GMPooledScrollView scrollView;
        [SerializeField] private UIButton closeButton;
        [SerializeField] private Tab[] tabs;
        [SerializeField] private GMToggleGroup tabGroup;

        private string title;
        /// <summary>
        /// Replaced on every open by the stored option, or forced to NewSave when the session has
        /// no saves.
        /// </summary>
        private int activeTabIndex = -1;
        /// <summary>
        /// Index into sessionSavegames of the entry an overwrite replaces; reset to 0 on each open,
        /// so the first entry starts selected.
        /// </summary>
        private int selectedIndex;

        /// <summary>
        /// Stays null when no saved group belongs to the current session, and the Overwrite tab is
        /// then disabled.
        /// </summary>
        private List<Service.Data.SavegameMetaData> sessionSavegames;
        private UISavegameEntry ItemPrefab
        {
            // Loads the entry prefab on first access and caches it in itemPrefab, so later opens
            // reuse it.
            get
            {
                if (itemPrefab == null)
                {
                    var instance = UIPrefabLoader.LoadUIElement("MainMenu/mm_savegameEntry");
                    itemPrefab = instance.GetComponent<UISavegameEntry>();
                }
                return itemPrefab;
            }
        }
        private UISavegameEntry itemPrefab;

        protected override bool ShouldBlurBackground => true;
        public override string ViewType => "SaveMenu";

        public void Tick(float unscaledDeltaTime)
        {
            // Copies the field's current text into title before saving, so pressing submit saves
            // under what is typed right now.
            if (this.inputService.GetCurrentInputState().submit.performed)
            {
                this.inputField.UnfocusInputField();
                this.OnTitleChanged(this.inputField.Text);
                this.SaveGame();
            }
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            var currentSessionId = this.sessionService.GetSessionId();
            var savegames = this.sessionService.GetSortedMetaDataList();

            // Reset on every open, because the same view instance can be reopened for another
            // session.
            this.sessionSavegames = null;
            this.selectedIndex = 0;

            for (var i = 0; i < savegames.Count; i++)
            {
                var savegame = savegames[i];

                // Each element is a list of saves; empty lists are skipped and a list is matched
                // by its first entry's sessionId, stopping at the first match.
                if (savegame.Count > 0 && savegame[0].sessionId == currentSessionId)
                {
                    this.sessionSavegames = savegame;
                    break;
                }
            }

            // Restores the tab the player last submitted from, which the tab callbacks below store
            // in the game options.
            this.activeTabIndex = this.optionsService.GetGameOptions().SaveTab.Value;

            if (this.sessionSavegames != null && this.sessionSavegames.Count > 0)
            {
                this.tabs[(int)GameSaveTypes.Overwrite].SetToggleInteractable(true);

                // One column of 200-unit-high cells, sized before Initialize so the pool lays out
                // its items with these values.
                this.scrollView.ItemContainer.layoutConstraints = FlexibleGridLayout.LayoutConstraints.ColumnCount;
                this.scrollView.ItemContainer.columns = 1;
                this.scrollView.ItemContainer.cellHeight = 200;

                this.scrollView.Initialize(this.ItemPrefab, this.sessionSavegames.Count, this.OnUpdateItem);
                this.scrollView.UpdateItemCount(this.sessionSavegames.Count);
            }
            else
            {
                // Without saves to overwrite, the Overwrite toggle is locked and the NewSave tab
                // is forced, whatever option was stored.
                this.tabs[(int)GameSaveTypes.Overwrite].SetToggleInteractable(false);
                this.activeTabIndex = (int)GameSaveTypes.NewSave;
            }

            // Listeners are cleared before being added so that reopening the view does not stack
            // duplicate handlers.
            this.inputField.onSubmit.RemoveAllListeners();
            this.inputField.onSubmit.AddListener(this.OnTitleChanged);

            this.closeButton.OnClick.RemoveAllListeners();
            this.closeButton.OnClick.AddListener(this.CloseView);

            // The NewSave submit button is enabled only while saving is possible; submitting
            // remembers this tab as the preferred one.
            this.tabs[(int)GameSaveTypes.NewSave].Setup(this.tabGroup, this.activeTabIndex == (int)GameSaveTypes.NewSave, this.CloseView, () =>
            {
                this.optionsService.GetGameOptions().SaveTab.Value = (int)GameSaveTypes.NewSave;
                this.SaveGame();
            }, this.dataService.CanSaveGame());

            // The Overwrite submit button starts enabled; OverwriteSave checks whether saving is
            // possible when it runs.
            this.tabs[(int)GameSaveTypes.Overwrite].Setup(this.tabGroup, this.activeTabIndex == (int)GameSaveTypes.Overwrite, this.CloseView, () =>
            {
                this.optionsService.GetGameOptions().SaveTab.Value = (int)GameSaveTypes.Overwrite;
                this.OverwriteSave();
            }, true);
        }

        /// <summary>
        /// Called by the pooled scroll view whenever an entry is shown or reused for another index,
        /// so its selection state, texts and toggle callback are set again on each call.
        /// </summary>
        private void OnUpdateItem(UnityEngine.EventSystems.UIBehaviour item, int dataIndex)
        {
            var savegameEntry = (UISavegameEntry)item;
            var metaData = this.sessionSavegames[dataIndex];

            savegameEntry.SetInitialValue(dataIndex == this.selectedIndex);
            savegameEntry.Setup(this.GetSavegameTitle(metaData, dataIndex), metaData.date, metaData.seasons, dataIndex, metaData.IsValid);
            savegameEntry.SetToggleCallback((bool active) =>
            {
                if (active)
                    this.OnSavegameSelected(dataIndex);
                else
                    this.OnSavegameDeselected(savegameEntry, dataIndex);
            });
        }

        /// <summary>
        /// Autosaves get a localized fixed label; blank titles get a localized label plus the
        /// 1-based position, e.g. index 2 gives the label followed by " 3".
        /// </summary>
        private string GetSavegameTitle(Service.Data.SavegameMetaData savegame, int index)
        {
            if (savegame.isAutosave)
                return this.localizationService.GetLocalization(1862350479);
            if (string.IsNullOrWhiteSpace(savegame.title))
                return this.localizationService.GetLocalization(-1320169720) + " " + (index + 1);
            return savegame.title;
        }

        private void OnSavegameSelected(int dataIndex)
        {
            this.selectedIndex = dataIndex;
            this.OnSavegameSelectionChanged();
        }

        /// <summary>
        /// Turning off the selected entry is undone without notifying listeners, so one entry
        /// always stays selected; deselecting any other entry only triggers a redraw.
        /// </summary>
        private void OnSavegameDeselected(UISavegameEntry savegameEntry, int dataIndex)
        {
            if (this.selectedIndex == dataIndex)
                savegameEntry.SetIsOnWithoutNotify(true);

            this.OnSavegameSelectionChanged();
        }

        /// <summary>
        /// Redrawing all shown items lets OnUpdateItem mark only selectedIndex as on, which turns
        /// the previous selection off.
        /// </summary>
        private void OnSavegameSelectionChanged()
        {
            this.scrollView.UpdateAllDisplayedItems();
            this.tabs[(int)GameSaveTypes.Overwrite].SetSubmitInteractable(this.selectedIndex > -1);
        }

        /// <summary>
        /// Reuses the old save's title, then deletes that save before writing the new one. If
        /// saving is not possible, the old save is kept and nothing is written.
        /// </summary>
        private void OverwriteSave()
        {
            if (this.dataService.CanSaveGame() == false)
            {
                this.SaveGame();
                return;
            }

            var save = this.sessionSavegames[this.selectedIndex];
            this.title = save.title;

            this.sessionService.DeleteSavegame(this.sessionSavegames[this.selectedIndex]);
            this.SaveGame();
        }

        private void SaveGame()
        {
            if (this.dataService.CanSaveGame() == false)
            {
                Framework.Logger.Log("Tried to save the game! But there dataService says is cannot save the game (not enough diskspace?)");
                return;
            }

            // Main-menu views are closed before the save gamestate is pushed.
            this.uiService.CloseAllViews(CanvasType.MainMenu);

            // An empty or whitespace-only title is passed on as null.
            if (string.IsNullOrWhiteSpace(this.title))
                this.title = null;

            this.gamestateService.PushGamestate<SaveSessionGS>(new SaveSessionGS.Context
            {
                title = this.title
            });
        }

        /// <summary>
        /// Closing opens the "Main" main-menu view.
        /// </summary>
        private void CloseView()
        {
            this.uiService.OpenView(CanvasType.MainMenu, "Main");
        }

        private void OnTitleChanged(string title)
        {
            this.title = title;
        }

        /// <summary>
        /// Pairs a toggle in the shared group with its content panel, submit and cancel buttons and
        /// an optional warning. Setup binds the handlers, shows the panel only while its toggle is
        /// on and sets whether submit can be pressed. SetSubmitInteractable shows the warning
        /// exactly while submit is disabled. OnValueChanged keeps the panel in step when the group
        /// switches toggles.
        /// </summary>
        [System.Serializable]
        public class Tab
        {
            [SerializeField] private GMToggle toggle;
            [SerializeField] private RectTransform tab;
            [SerializeField] private UIButton submit;
            [SerializeField] private UIButton cancel;
            [SerializeField] private UIOptionsWarning warning;

            public void Setup(GMToggleGroup group, bool defaultValue, UnityAction onClose, UnityAction onSubmit, bool canBeSubmitted = true)
            {
                this.toggle.Group = group;
                this.toggle.IsOn = defaultValue;

                this.toggle.OnValueChanged.RemoveAllListeners();
                this.toggle.OnValueChanged.AddListener(this.OnValueChanged);

                this.cancel.OnClick.RemoveAllListeners();
                this.cancel.OnClick.AddListener(onClose);

                this.submit.OnClick.RemoveAllListeners();
                this.submit.OnClick.AddListener(onSubmit);

                this.SetActive(this.toggle.IsOn);
                this.SetSubmitInteractable(canBeSubmitted);
            }

            public void SetSubmitInteractable(bool interactable)
            {
                if (this.warning != null)
                    this.warning.gameObject.SetActive(!interactable);

                this.submit.SetInteractable(interactable);
            }

            public void SetToggleInteractable(bool interactable)
            {
                this.toggle.SetInteractable(interactable, doHighlightTransition: false);
            }

            public void SetActive(bool active)
            {
                this.toggle.IsOn = active;
                this.tab.gameObject.SetActive(active);
            }

            private void OnValueChanged(bool isOn)
            {
                this.SetActive(isOn);
            }
        }
    }
}
