/*
 * Lists saved sessions across pages of fixed slots, with a slider choosing the page. Setup reloads
 * the metadata, works out the last page, clamps the stored page index and shows that page. SetPage
 * spawns a details definition into each slot that has a session and hides the other slots. The
 * definitions are despawned from the slots on close, and the slider listeners are removed when
 * closing starts.
 */
using System.Collections.Generic;
using Service.Data;
using Service.Session;
using UnityEngine;
using GentlyUI.ModularUI;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIView_MainMenu_LoadGameMenu : UIView_MainMenuBaseWithDefinition<UIDef_MainMenu_LoadGameDetails>
    {
        [SerializeField] private UISlider slider;
        [SerializeField] private RectTransform[] slots;
        [Framework.Services.InjectService]
        private ISessionService sessionService;
        /// <summary>
        /// One list of metadata per session, in the order the session service sorts them; only the
        /// first entry of each list is read.
        /// </summary>
        private List<List<SavegameMetaData>> allSavedSessions;
        private int slotLength;
        private int sessionCount;
        /// <summary>
        /// Zero-based page, kept across openings and clamped in Setup.
        /// </summary>
        private int pageIndex;

        public override string ViewType => "LoadGameMenu";
        protected override bool ShouldBlurBackground => true;

        /// <summary>
        /// Replaces the base behaviour: no definition goes into definitionContainer, only into the
        /// slots.
        /// </summary>
        protected override void OnDataReceived(object data)
        {
            Setup();
        }

        private void Setup()
        {
            sessionService.ReloadSavegameMetaData();
            slotLength = slots.Length;
            allSavedSessions = sessionService.GetSortedMetaDataList();
            sessionCount = allSavedSessions.Count;
            // Removing before adding keeps a single listener when Setup runs again.
            slider.OnValueChanged.RemoveListener(OnSliderChanged);
            slider.OnValueChanged.AddListener(OnSliderChanged);

            int sessionIndex = sessionCount - 1; // roll back to last page if it happens to land out of array bounds
            if (sessionIndex < 0)
            {
                sessionIndex = 0; // clamp to zero!
            }
            // Integer division gives the page of the last session, e.g. 7 sessions and 3 slots
            // give index 6 and last page 2. With no sessions the index is clamped to 0, which
            // gives page 0.
            int lastPage = Mathf.FloorToInt(sessionIndex / slots.Length);
            if (pageIndex > lastPage)
            {
                pageIndex = lastPage;
            }
            // The slider counts pages from 1, so pages 0 to 2 show as 1 to 3.
            slider.SetInitialValue(pageIndex + 1, 1, lastPage + 1);
            SetPage(pageIndex);
        }

        private void OnSliderChanged(float sliderValue){
            // Converts the 1-based slider value back to a page index.
            pageIndex = ((int)sliderValue)-1;
            SetPage(pageIndex);
        }

        private void SetPage(int pageIndex)
        {
            // Index of the first session on the page. For example, page 2 with 3 slots starts at
            // 6, so with 7 sessions only the first slot is filled.
            int listIndexStart = pageIndex * slotLength;

            for (int slotOffset = 0; slotOffset < slotLength; slotOffset++)
            {
                if (listIndexStart + slotOffset < sessionCount)
                {
                    RectTransform _activeContainer = slots[slotOffset];
                    _activeContainer.gameObject.SetActive(true);

                    // make available
                    List<SavegameMetaData> sameSessionMetaData = allSavedSessions[listIndexStart + slotOffset];

                    // pass metadata here
                    if (sameSessionMetaData != null && sameSessionMetaData.Count > 0)
                    {
                        // Setup is passed as reloadAction so the details definition can rebuild
                        // the list.
                        SpawnDefinitionManually(_activeContainer, new UIDef_MainMenu_LoadGameDetails.DeleteSessionData() { sessionID = sameSessionMetaData[0].sessionId, reloadAction = Setup });
                    }
                }
                else
                {
                    slots[slotOffset].gameObject.SetActive(false);
                }
            }
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            for (int i = 0; i < slotLength; i++)
            {
                UIDefinitionSpawner.DespawnDefinition(slots[i]);
            }
        }

        protected override void OnCloseViewStarted()
        {
            base.OnCloseViewStarted();
            slider.OnValueChanged.RemoveAllListeners();
        }
    }
}
