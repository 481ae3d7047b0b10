/*
 * Shows one number for the work area of the building being placed, chosen by the type of component
 * passed in. A ConsumeEntityComponent gives the total output still available: remaining iterations
 * of the resources in the area times the output amount per iteration. A BuffTriggerComponent or a
 * StorageComponent gives the number of query results. Each of these three cases adds an output and
 * subscribes a handler to the work-area query. Any other component type gets neither an output nor
 * a listener. The handlers check IsDisposed before touching the released output.
 */
using Components;
using Data;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Leopotam.EcsLite;
using Service.Asset;
using Service.Data;
using Service.IngameUI;
using Service.UIBuildingAreaQuery;
using Service.UIData;
using System.Collections.Generic;
using static UserInterface.UIData;
using UnityEngine;
using UnityEngine.UI;
using static Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService.BuildingAreaQueryServiceData;
using static Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData;

namespace UserInterface
{
    public class UIDef_PointerContextData_QueryCount : UIDef_PointerContextData_Base
    {
        /// <summary>
        /// Tested by runtime type in CreateUI to choose the display mode.
        /// </summary>
        public object component;
    }

    public class UIDef_PointerContext_QueryCount : UIDef_PointerContext_Base
    {
        [InjectService] private IUIDataService uiDataService;
        [InjectService] private IUIBuildingAreaQueryService buildingAreaQueryService;

        private bool isConsumeEntityBuilding;

        private UIValueOutput valueOutput;

        /// <summary>
        /// Amount produced per remaining iteration. It is 1 for the count-based modes.
        /// </summary>
        private int baseProductionValue = 1;

        /// <summary>
        /// Reused across refreshes and cleared at the start of each one. Several results sharing
        /// one parent then contribute that parent's iterations only once.
        /// </summary>
        private HashSet<int> parentEntities = new HashSet<int>();

        public UIDef_PointerContext_QueryCount(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (data is UIDef_PointerContextData_QueryCount pointerContextData)
            {
                if (pointerContextData.component is ConsumeEntityComponent)
                {
                    ConsumeEntityComponent consumeEntityComponent = (ConsumeEntityComponent)pointerContextData.component;

                    // Only the first output resource sets the icon and the per-iteration amount.
                    ResourceAmount output = consumeEntityComponent.outputResources[0];

                    Sprite icon = assetService.GetSprite(output.ResourceID);

                    valueOutput = AddValueOutput("0", icon);

                    baseProductionValue = output.Amount;

                    isConsumeEntityBuilding = true;

                    buildingAreaQueryService.GetCurrentQueryData().workAreaQuery.AddListener(OnWorkAreaQueryChanged);
                }
                else if (pointerContextData.component is BuffTriggerComponent)
                {
                    BuffTriggerComponent buffTriggerComponent = (BuffTriggerComponent)pointerContextData.component;

                    // Only the first buff trigger sets the icon.
                    int buffTriggerID = buffTriggerComponent.buffTriggers[0];

                    BuffTriggerData buffTrigger = assetService.GetBuffTriggerData(buffTriggerID);

                    Sprite icon = assetService.GetSprite(buffTrigger.buffTriggerID);

                    valueOutput = AddValueOutput("0", icon);

                    baseProductionValue = 1;

                    isConsumeEntityBuilding = false;

                    buildingAreaQueryService.GetCurrentQueryData().workAreaQuery.AddListener(OnBuffOthersQueryChanged);
                }
                else
                {
                    EnumUIData enumUIData = null;

                    if (pointerContextData.component is StorageComponent)
                    {
                        StorageComponent storageComponent = (StorageComponent)pointerContextData.component;

                        enumUIData = uiDataService.GetUIDataForEnum<QueryType>(QueryType.Storage);
                    }

                    if (enumUIData != null)
                    {
                        valueOutput = AddValueOutput("0", assetService.GetSprite(enumUIData.iconHash));

                        baseProductionValue = 1;

                        isConsumeEntityBuilding = false;

                        buildingAreaQueryService.GetCurrentQueryData().workAreaQuery.AddListener(OnWorkAreaQueryChanged);
                    }
                }
            }
        }

