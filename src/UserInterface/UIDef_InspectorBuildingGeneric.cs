/*
 * Adds a boosted-building count to the building inspector for entities with a buff trigger
 * component. A three-column grid holds one value output labelled with the first trigger's icon and
 * name. Its number is the result count of the current work area query, refreshed by
 * OnBuffTriggerQueryChanged whenever the query notifies its listener.
 */
namespace UserInterface
{
    using GentlyUI.ModularUI;
    using GentlyUI.UIElements;
    using Service.UIData;
    using UnityEngine;
    using UnityEngine.UI;

    public partial class UIDef_InspectorBuildingGeneric : UIDef_InspectorBuilding
    {
        public UIDef_InspectorBuildingGeneric(UIDefinitionContainer container, object data = null) : base(container,
            data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            if (world.HasBuffTriggerComponent(entity, out Components.BuffTriggerComponent buffTriggerComponent))
            {
                // Only the first entry of buffTriggers supplies the icon and tooltip title.
                int firstBuffTrigger = buffTriggerComponent.buffTriggers[0];
                Data.BuffTriggerData buffTriggerData = assetService.GetBuffTriggerData(firstBuffTrigger);
                Sprite buffIcon = assetService.GetSprite(buffTriggerData.buffTriggerID);
                FlexibleGridLayout grid = this.AddContent_GridFixedColumns(3, 50);
                this.boostedBuildingsOutput = AddValueOutput("0", buffIcon, typeof(UIDef_SimpleTooltip),
                    new UIDef_SimpleTooltipData()
                    {
                        icon = buffIcon,
                        title = buffTriggerData.uiData.nameLocaHash,
                        description = 2032595994,
                    }, 0, TextAnchor.MiddleCenter);
                (grid as LayoutGroup).childAlignment = TextAnchor.MiddleCenter;

                this.query = this.buildingAreaQueryService.GetCurrentQueryData().workAreaQuery;
                // From here on every query change rewrites the label from QueryResults.Count.
                this.query.AddListener(this.OnBuffTriggerQueryChanged, true);
            }
        }

        private void OnBuffTriggerQueryChanged()
        {
            this.boostedBuildingsOutput.SetLabel(this.query.QueryResults.Count.ToString());
        }
    }
}
