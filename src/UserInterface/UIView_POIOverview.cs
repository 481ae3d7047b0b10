/*
 * Shows per-sector progress for points of interest alongside a minimap of them. When the view
 * opens it spawns the overview definition, uses that definition's POI count to toggle the
 * empty-state notice, and spawns the minimap POI layer with SelectPOI as its click callback. It
 * then counts completed and total POIs per sector and writes the counts into the progress rows.
 * Sector titles are set once at initialization, and the overview definition is despawned when
 * closing finishes.
 */
using Data;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.EntityManager;
using Service.GameplayCamera;
using Service.IngameUI;
using Service.Localization;
using Service.POI;
using SharedData.Data.POIs;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UserInterface
{
    /// <summary>
    /// One sector's row of UI: a title, a fill image and a solved/total label. It is serializable
    /// so the array of rows can be assigned in the Unity inspector.
    /// </summary>
    [Serializable]
    public class POISectorProgressOutput
    {
        public UITextComponent title;
        public GMImageComponent progressFill;
        public UITextComponent amountOutput;

        /// <summary>
        /// The fill is the solved fraction: for example, 3 solved of 4 gives fillAmount 0.75 and
        /// the label "3/4". The cast to float keeps integer division from truncating the fraction
        /// to 0.
        /// </summary>
        public void SetProgress(int numberSolved, int totalNumber)
        {
            float progress = numberSolved / (float)totalNumber;
            progressFill.fillAmount = progress;
            amountOutput.SetText(numberSolved.ToString() + "/" + totalNumber.ToString());
        }
    }

    public class UIView_POIOverview : UIView
    {
        #region UI Setup

        public override string ViewType => "POIOverview";

        [SerializeField]
        private UIMinimap map;
        [SerializeField]
        private GameObject noExpeditionsInfo;
        [SerializeField]
        private POISectorProgressOutput[] sectorProgressOutputs;

        #endregion

        #region Fields

        [InjectService]
        private IGameplayCameraService gameplayCameraService;
        [InjectService]
        private IIngameUIService ingameUIService;
        [InjectService]
        private ILocalizationService localizationService;
        [InjectService]
        private IEntityManagerService entityManagerService;
        [InjectService]
        private IPOIService poiService;

        #endregion

        #region Init

        protected override void OnInitializeView()
        {
            base.OnInitializeView();

            for (int i = 0, length = sectorProgressOutputs.Length ;i < length; i++)
            {
                // Each title is the localized label followed by the 1-based sector number, so
                // index 0 reads as sector 1.
                sectorProgressOutputs[i].title.SetText(localizationService.GetLocalization(-640454005) + " " + (i + 1));
            }
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            UIDef_POIOverview pOIOverview = UIDefinitionSpawner.SpawnDefinition<UIDef_POIOverview>(definitionContainer);
            // The no-expeditions notice is shown only when the spawned definition reports zero
            // POIs.
            noExpeditionsInfo.SetActive(pOIOverview.POICount == 0);

            // Clicking a POI on the minimap passes that POI's entity to SelectPOI.
            UnityAction<int> selectPOIAction = new UnityAction<int>(SelectPOI);
            map.SpawnDefinition<UIDef_Minimap_POIs>(selectPOIAction);
            UpdateOverallProgress();
        }

        private void SelectPOI(int poiEntity)
        {
            gameplayCameraService.FocusEntityWithCamera(poiEntity);
            ingameUIService.OpenIngameUI();
        }

        private void UpdateOverallProgress()
        {
            var EZInterWorld = entityManagerService.GetInterWorld();
            // There is one counter pair per sector, indexed by the POI component's sectorID, so a
            // sectorID must be 0, 1 or 2 to index this array.
            var progress = new (int numberSolved, int totalNumber)[] { (0, 0), (0, 0), (0, 0) };
            List<ExpeditionMetaData> POIs = poiService.GetAllPOIs();
            for (int i = 0, length = POIs.Count; i < length; i++)
            {
                var poiComponent = EZInterWorld.GetPOIComponent(POIs[i].entity);
                var sectorProgress = progress[poiComponent.sectorID];
                sectorProgress.totalNumber += 1;
                if (poiComponent.poiState == POIState.COMPLETED)
                {
                    sectorProgress.numberSolved += 1;
                }
                // Value tuples are copied on read, so the updated copy has to be written back here
                // or the increments are lost.
                progress[poiComponent.sectorID] = sectorProgress;
            }
            // Row i shows sector i's tally: two POIs in sector 1 with one completed shows "1/2" in
            // the second row.
            for (int i = 0, length = sectorProgressOutputs.Length; i < length; i++)
            {
                var output = sectorProgressOutputs[i];
                var data = progress[i];
                output.SetProgress(data.numberSolved, data.totalNumber);
            }
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            UIDefinitionSpawner.DespawnDefinition(definitionContainer);
        }
        #endregion
    }
}
