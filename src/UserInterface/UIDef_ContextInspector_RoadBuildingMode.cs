/*
 * Shows the inspector for road build mode. The header is named after the road type and shows the
 * zone, and closing it stops build mode. Below it, a construction-costs sub-definition lists the
 * mode's current costs in four columns. After creation, a subscription to the road service's
 * build-mode-changed observable pushes each new cost set into that sub-definition. The road type
 * is looked up by id in the mod settings.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using Modsettings.Roads;
using Service.Asset;
using Service.Roads;
using Service.Zone;
using static UserInterface.UIData;
using UnityEngine;
using static Service.Roads.RoadsServiceImpl;
using RT = Modsettings.Roads.RoadType;

namespace UserInterface
{
    public class UIDef_ContextInspector_RoadBuildingMode : UIDefinitionEZ2
    {
        [InjectService] IAssetService assetService;
        [InjectService] IRoadsService roadService;
        [InjectService] IZoneService zoneService;

        /// <summary>
        /// Created in CreateUI and updated by BuildingModeChanged. It stays null if CreateUI got no
        /// BuildMode.
        /// </summary>
        UIDef_ConstructionCosts costsDefinition;

        public UIDef_ContextInspector_RoadBuildingMode(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);
            // Anything other than a BuildMode builds no UI.
            if (!(data is BuildMode)) return;
            BuildMode buildMode = (BuildMode)data;
            RT roadType = GetRoadType(buildMode.roadType);

            (AddLocalizedHeader("header_inspector_base", roadType.name) as UIHeaderInspectorZone).SetupUI(buildMode.zone.zoneId, 0, localizationService.GetLocalization(roadType.name), zoneService.GetZoneMetaData(buildMode.zone.zoneId).ZoneName, () => roadService.StopBuildMode(true, true));

            AddContent("content_footer");

            AddContent("verticalLayout");
            // Construction time is fixed at 0, and the missing-resources warning is shown.
            costsDefinition = SpawnSubDefinition<UIDef_ConstructionCosts>(currentContainer, new UIDef_ConstructionCostsData() { constructionCosts = buildMode.currentCosts, constructionTime = 0, columnCount = 4, showMissingResourcesWarning = true });
            EndContent();

            EndContent();
        }

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);

            // Subscribed in PostCreateUI so that costsDefinition already exists when the first
            // change arrives.
            roadService.GetBuildModeChangedObservable().SubscribeTo(this, BuildingModeChanged, false);
        }

        private void BuildingModeChanged(BuildMode buildMode)
        {
            // Keeps construction time at 0, as it was at creation.
            costsDefinition.Update(buildMode.currentCosts, 0);
        }

        /// <summary>
        /// Linear search that returns the first entry whose roadType matches. If none matches, it
        /// logs an error and falls back to the first entry, so the array must hold at least one
        /// road type.
        /// </summary>
        private RT GetRoadType(int roadType)
        {
            Data.ModSettings settings = assetService.GetSettings();
            for (int i = 0, n = settings.roads.roadTypes.Length; i < n; i++)
            {
                if (settings.roads.roadTypes[i].roadType == roadType) return settings.roads.roadTypes[i];
            }

            Debug.LogError("A road type was not found!");
            return settings.roads.roadTypes[0];
        }
    }
}
