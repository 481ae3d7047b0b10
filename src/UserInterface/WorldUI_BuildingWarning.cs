/*
 * Shows a pooled world marker for one building entity, displaying the most important warning for
 * that entity or hiding itself when there is none. Setup drops any earlier subscription and then
 * listens to the entity's BuildingWarningComponent, and both creation and change events rerun
 * UpdateBuildingWarning. OnReturn, which ResetPooledUI also calls, drops the subscription when the
 * marker goes back to the pool.
 */
using Components;
using Framework;
using Framework.Services;
using Service.Asset;
using Service.Data;
using Service.EntityManager;
using Service.IngameUI;
using Service.UIData;
using UnityEngine;

namespace UserInterface
{
    public partial class WorldUI_BuildingWarning : WorldUI
    {
        [InjectService]
        IAssetService assetService;

        [InjectService]
        IUIDataService uiDataService;

        [InjectService]
        IIngameUIService ingameUIService;

        IUnsubscribable subscription;

        public virtual void Setup(EZEcsWorld zoneWorld, int? entity, Vector3 worldPosition, Sprite icon = null, Bounds bounds = default)
        {
            // Clears the subscription from the marker's previous use, so a reused instance stops
            // reacting to its old entity.
            dataService.UnsubscribeAndSetNull(ref subscription);

            Setup(entity, worldPosition, icon, bounds);

            this.zoneWorld = zoneWorld;

            // entity must have a value here, because reading Value from an empty nullable throws.
            // The removal callback does nothing, so the marker keeps whatever it last showed.
            subscription = dataService.SubscribeToComponent<BuildingWarningComponent>(
                this,
                entity.Value,
                OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                UpdateBuildingWarning,
                UpdateBuildingWarning,
                (entity) => { }
            );
        }

        public void UpdateBuildingWarning(int entity, BuildingWarningComponent warningComponent)
        {
            // ingameUIService picks the warning. With no warning, the branch is skipped and the
            // marker is hidden.
            UIWarningData? warning = ingameUIService.GetMostImportantWarning(zoneWorld, entity, warningComponent);

            if (warning.HasValue)
            {
                SetIcon(warning.Value.icon);
                ToggleWarning(warning.Value.isWarning);

                SetTooltip(typeof(UIDef_SimpleTooltip), new UIDef_SimpleTooltipData
                {
                    icon = warning.Value.icon,
                    title = warning.Value.titleKey,
                    description = warning.Value.descriptionKey
                });
                AllowToShow(true);
                return;
            }

            AllowToShow(false);
        }

        public override void ResetPooledUI()
        {
            // Drops the subscription before the base reset runs.
            OnReturn();
            base.ResetPooledUI();
        }

        public override void OnReturn()
        {
            dataService.UnsubscribeAndSetNull(ref subscription);
        }
    }
}