        private void OnBuffOthersQueryChanged()
        {
            // Query listeners can still fire after disposal. The guard keeps them from using
            // valueOutput, which OnDispose sets to null.
            if (IsDisposed)
                return;

            valueOutput.SetLabel(buildingAreaQueryService.GetCurrentQueryData().workAreaQuery.QueryResults.Count.ToString());
        }

        private void OnWorkAreaQueryChanged()
        {
            if (IsDisposed)
                return;

            int productionForWorkArea = 0;

            BuildingAreaQueryData workAreaQuery = buildingAreaQueryService.GetCurrentQueryData().workAreaQuery;

            if (workAreaQuery == null) return;

            parentEntities.Clear();

            List<Service.CoarseGrid.CoarseQueryResult> workAreaResult = workAreaQuery.QueryResults;

            EZVegetationWorld vegetationWorld;

            // Uses the vegetation world of the zone the query's entity belongs to. When that
            // entity does not resolve to a world, it falls back to the HUD's current zone.
            if (EcsWorld.GetPackedWorld(workAreaQuery.Entity, true) is EZEcsWorld world)
            {
                vegetationWorld = entityManagerService.GetVegetationWorld(world.ZoneID);
            }
            else
            {
                vegetationWorld = entityManagerService.GetVegetationWorld(ingameUIService.GetCurrentZoneForHUD().Value);
            }

            if (workAreaResult.Count > 0)
            {
                if (isConsumeEntityBuilding)
                {
                    // Example: two results share a parent with 4 iterations left and one
                    // standalone result has 2. With baseProductionValue 3, the total is (4 + 0 +
                    // 2) × 3 = 18.
                    for (int i = 0, n = workAreaResult.Count; i < n; i++)
                    {
                        int iterationsLeft = GetIterationsLeft(workAreaResult[i].entity, vegetationWorld, ref parentEntities);

                        productionForWorkArea += iterationsLeft * baseProductionValue;
                    }

                    valueOutput.SetLabel(ingameUIService.FormatNumberToString(Mathf.Abs(productionForWorkArea)));
                }
                else
                {
                    // Storage and other non-consume modes simply count the entities found.
                    valueOutput.SetLabel(ingameUIService.FormatNumberToString(workAreaResult.Count));
                }
            }
            else
            {
                // An empty result still sets the label, so a stale count from an earlier position
                // is overwritten with 0.
                valueOutput.SetLabel(ingameUIService.FormatNumberToString(0));
            }
        }

        /// <summary>
        /// Returns 0 for an entity that is invalid or lacks the ACTIVE tag. An entity that has
        /// every bit of the mask tag and a parent with an IterationsComponent reports the parent's
        /// remaining iterations, but only the first time that parent is met. Later children of the
        /// same parent return 0. When the tag, parent or parent-iterations check fails, the
        /// entity's own IterationsComponent is used instead, if it has one.
        /// </summary>
        public static int GetIterationsLeft(int entity, EZVegetationWorld world, ref HashSet<int> parentEntitiesCache)
        {
            if (!world.IsEntityValid(entity) || !world.HasTagAll(entity, EntityTagBits.ACTIVE))
                return 0;

            if (world.HasTagAll(entity, 1073741827ul) && world.HasParentComponent(entity, out ParentComponent parent) && world.HasIterationsComponent(parent.parentEntity, out IterationsComponent iteration))
            {
                if (!parentEntitiesCache.Contains(parent.parentEntity))
                {
                    parentEntitiesCache.Add(parent.parentEntity);
                    return iteration.iterationsLeft;
                }
            }
            else if (world.HasIterationsComponent(entity, out iteration))
                return iteration.iterationsLeft;

            return 0;
        }

        public override void OnDispose()
        {
            base.OnDispose();

            valueOutput = null;
        }
    }
}
