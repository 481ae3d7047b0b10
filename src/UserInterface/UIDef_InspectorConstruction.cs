/*
 * Inspector for the construction side of a building. It resolves the construction entity from the
 * building's construction component, then adds a workforce slider bound to that entity's workers
 * and a toggleable progress bar driven by its timer. Tag changes on the construction entity switch
 * the progress label and warning, and start or stop a subscription to its fluff requests. That
 * subscription highlights settlers doing construction work and draws their paths.
 * highlightedSettlers records each highlight so it can be undone when a settler leaves the
 * request, when tags change, or on dispose.
 */
using System.Collections.Generic;
using Components;
using GentlyUI.UIElements;
using Service.Data;
using UnityEngine;
using Utils;

namespace UserInterface
{
    public partial class UIDef_InspectorConstruction : UIDef_InspectorBuilding
    {
        public UIDef_InspectorConstruction(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) :
            base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            // Recreated on every CreateUI; maps a settler entity to the path renderer drawn for
            // it.
            highlightedSettlers = new Dictionary<int, UIPathRenderer>();
            // With all bits of this mask set, the bar shows the fraction of time left instead of
            // elapsed. For example, TimeLeft 30 and InitialTime 120 give 0.25; without inversion
            // the bar shows 0.75.
            this.invertTimer = this.world.HasTagAll(this.entity, 4398046511105ul);
            constructionEntity = this.world.GetBuildingConstructionComponent(this.entity).constructionTimerEntity;

            // Workers are read from the construction entity, not the building itself. Slider
            // changes write the worker target back to that entity.
            workersComponent = workersComponent = world.GetWorkersComponent(constructionEntity);
            this.workforceSlider = AddWorkforceSlider(
                this.workersComponent.allowedProfession, this.workersComponent.targetAmount, 0,
                workersComponent.maxWorkerAmount, true, entity,
                (newValue) => this.workerService.SetWorkerTarget(this.constructionEntity, (int)newValue, this.world,
                    true), this.assetService.GetSprite(this.workersComponent.allowedProfession));
            this.workforceSlider.ToggleBuffInfoInTooltip(false);
            TimerComponent timer = Extensions.GetBuildingConstructionTimerComponent(world, entity);
            int timerEntity = Extensions.GetBuildingConstructionEntity(world, entity);

            float progress = timer.TimeLeft / timer.InitialTime;
            if (!this.invertTimer)
                progress = 1f - progress;
            this.progressOutput = AddToggableProgress(478902591, ToggleConstruction,
                this.world.HasTagAll(constructionEntity, EntityTagBits.ACTIVE), progress);
            // Fires immediately if the timer exists. Later updates use timerComp.Progress with the
            // same inversion rule as the initial value.
            dataService.SubscribeToComponent<TimerComponent>(this, timerEntity,
                OptionsComponentSubscription.fireCreationIfAlreadyPresent, OnTimerUpdate, OnTimerUpdate, null);

            // A worker change refreshes the slider's target and schedules a redraw. The assigned
            // count is drawn in UpdateUI.
            dataService.SubscribeToComponent<WorkersComponent>(this, constructionEntity,
                (_entity, _workersComponent) =>
                {
                    workersComponent = _workersComponent;
                    workforceSlider.SetInitialValue(workersComponent.targetAmount);
                    StartUpdateUI();
                });

            dataService.SubscribeToTags(this, constructionEntity,
                4503599627370529ul,
                (_entity, _a, _b) => this.OnTagsChanged());
            // Called directly so the label, warning and builder subscription match the current
            // tags before any change arrives.
            OnTagsChanged();
            this.zoneProfessionService.GetProfessionLimits(this.world.ZoneID).SubscribeTo(this, limits =>
            {
                StartUpdateUI();
            }, true);
        }

        private void OnTagsChanged()
        {
            // With any bit of this mask set, the builder subscription is dropped and all
            // highlights are cleared. Otherwise the warning is shown and the subscription is
            // created once; the null check prevents duplicates. Either way, the toggle and slider
            // follow the ACTIVE tag.
            if (world.HasTagSome(constructionEntity, 4503603922337793ul))
            {
                progressOutput.SetLabel(localizationService.GetLocalization(478902591));
                ((GMSelectable)progressOutput).ToggleWarning(false);
                dataService.UnsubscribeAndSetNull(ref this.builderSubscription);
                ClearAllSettlerHighlights(false);
            }
            else
            {
                progressOutput.SetLabel(localizationService.GetLocalization(119705269));
                ((GMSelectable)progressOutput).ToggleWarning(true);

                if (this.builderSubscription == null)
                {
                    this.builderSubscription = dataService.SubscribeToComponent<FluffRequestComponent>(this,
                        constructionEntity, OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                        OnFluffRequestChanged, OnFluffRequestChanged);
                }
            }

            bool isActive = this.world.HasTagAll(constructionEntity, EntityTagBits.ACTIVE);
            progressOutput.SetActivateProductionToggleValue(isActive);
            ((GMSelectable)workforceSlider).Interactable = isActive;
        }

