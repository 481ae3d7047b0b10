/*
 * Shows the inspector for one building's cell production mode. It has a header with the building
 * name and zone, and closing the header stops the mode. Below that are a "current/max" cell
 * counter and one row for each ground type the building accepts. A component subscription keeps
 * currentCellCount and maxCells up to date. Tick rebuilds the counter text from those fields and
 * the building service's mode data. While the place input is held, it previews the change by
 * adding or removing the number of valid cells. CreateUI must run before Tick, because cellOutput
 * is created there.
 */
using Components;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Leopotam.EcsLite;
using static Modsettings.UISettings;
using Service.Asset;
using Service.Building;
using Service.Data;
using Service.IngameUI;
using Service.Input;
using Service.UIData;
using static UserInterface.UIData;
using UnityEngine;
using static Service.Building.BuildingServiceData;
using Service.Zone;
using TMPro;

namespace UserInterface
{
    public class UIDef_ContextInspector_CellProductionMode : UIDefinitionEZ2, IUITickable
    {
        [InjectService] IZoneService zoneService;
        [InjectService] IAssetService assetService;
        [InjectService] IngameUIServiceImpl ingameUIService;
        [InjectService] IBuildingService buildingService;
        [InjectService] IUIDataService uiDataService;
        [InjectService] IInputService inputService;

        /// <summary>
        /// Counter text built in CreateUI and rewritten on every Tick.
        /// </summary>
        GMTextComponent cellOutput;
        int currentCellCount;
        int maxCells;

        /// <summary>
        /// Filled by reference from the building service on each Tick. It holds the cells under the
        /// pointer and whether they are being removed.
        /// </summary>
        CellProductionModeData cellProductionModeData;

        public UIDef_ContextInspector_CellProductionMode(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            CellProductionMode buildModeData = data as CellProductionMode;
            // With any other data, nothing is built and cellOutput stays unset.
            if (buildModeData == null) return;

            int buildingEntity = buildModeData.buildingEntity;

            EZEcsWorld ecsWorld = EcsWorld.GetPackedWorld<EZEcsWorld>(buildingEntity);
            EntityDefinitionComponent entityDefinition = ecsWorld.GetEntityDefinitionComponent(buildingEntity);
            EntityInfoComponent entityInfo = ecsWorld.GetEntityInfoComponent(buildingEntity);

            Sprite entitySprite = uiDataService.GetIconByEntityInfoComponent(entityDefinition.entityDefinitionID, entityInfo);
            UIHeaderInspectorZone header = AddLocalizedHeader("header_inspector_base", entityInfo.nameLocaHash) as UIHeaderInspectorZone;

            // The zone shown in the header is the HUD's current zone, not one read from the
            // building.
            int zoneId = ingameUIService.GetCurrentZoneForHUD().Value;
            header.SetupUI(zoneId, 0, localizationService.GetLocalization(entityInfo.nameLocaHash), zoneService.GetZoneMetaData(zoneId).ZoneName, () => buildingService.StopCellProductionMode());

            AddContent();

            // fireCreationIfAlreadyPresent runs the creation callback immediately when the
            // component already exists. That fills currentCellCount and maxCells before the
            // counter text is built below. Creation and change both copy the same two fields, and
            // removal leaves the last values in place.
            dataService.SubscribeToComponent<CellProductionComponent>(
                this,
                buildingEntity,
                OptionsComponentSubscription.fireCreationIfAlreadyPresent,
                (int ent, CellProductionComponent comp) =>
                {
                    currentCellCount = comp.cellCount;
                    maxCells = comp.maxCells;
                },
                (int ent, CellProductionComponent comp) =>
                {
                    currentCellCount = comp.cellCount;
                    maxCells = comp.maxCells;
                },
                (int entity) => { }
            );
            cellOutput = AddText($"{currentCellCount}/{maxCells}", TextAlignmentOptions.Center);
            // Allowed ground types are read once here, so the rows below do not follow later
            // changes to the component.
            CellProductionComponent cellProductionComponent = ecsWorld.GetCellProductionComponent(buildingEntity);
            AddContent("verticalLayout");
            AddHeadline("tooltipHeadline", -881057328, null, false);

            // One instruction row per allowed ground type, using that ground type's localized name
            // and colour.
            for (int i = 0, n = cellProductionComponent.allowedGroundTypes.Length; i < n; i++)
            {
                GroundTypeUIDataPack groundType = uiDataService.GetGroundTypeUIDataPack(cellProductionComponent.allowedGroundTypes[i]);
                AddInstructions(UIIcons.GetIconSprite("groundType"), localizationService.GetLocalization(groundType.nameLocaHash), groundType.color);
            }

            // Closes the vertical layout, and the next EndContent closes the content opened after
            // the header.
            EndContent();

            EndContent();

            AddContent("footer_attached");
            EndContent();
        }

        public void Tick(float unscaledDeltaTime)
        {
            // With no mode data, the counter keeps whatever it last showed.
            if (!buildingService.GetCellProductionModeData(ref cellProductionModeData)) return;

            // The preview works on a local copy, so the stored count changes only through the
            // component subscription.
            int currentCellCountLocal = currentCellCount;

            // Example: at 5/8 with 4 valid cells, adding shows Min(8, 9) = 8, giving "8/8", and
            // removing shows Max(0, 1) = 1, giving "1/8".
            if (inputService.GetCurrentInputState().place.held)
            {
                if (cellProductionModeData.removeCells)
                    currentCellCountLocal = Mathf.Max(0, currentCellCountLocal - cellProductionModeData.validCells.Count);
                else
                    currentCellCountLocal = Mathf.Min(maxCells, currentCellCountLocal + cellProductionModeData.validCells.Count);
            }

            cellOutput.SetText($"{currentCellCountLocal}/{maxCells}");
        }
    }
}
