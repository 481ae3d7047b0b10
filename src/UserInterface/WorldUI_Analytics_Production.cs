/*
 * Shows a production building's output icon, timer progress and state. Setup clears old
 * subscriptions, resolves the entity's zone world and sets the icon and tooltip from the produced
 * resource. It then listens to recipe changes, the timer, tag mask 32 and the warning component.
 * Tag and warning events all lead to OnStateChanged, which chooses between a paused icon, the most
 * important warning and a plain state, and sets the progress color to match. OnStateChanged is
 * also called once at the end of Setup, so the first state does not wait for an event.
 */
using System;
using Components;
using Framework.Services;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using Service.Asset;
using Service.IngameUI;
using Service.Data;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public partial class WorldUI_Analytics_Production : WorldUI
    {
        [InjectService]
        private IAssetService assetService;
        [InjectService]
        private IIngameUIService ingameUIService;
        
        [SerializeField]
        private GMImageComponent progressOutput;

        [SerializeField]
        private GMImageComponent stateInfo;

        private IUnsubscribable warningSubscription;
        private IUnsubscribable tagSubscription;
        private IUnsubscribable timerSubscription;
        private IUnsubscribable productionSubscription;

        public override void Setup(int? entity, Vector3 worldPosition, Sprite icon, Bounds bounds, bool subscribeToTransform = false)
        {
            // All four subscriptions are released first, so a reused instance drops the handlers
            // of its earlier entity.
            UnsubscribeAll();
            
            base.Setup(entity, worldPosition, icon, bounds, subscribeToTransform);

            // This is assigned before UpdateIconAndTooltip, which reads zoneWorld through
            // GetIconAndNameForProductionBuilding.
            zoneWorld = (EZEcsWorld)EcsWorld.GetPackedWorld(entity.Value, true);
            
            AllowToShow(true, true);
            
            UpdateIconAndTooltip();
            
            // Recipe changes are watched only if the component exists at setup time; an entity
            // without it keeps the icon set just above.
            if (zoneWorld.HasConvertResourcesComponent(entity.Value))
            {
                productionSubscription = dataService.SubscribeToComponent<ConvertResourcesComponent>(this, entity.Value,OnRecipeChanged);
            }
            timerSubscription = dataService.SubscribeToComponent<TimerComponent>(this, entity.Value,OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                (a, productionTimerComp) =>
                {
                    // The timer's Progress feeds the fill amount directly, with one handler for
                    // creation and one for change.
                    progressOutput.fillAmount = productionTimerComp.Progress;
                },
                (b, productionTimerComp) =>
                {
                    progressOutput.fillAmount = productionTimerComp.Progress;
                });
            tagSubscription = dataService.SubscribeToTags(this, entity.Value, 32, (_entity, _setTags, _unsetTags) => {OnStateChanged();});
            warningSubscription = dataService.SubscribeToComponent<BuildingWarningComponent>(this, entity.Value, (_entity, _comp) => { OnStateChanged(); },
                (_entity, _comp) => { OnStateChanged(); }, (_entity) => { OnStateChanged(); });
            
            OnStateChanged();
        }

        private void OnRecipeChanged(int _entity, ConvertResourcesComponent _convertResourcesComponent)
        {
            UpdateIconAndTooltip();
        }

        private void UpdateIconAndTooltip()
        {
            (Sprite sprite, int locaHash) = GetIconAndNameForProductionBuilding(currentEntity.Value);
            SetIcon(sprite);
            SetTooltip(typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData()
            {
                locaHash = locaHash
            });
        }

        public void OnStateChanged()
        {
            if (currentEntity.HasValue)
            {
                // The bit tested is 1 << 5, which is 32, the same mask the tag subscription
                // watches. When it is not set, the paused sprite wins over any warning.
                if (currentEntity.HasValue && !zoneWorld.HasTagAll(currentEntity.Value, (1 << 5)))
                {
                    stateInfo.sprite = UIIcons.GetIconSprite("pausedProduction");
                    progressOutput.color = GentlyUI.UIManager.UISettings.GetColor("icon-default");
                    stateInfo.transform.parent.gameObject.SetActive(true);
                }
                else if (currentEntity.HasValue && zoneWorld.HasBuildingWarningComponent(currentEntity.Value, out BuildingWarningComponent warningComponent))
                {
                    UIWarningData? warningData =ingameUIService.GetMostImportantWarning(zoneWorld,currentEntity.Value,warningComponent);
                    // The state frame is shown only when GetMostImportantWarning returns a value.
                    // The progress color also changes only in that case and otherwise keeps its
                    // previous color.
                    stateInfo.transform.parent.gameObject.SetActive(warningData.HasValue);
                    if (warningData.HasValue)
                    {
                        stateInfo.sprite = warningData.Value.icon;
                        if (warningData.Value.isWarning)
                        {
                            progressOutput.color = GentlyUI.UIManager.UISettings.GetColor("icon-default-warning");
                        }
                        else
                        {
                            progressOutput.color = GentlyUI.UIManager.UISettings.GetColor("primary-color");
                        }
                    }
                }
                else
                {
                    progressOutput.color = GentlyUI.UIManager.UISettings.GetColor("primary-color");
                    stateInfo.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                stateInfo.transform.parent.gameObject.SetActive(false);
            }
        }
        

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            UnsubscribeAll();
        }

        private void UnsubscribeAll()
        {
            dataService.UnsubscribeAndSetNull(ref productionSubscription);
            dataService.UnsubscribeAndSetNull(ref timerSubscription);
            dataService.UnsubscribeAndSetNull(ref tagSubscription);
            dataService.UnsubscribeAndSetNull(ref warningSubscription);
        }
        
        private (Sprite, int) GetIconAndNameForProductionBuilding(int entity)
        {
            int resourceTypeID = 0;
            int nameLocaHash = 0;
            // The first output resource of the current recipe is used, or else the first output of
            // the consume component. An entity with neither keeps ID 0, which is still passed to
            // both asset lookups below. Both branches need at least one output entry.
            if (zoneWorld.HasConvertResourcesComponent(entity, out ConvertResourcesComponent convertResourcesComponent))
            {
                resourceTypeID = convertResourcesComponent.currentRecipe.outputResources[0].ResourceID;
            }
            else if (zoneWorld.HasConsumeEntityComponent(entity, out ConsumeEntityComponent consumeEntityComponent))
            {
                resourceTypeID = consumeEntityComponent.outputResources[0].ResourceID;
            }

            Sprite sprite = assetService.GetSprite(resourceTypeID);
            nameLocaHash = assetService.GetResourceByRandomID(resourceTypeID).ui.nameLocaHash;
            return (sprite, nameLocaHash);
        }
    }
}