        private void OnFluffRequestChanged(int entity, FluffRequestComponent fluffRequestComponent)
        {
            // The first pass only collects stale settlers, because entries cannot be removed from
            // the dictionary while it is being enumerated. For example, with {A, B} highlighted
            // and settlers [B, C], A is cleared, C is added if it is processing a Construction
            // request, and B is untouched.
            List<int> removedSettlers = new List<int>();
            foreach (KeyValuePair<int, UIPathRenderer> keyValuePair in this.highlightedSettlers)
            {
                if (!fluffRequestComponent.settlers.Contains(keyValuePair.Key))
                {
                    this.world.DelHighlightingComponentIfPresent(keyValuePair.Key);
                    this.pathRenderService.ClearPath(keyValuePair.Value);
                    removedSettlers.Add(keyValuePair.Key);
                }
            }

            for (int i = 0, j = removedSettlers.Count; i < j; i++)
            {
                this.highlightedSettlers.Remove(removedSettlers[i]);
            }

            for (int i = 0, j = fluffRequestComponent.settlers.Count; i < j; i++)
            {
                int settler = fluffRequestComponent.settlers[i];
                // A settler is highlighted only when it is currently processing a fluff request of
                // type Construction and is not already tracked.
                if (this.world.HasProcessingFluffComponent(settler,
                        out ProcessingFluffComponent processingFluffComponent) &&
                    processingFluffComponent.request.fluffRequestType == FluffRequestComponent.FluffRequestType.Construction &&
                    !this.highlightedSettlers.ContainsKey(settler))
                {
                    HighlightingComponent highlightingComponent =
                        this.world.GetOrAddHighlightingComponent(settler);
                    highlightingComponent.color = HighlightingComponent.HighlightingColor.Blue;
                    UIPathRenderer uiPathRenderer = this.pathRenderService.DisplayPathForEntity(settler);
                    this.highlightedSettlers.Add(settler, uiPathRenderer);
                }
            }
        }

        private void OnTimerUpdate(int entity, TimerComponent timerComp)
        {
            if (this.invertTimer)
            {
                this.progressOutput.SetProgress(1f - timerComp.Progress);
            }
            else
                this.progressOutput.SetProgress(timerComp.Progress);
        }

        private void ToggleConstruction(bool activate)
        {
            var construction =
                world.GetBuildingConstructionComponent(entity).constructionTimerEntity;

            // Uses the same mask as the building inspector's tab bar. With all bits set, the
            // construction entity is activated; otherwise the building itself is. Deactivating
            // also removes these tag bits from the construction entity.
            if (this.world.HasTagAll(this.entity, 2199023255553ul))
            {
                buildingService.SetBuildingActive(construction, activate, true);
            }
            else
            {
                buildingService.SetBuildingActive(this.entity, activate, true);
            }

            if (!activate)
            {
                this.world.RemoveTag(construction, 4503599627370497ul);
            }
        }

        public void ClearAllSettlerHighlights(bool setNull = false)
        {
            // The dictionary is null after dispose, so later calls return early. Only dispose
            // passes setNull true.
            if (this.highlightedSettlers == null)
            {
                return;
            }

            foreach (KeyValuePair<int, UIPathRenderer> keyValuePair in this.highlightedSettlers)
            {
                this.world.DelHighlightingComponentIfPresent(keyValuePair.Key);
                this.pathRenderService.ClearPath(keyValuePair.Value);
            }

            this.highlightedSettlers.Clear();
            if (setNull)
            {
                this.highlightedSettlers = null;
            }
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();
            // Takes the assigned worker count from the workersComponent cached by the
            // subscription.
            this.workforceSlider.SetAssignedWorkers(this.workersComponent.currentWorkerAmount);
        }

        public override void OnDispose()
        {
            // Base dispose runs first. The settler highlights and drawn paths are then cleared and
            // the dictionary is released.
            base.OnDispose();
            this.workforceSlider = null;
            this.progressOutput = null;
            ClearAllSettlerHighlights(true);
        }
    }
}
