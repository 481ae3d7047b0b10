/*
 * Shows a production building's recipe progress in the inspector, layered on the workforce
 * inspector, whose CreateUI must run first so the worker and debuff data used here are already
 * cached. CreateUI caches the convert-resources component, whether the building produces per cell,
 * and the zone's inventory, category limits and RPM, then builds the progress widget through
 * SetupProductionProgress. PostCreateUI subscribes to the timer, recipe, cell, zone-limit, RPM and
 * proximity data, and each update either redoes the widget's setup or just calls StartUpdateUI.
 * UpdateUI then pushes capacities, cell counts and either a rate readout or a removal label into
 * the widget, and OnDispose drops the cached references.
 */
using System.Collections.Generic;
using Components;
using Data;

namespace UserInterface
{
    public partial class UIDef_InspectorProduction : UIDef_InspectorWorkforceBuilding
    {
        public UIDef_InspectorProduction(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) : base(container, data)
        {
            // Created once per inspector so the list is never null; nothing in this file adds to
            // it.
            buffedResources = new List<int>();
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            convertResourcesComponent = world.GetConvertResourcesComponent(entity);

            // The out parameter fills cellProductionComponent only when the component is present;
            // isCellProduction then decides which widget overloads receive that component, here
            // and in every later update.
            if (world.HasCellProductionComponent(entity, out cellProductionComponent))
            {
                isCellProduction = true;
            }
            else
            {
                isCellProduction = false;
            }

            // These zone-level objects are kept so UpdateUI can pass them to UpdateCapacities, and
            // the limits and RPM objects are also subscribed to in PostCreateUI.
            zoneInventory = zoneInventoryService._GetZoneInventory(world.ZoneID);
            zoneCategoryLimits = zoneInventoryService._GetZoneCategoryLimits(world.ZoneID);
            zoneRPM = zoneInventoryService._GetZoneRPM(world.ZoneID);

            SetupProductionProgress();
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
            // With fireCreationIfAlreadyPresent an existing timer sets the bar immediately; the
            // creation and change handlers both write the same normalized progress.
            dataService.SubscribeToComponent<TimerComponent>(this, entity, Service.Data.OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                (entity, productionTimerComp) => { productionProgress.SetNormalizedProgress(productionTimerComp.Progress); },
                (entity, productionTimerComp) => { productionProgress.SetNormalizedProgress(productionTimerComp.Progress); });

            dataService.SubscribeToComponent<ConvertResourcesComponent>(this, entity,
                (int entity, ConvertResourcesComponent _convertResourceComponent) =>
                {
                    // The comparison must run before the cached component is overwritten, because
                    // afterwards both sides would hold the new recipe and a change would never be
                    // detected.
                    var recipeChanged = !convertResourcesComponent.currentRecipe.Equals(_convertResourceComponent.currentRecipe);
                    convertResourcesComponent = _convertResourceComponent;

                    if (recipeChanged)
                    {
                        // A new recipe can switch between producing and removing or change the
                        // output, so the widget is set up again and proximity buffs are re-queried
                        // for this building.
                        SetupProductionProgress();

                        buildingAreaQueryService.TryQueryForAllProximityBuffs(entity, entityDefinition, true);
                    }
                    else
                    {
                        StartUpdateUI();
                    }
                });

            // Cell data is tracked only for buildings that had a CellProductionComponent when the
            // UI was created.
            if (isCellProduction)
            {
                dataService.SubscribeToComponent<CellProductionComponent>(this, entity,
                                    (int entity, CellProductionComponent _cellProductionComponent) =>
                                    {
                                        cellProductionComponent = _cellProductionComponent;
                                        StartUpdateUI();
                                    });
            }

            zoneCategoryLimits.SubscribeTo(this, (zoneCategoryLimits) =>
            {
                StartUpdateUI();
            });

            zoneRPM.SubscribeTo(this, (zoneRPM) =>
            {
                StartUpdateUI();
            });


            // Proximity tracking is wired only if the building has a proximity component at this
            // point; the query listener goes on the shared area query data, whose work-area query
            // may be null, hence the null-conditional call.
            if (world.HasBuildingProximityComponent(entity, out buildingProximityComponent))
            {
                currentQueries = buildingAreaQueryService.GetCurrentQueryData();
                currentQueries.proximityBuffWorkAreaQuery?.AddListener(OnProximityBuffQueryChanged, true);
                dataService.SubscribeToComponent<BuildingProximityComponent>(this, entity, OnProximityComponentChanged);
            }
        }

