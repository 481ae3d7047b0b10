/*
 * Base inspector for buildings with workers: it adds a worker slider and caches the worker and
 * debuff components that derived inspectors read. Everything is set up only when the entity has a
 * WorkersComponent. Component and profession-limit subscriptions then update the caches and call
 * StartUpdateUI, and the refresh shows assigned workers through UpdateUI.
 */
using Components;
using Data;
using UnityEngine;

namespace UserInterface
{
    public partial class UIDef_InspectorWorkforceBuilding : UIDef_InspectorBuilding
    {

        public UIDef_InspectorWorkforceBuilding(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) : base(container, data)
        {

        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            if (world.HasWorkersComponent(entity, out workersComponent))
            {
                debuffComponent = world.GetDeBuffComponent(entity);
                // The slider runs from 0 to the maximum worker amount and starts at the current
                // target; its float value is truncated to int for SetWorkerTarget, so 3.7 becomes
                // 3.
                workforceSlider = AddWorkforceSlider(workersComponent.allowedProfession, workersComponent.targetAmount, 0, workersComponent.maxWorkerAmount, false, entity, (float newValue) =>
                {
                    workerService.SetWorkerTarget(entity, (int)newValue, world);
                }, assetService.GetSprite(workersComponent.allowedProfession));

                dataService.SubscribeToComponent<DeBuffComponent>(this, entity, Service.Data.OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                (int _entity, DeBuffComponent _debuffComponent) =>
                {
                    debuffComponent = _debuffComponent;
                    StartUpdateUI();
                },
                (int _entity, DeBuffComponent _debuffComponent) =>
                {
                    debuffComponent = _debuffComponent;
                    StartUpdateUI();
                });

                dataService.SubscribeToComponent<WorkersComponent>(this, entity, (int _entity, WorkersComponent _workersComponent) =>
                {
                    this.workersComponent = _workersComponent;
                    // Keeps the slider in line with targets that change elsewhere.
                    workforceSlider.SetInitialValue(workersComponent.targetAmount);
                    StartUpdateUI();
                });

                zoneProfessionService.GetProfessionLimits(world.ZoneID).SubscribeTo(this, (limits) =>
                {
                    StartUpdateUI();
                }, true);

                if (world.HasBuildingProximityComponent(entity, out Components.BuildingProximityComponent buildingProximityComponent))
                {
                    // A housing proximity buff above 0 enables the buff details in the slider's
                    // tooltip; without a proximity component the field is left as it is.
                    hasHousingBuff = buildingProximityComponent.housingProximityBuff > 0;
                }
                workforceSlider.ToggleBuffInfoInTooltip(hasHousingBuff);
            }
        }

        protected override bool ShowWarnings()
        {
            // Warnings are shown only while at least one worker is actually assigned, on top of
            // the base conditions.
            return base.ShowWarnings() && workersComponent.currentWorkerAmount > 0;
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();
            workforceSlider.SetAssignedWorkers(workersComponent.currentWorkerAmount);
            // Workers can be adjusted only while the entity carries the UI tag, the same tag that
            // the activation toggles reflect.
            workforceSlider.Interactable = world.HasTagAll(entity, Tags.UI);
        }

        public override void OnDispose()
        {
            base.OnDispose();
            workforceSlider = null;
            hasHousingBuff = false;
        }
    }
}
