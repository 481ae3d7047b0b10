/*
 * Shows build instructions that match the active mode, together with a ground-type legend and a
 * blueprint-mode toggle. On open, it picks the instruction definition from the data's type, spawns
 * the legend and binds the toggle to the building service. The legend is despawned when closing
 * finishes.
 */
using Framework.Services;
using Service.Asset;
using Service.Building;
using Service.ZoneOccupation;
using Service.Roads;
using UnityEngine;
using UnityEngine.UI;
using GentlyUI.ModularUI;
using Roads = Service.Roads.RoadsServiceImpl;

namespace UserInterface
{
    public class UIView_Instructions : UIView
    {
        [InjectService] private IBuildingService buildingService;
        [InjectService] private IZoneOccupationService zoneOccupationService;

        [SerializeField] private RectTransform legend;
        [SerializeField] private VerticalLayoutGroup layout;
        [SerializeField] private UIToggle blueprintModeToggle;
        
        public override string ViewType => "Instructions";

        public override void Initialize()
        {
            base.Initialize();
            blueprintModeToggle.SetTooltipData(new TooltipData(blueprintModeToggle.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData
            {
                locaHash = LocaHash.GetLocaHash("blueprint_mode"),
            }));
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);

            // The toggle and the wider padding appear only when placing an entity definition
            // outside zone occupation mode.
            var showZoneList = false;
            switch (data)
            {
                case EntityDefinition entityDefinition:
                    UIDefinitionSpawner.SpawnDefinition<UIDef_BuildModeInstructions>(definitionContainer, entityDefinition);
                    showZoneList = !zoneOccupationService.IsZoneOccupationModeActive();
                    break;
                case Roads.BuildMode:
                    UIDefinitionSpawner.SpawnDefinition<UIDef_RoadBuildModeInstructions>(definitionContainer);
                    break;
                case BuildingServiceData.CellProductionMode:
                    // Cell production mode uses the base instructions definition with no data.
                    UIDefinitionSpawner.SpawnDefinition<UIDef_InstructionsBase>(definitionContainer);
                    break;
            }

            UIDefinitionSpawner.SpawnDefinition<UIDef_GroundTypeLegend>(legend);

            // ToggleUI gets the same flag, so for roads, cell production or unknown data it is
            // passed false.
            blueprintModeToggle.ToggleUI(showZoneList);
            // The toggle shows the service's current blueprint state and sends changes straight
            // back through EnableBlueprintMode.
            blueprintModeToggle.SetInitialValue(buildingService.IsBlueprintModeEnabled());
            blueprintModeToggle.SetToggleCallback(buildingService.EnableBlueprintMode);

            // Example: with the zone list shown, both paddings become 125; otherwise they are 25.
            layout.padding.left = layout.padding.right = showZoneList ? 125 : 25;
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            UIDefinitionSpawner.DespawnDefinition(legend);
        }
    }
}
