/*
 * Inspects a building that spawns entities. It is built on the workforce inspector, whose CreateUI
 * sets the debuff data passed along here. When the building has a SpawnEntityComponent, it adds a
 * spawn progress widget for the currently selected spawn definition, drives its bar from the
 * TimerComponent and redoes its setup whenever the spawn component changes, while UpdateUI adds a
 * rate readout.
 */
using Components;
using Data;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public partial class UIDef_InspectorSpawnEntity : UIDef_InspectorWorkforceBuilding
    {
        public UIDef_InspectorSpawnEntity(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (world.HasSpawnEntityComponent(entity))
            {
                spawnEntityComponent = world.GetSpawnEntityComponent(entity);

                // currentDefintionID indexes possibleEntitySpawns, so it must lie within that
                // array; the same lookup is repeated on every spawn component update.
                spawnProgress = AddSpawnEntityProgress(entity, spawnEntityComponent.possibleEntitySpawns[spawnEntityComponent.currentDefintionID].entityDefinitionID, debuffComponent, spawnEntityComponent);

                dataService.SubscribeToComponent<TimerComponent>(this, entity, Service.Data.OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                (entity, productionTimerComp) => { spawnProgress.SetNormalizedProgress(productionTimerComp.Progress); },
                (entity, productionTimerComp) => { spawnProgress.SetNormalizedProgress(productionTimerComp.Progress); });

                dataService.SubscribeToComponent<SpawnEntityComponent>(this, entity, Service.Data.OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                (int _entity, SpawnEntityComponent _spawnEntityComponent) =>
                {
                    spawnEntityComponent = _spawnEntityComponent;
                    spawnProgress.Setup(entity, spawnEntityComponent.possibleEntitySpawns[spawnEntityComponent.currentDefintionID].entityDefinitionID, debuffComponent, spawnEntityComponent);
                });
            }
        }

        protected override void OnBuildingActivateStateChanged()
        {
            spawnProgress.SetActivateProductionToggleValue(world.HasTagAll(entity, Tags.UI));
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();
            // The rate is computed from the default work time, with an output of one entity per
            // cycle.
            spawnProgress.OutputRPM(debuffComponent, spawnEntityComponent.defaultWorkTime, 1f, warningComponent);
        }

        public override void OnDispose()
        {
            base.OnDispose();
            spawnProgress = null;
        }
    }

}
