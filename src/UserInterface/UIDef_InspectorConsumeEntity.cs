/*
 * Shows a consume-entity building's progress and keeps it current. CreateUI reads the zone's
 * vegetation world, inventory, category limits and RPM, then picks one of two progress widgets
 * based on the first output resource. PostCreateUI subscribes to timer, target, consume,
 * field-of-influence and zone-data changes, and most of these route into StartUpdateUI. UpdateUI
 * then re-runs Setup on whichever widget was created. OnQueryChanged adds up the remaining
 * iterations of every entity found in the work-area query into iterationCountInRadius, which
 * UpdateUI passes to that Setup.
 */
using Components;
using GentlyUI.ModularUI;
using Service;
using Service.CoarseGrid;
using Service.Data;
using System.Collections.Generic;
using UnityEngine;
using UserInterface;

namespace UserInterface
{
    public partial class UIDef_InspectorConsumeEntity : UIDef_InspectorWorkforceBuilding
    {
        public UIDef_InspectorConsumeEntity(UIDefinitionContainer container, object data = null)
            : base(container, data)
        {
            // Reused by every OnQueryChanged pass and handed by ref to GetIterationsLeft, so it is
            // allocated once here and only cleared afterwards.
            this.parentEntities = new HashSet<int>();
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            // Every zone and component lookup below, and the progress widget itself, is created
            // only when the entity carries a ConsumeEntityComponent.
            bool hasConsumeEntityComponent = this.world.HasConsumeEntityComponent(this.entity);
            if (hasConsumeEntityComponent)
            {
                this.vegetationWorld = this.entityManager.GetVegetationWorld(this.world.ZoneID);
                this.zoneInventory = this.zoneInventoryService._GetZoneInventory(this.world.ZoneID);
                this.zoneCategoryLimits = this.zoneInventoryService._GetZoneCategoryLimits(this.world.ZoneID);
                this.zoneRPM = this.zoneInventoryService._GetZoneRPM(this.world.ZoneID);
                this.consumeEntityComponent = this.world.GetConsumeEntityComponent(this.entity);
                this.entityRequirementsComponent = this.world.GetEntityRequirementsComponent(this.entity);

                // Only the first output resource decides the widget. An amount of zero or less
                // selects the remove-resource variant, and any positive amount selects the normal
                // output variant, which also receives zone capacities.
                if (this.consumeEntityComponent.outputResources[0].Amount <= 0)
                {
                    this.consumeProgress = this.AddConsumeEntityProgressRemove(this.entity, (int)this.entityRequirementsComponent.entityType, this.debuffComponent, this.consumeEntityComponent);
                }
                else
                {
                    this.consumeProgress = this.AddConsumeEntityProgress(this.entity, (int)this.entityRequirementsComponent.entityType, this.debuffComponent, this.consumeEntityComponent);
                    this.consumeProgress.UpdateCapacities(this.zoneInventory, this.zoneCategoryLimits, this.zoneRPM);
                }
            }
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
            // The same handler is used for creation and change, so the cached timer and the bar
            // stay in step whether the timer already exists or arrives later. UpdateUI reads this
            // cached timer again when it redraws.
            this.dataService.SubscribeToComponent<TimerComponent>(this, this.entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, delegate (int entity, TimerComponent productionTimerComp)
            {
                this.timerComponent = productionTimerComp;
                this.consumeProgress.SetNormalizedProgress(productionTimerComp.Progress);
            }, delegate (int entity, TimerComponent productionTimerComp)
            {
                this.timerComponent = productionTimerComp;
                this.consumeProgress.SetNormalizedProgress(productionTimerComp.Progress);
            }, null);
            // The third argument differs between the category-limit subscription (true) and the
            // RPM subscription (false). Both only trigger a redraw.
            this.zoneCategoryLimits.SubscribeTo(this, delegate (Dictionary<int, int> zoneCategoryLimits)
            {
                this.StartUpdateUI();
            }, true);
            this.zoneRPM.SubscribeTo(this, delegate (Dictionary<int, float> zoneRPM)
            {
                this.StartUpdateUI();
            }, false);
            this.dataService.SubscribeToComponent<TargetComponent>(this, this.entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, delegate (int _entity, TargetComponent _targetComponent)
            {
                this.targetComponent = _targetComponent;
                this.StartUpdateUI();
            }, delegate (int _entity, TargetComponent _targetComponent)
            {
                this.targetComponent = _targetComponent;
                this.StartUpdateUI();
            }, null);
            // Only creation is handled here, with no change callback, so later edits to these two
            // components do not update the cached copies through this subscription.
            this.dataService.SubscribeToComponent<ConsumeEntityComponent>(this, this.entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, delegate (int _entity, ConsumeEntityComponent _consumeEntityComponent)
            {
                this.consumeEntityComponent = _consumeEntityComponent;
                this.StartUpdateUI();
            }, null, null);
            this.dataService.SubscribeToComponent<FieldOfInfluenceComponent>(this, this.entity, OptionsComponentSubscription.fireCreationIfAlreadyPresent, delegate (int _entity, FieldOfInfluenceComponent _fieldOfInfluenceComponent)
            {
                this.fieldOfInfluenceComponent = _fieldOfInfluenceComponent;
                this.StartUpdateUI();
            }, null, null);
        }