        private void OnProximityComponentChanged(int entity, BuildingProximityComponent buildingProximityComponent)
        {
            this.buildingProximityComponent = buildingProximityComponent;
        }

        private void SetupProductionProgress()
        {
            // Picks the widget kind from the sign of the recipe's UI output amount: a negative
            // amount such as -2 means the recipe removes a resource and gets the remove variant,
            // while 0 or more gets the output variant.
            bool removeForProduction = convertResourcesComponent.currentRecipe.GetOutputAmountForUI().Amount < 0;

            // The first call creates the widget; later calls reuse it and rerun Setup on whichever
            // of the two types it already is, passing the cell component only for cell production.
            if (productionProgress == null)
            {
                if (removeForProduction)
                {
                    if (isCellProduction)
                    {
                        productionProgress = AddProductionProgressRemove(entity, convertResourcesComponent.currentRecipe, cellProductionComponent);
                    }
                    else
                    {
                        productionProgress = AddProductionProgressRemove(entity, convertResourcesComponent.currentRecipe);
                    }
                }
                else
                {
                    if (isCellProduction)
                    {
                        productionProgress = AddProductionProgress(entity, convertResourcesComponent.currentRecipe, debuffComponent, cellProductionComponent);
                    }
                    else
                    {
                        productionProgress = AddProductionProgress(entity, convertResourcesComponent.currentRecipe, debuffComponent);
                    }
                }
            }
            else
            {
                if (productionProgress is UIProductionProgressOutput_RemoveResource productionProgress_RemoveResource)
                {
                    if (isCellProduction)
                    {
                        productionProgress_RemoveResource.Setup(entity, convertResourcesComponent.currentRecipe, cellProductionComponent);
                    }
                    else
                    {
                        productionProgress_RemoveResource.Setup(entity, convertResourcesComponent.currentRecipe);
                    }
                }
                else
                {
                    if (productionProgress is UIProductionProgressOutput productionProgressOutput)
                    {
                        if (isCellProduction)
                        {
                            productionProgressOutput.Setup(entity, convertResourcesComponent.currentRecipe, debuffComponent, cellProductionComponent);
                        }
                        else
                        {
                            productionProgressOutput.Setup(entity, convertResourcesComponent.currentRecipe, debuffComponent);
                        }
                    }
                }
            }

            // Recipe switching is offered only when there are at least two recipes to choose from.
            if (convertResourcesComponent.recipes.Length > 1)
            {
                productionProgress.AllowChangeRecipe(entity);
            }

            StartUpdateUI();
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();

            // The recipe is read from the cached component, so it reflects the most recent
            // ConvertResourcesComponent update.
            ConvertResourceRecipe currentRecipe = convertResourcesComponent.currentRecipe;
            ResourceAmount outputData = currentRecipe.GetOutputAmountForUI();

            productionProgress.UpdateCapacities(zoneInventory, zoneCategoryLimits, zoneRPM);

            if (isCellProduction)
            {
                productionProgress.UpdateNumberOfCells(cellProductionComponent.cellCount, cellProductionComponent.maxCells);
            }

            // The output widget shows a rate built from debuffs, the recipe's work time and its
            // output amount; the remove widget only refreshes its label.
            if (productionProgress is UIProductionProgressOutput productionProgressOutput)
            {
                productionProgressOutput.OutputRPM(debuffComponent, currentRecipe.workTime, outputData.Amount, warningComponent);
            }
            else if (productionProgress is UIProductionProgressOutput_RemoveResource productionProgressOutput_RemoveResource)
            {
                productionProgressOutput_RemoveResource.UpdateLabel();
            }
        }

        protected override void OnBuildingActivateStateChanged()
        {
            // The toggle is on exactly when the entity carries the UI tag.
            productionProgress.SetActivateProductionToggleValue(world.HasTagAll(entity, Tags.UI));
        }

        public override void OnDispose()
        {
            // References are cleared after the base disposal so the inspector keeps no hold on the
            // widget or the zone data.
            base.OnDispose();
            productionProgress = null;
            zoneInventory = null;
            zoneCategoryLimits = null;
            currentQueries = null;
        }
    }
}
