/*
 * Shows a zone's profession assignments together with workforce and settler-resource readouts.
 * Opening the view stops active in-game modes, spawns a resource output for resources flagged
 * ObviousWhenStored, spawns the professions definition from the open data and closes the action
 * menu. Each zone change resubscribes to that zone's profession limits, and their sum is shown as
 * the maximum required workforce. Closing releases the limit subscription first and despawns both
 * spawned definitions when it finishes.
 */
using System;
using System.Collections.Generic;
using Data;
using Framework.Services;
using Service.Localization;
using GentlyUI.ModularUI;
using UnityEngine;
using UnityEngine.UI;
using Service.ZoneProfession;
using Components;
using System.Linq;

namespace UserInterface
{
    public class UIView_Professions : UIViewZone
    {
        #region UI Setup

        public override string ViewType => "Professions";

        [SerializeField]
        private UIFreeWorkforceOutput freeWorkforce;
        [SerializeField]
        private UIValueOutput maxRequiredWorkforce;
        [SerializeField]
        private RectTransform settlerAmounts;
        [SerializeField]
        private GameObject noOpenJobsWarning;

        #endregion

        #region Fields

        [InjectService]
        private Service.Asset.IAssetService assetService;
        [InjectService]
        private IZoneProfessionService zoneProfessionService;

        private UIDef_ZoneViewProfessions professionsDefinition = null;
        /// <summary>
        /// This is the handle to the current zone's profession-limit subscription. It is replaced
        /// on every zone change and released when closing starts.
        /// </summary>
        private Service.Data.IUnsubscribable limitSubscription = null;
        #endregion


        #region Init
        protected override void OnInitializeView()
        {
            base.OnInitializeView();

            // The tooltip is attached once at initialization and anchored to the output's own
            // RectTransform.
            maxRequiredWorkforce.SetTooltipData(
                new TooltipData(maxRequiredWorkforce.transform as RectTransform,
                    typeof(UIDef_ShortTooltip),
                    new UIDef_ShortTooltipData()
                    {
                        locaHash = 691030728
                    }));
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            ingameUIService.TryStopAllModes(false, true);
            freeWorkforce.Setup(-1);

            List<int> resourcesToDisplay = new List<int>();
            var resources = assetService.GetAllResources();
            for (int i = 0, length = resources.Count; i < length; i++)
            {
                var resource = resources[i];
                if (resource.ui.hudBehaviour == IngameResource.HUDBehaviour.ObviousWhenStored)
                {
                    // Each resource is inserted at its sorting value, clamped to the current list
                    // length. With two entries, sorting 0 goes to the front and sorting 5 is
                    // appended at index 2, so the final order also depends on the order
                    // GetAllResources returns.
                    resourcesToDisplay.Insert(Mathf.Min(resourcesToDisplay.Count, resource.ui.sorting), resource.resourceID);
                }
            }
            UIDefinitionSpawner.SpawnDefinition<UIDef_ResourceOutput>(settlerAmounts,
                new UIDefData_ResourceOutput_Resources()
                {
                    resources = resourcesToDisplay,
                    showAmounts = true,
                    showCapacities = false,
                    resourceOutputWidth = 75,
                    highlightOnDecrease = true
                });

            professionsDefinition = UIDefinitionSpawner.SpawnDefinition<UIDef_ZoneViewProfessions>(definitionContainer, data);
            // The no-open-jobs warning follows the number of professions the definition displays
            // and updates on every change.
            professionsDefinition.displayedProfessionCount.SubscribeTo(this, OnDisplayProfessionsChanged, true);
            // The action menu on the in-game canvas is closed whenever this view opens.
            uiService.CloseView(CanvasType.Ingame, "ActionMenu");
        }

        private void OnDisplayProfessionsChanged(int count)
        {
            noOpenJobsWarning.SetActive(count == 0);
        }

        protected override void OnCloseViewStarted()
        {
            // The limit subscription is released before the base close logic runs, so
            // OnLimitsChanged no longer updates the label while closing.
            dataService.UnsubscribeAndSetNull(ref limitSubscription);
            base.OnCloseViewStarted();
            freeWorkforce.ResetUI(false);
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();

            UIDefinitionSpawner.DespawnDefinition(settlerAmounts);
            UIDefinitionSpawner.DespawnDefinition(definitionContainer);
            professionsDefinition = null;
        }

        protected override void OnZoneChanged(int newZoneID)
        {
            // The previous zone's subscription is dropped before subscribing again, so only one
            // zone's limits update the label.
            dataService.UnsubscribeAndSetNull(ref limitSubscription);
            limitSubscription = zoneProfessionService.GetProfessionLimits(currentZoneID)
                .SubscribeTo(this, OnLimitsChanged, true);
        }

        private void OnLimitsChanged(Dictionary<int, int> limits)
        {
            // Sums every profession limit: for limits 2, 3 and 1 the label shows 6, and an empty
            // dictionary shows 0.
            int maxLimits = 0;
            foreach (var value in limits.Values)
                maxLimits += value;
            maxRequiredWorkforce.SetLabel(ingameUIService.FormatNumberToString(maxLimits, false, false));
        }

        protected override void OnZoneMetaChanged(int zoneID)
        {
        }

        public override void ResetView()
        {
            base.ResetView();
            // Clears the handle directly without calling UnsubscribeAndSetNull.
            limitSubscription = null;
        }
        #endregion
    }
}