        protected override void OnQueryChanged()
        {
            // The count is reset and the parent set cleared before summing, so each query change
            // starts from zero rather than adding to the previous radius total. Example: two
            // results whose GetIterationsLeft returns 3 and 5 give iterationCountInRadius = 8.
            this.iterationCountInRadius = 0;
            List<CoarseQueryResult> queryResults = this.workAreaQuery.QueryResults;
            this.parentEntities.Clear();
            bool flag = queryResults.Count > 0;
            if (flag)
            {
                for (int i = 0, imax = queryResults.Count; i < imax; i++)
                {
                    CoarseQueryResult coarseQueryResult = queryResults[i];
                    this.iterationCountInRadius += UIDef_PointerContext_QueryCount.GetIterationsLeft(coarseQueryResult.entity, this.vegetationWorld, ref this.parentEntities);
                }
            }
            // Runs even when the query is empty, so the widget shows a count of zero.
            this.StartUpdateUI();
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();
            // The remove variant is tested first. When it matches, the widget gets Setup with the
            // radius count but no UpdateCapacities call. Only the normal output widget is also
            // refreshed with zone inventory, limits and RPM.
            UIProductionProgressOutput_RemoveResource UIProductionProgressOutput_RemoveResource = this.consumeProgress as UIProductionProgressOutput_RemoveResource;
            if (UIProductionProgressOutput_RemoveResource != null)
            {
                UIProductionProgressOutput_RemoveResource.Setup(this.entity, (int)this.entityRequirementsComponent.entityType, this.iterationCountInRadius, this.debuffComponent, this.consumeEntityComponent);
            }
            else
            {
                UIProductionProgressOutput UIProductionProgressOutput = this.consumeProgress as UIProductionProgressOutput;
                if (UIProductionProgressOutput != null)
                {
                    UIProductionProgressOutput.Setup(this.entity, (int)this.entityRequirementsComponent.entityType, this.iterationCountInRadius, this.debuffComponent, this.consumeEntityComponent);
                    UIProductionProgressOutput.UpdateCapacities(this.zoneInventory, this.zoneCategoryLimits, this.zoneRPM);
                }
            }
            // Progress is reapplied from the timer cached by the PostCreateUI subscription after
            // Setup has run, so a redraw does not leave the bar at whatever Setup set.
            this.consumeProgress.SetNormalizedProgress(this.timerComponent.Progress);
        }
        protected override void OnBuildingActivateStateChanged()
        {
            // ACTIVE is the same tag the destruction inspector reads for its active toggle.
            this.consumeProgress.SetActivateProductionToggleValue(this.world.HasTagAll(this.entity, EntityTagBits.ACTIVE));
        }
        public override void OnDispose()
        {
            base.OnDispose();
            // Dropping the reference after base disposal means later callbacks find no widget on
            // this definition.
            this.consumeProgress = null;
        }
    }
}
