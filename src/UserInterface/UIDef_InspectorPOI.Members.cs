/*
 * Holds the POI inspector's services and state. It keeps a resource output path with its list of
 * inventory outputs, GMContent blocks for requirements and inventory, the inventory's
 * RectTransform container, the POI production and inventory components with a progress output, and
 * expedition metadata.
 */
using System.Collections.Generic;
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_InspectorPOI
    {
        [InjectService] private Service.Technology.ITechnologyService technologyService;
        [InjectService] private Service.POI.IPOIService poiService;

        private string resourceOutputPath;
        private List<UserInterface.UIResourceOutput> inventoryOutputs;
        private GentlyUI.UIElements.GMContent requirementsContent;
        private Components.POIResourceProductionComponent poiResourceProductionComponent;
        private UserInterface.UIProductionProgressOutput productionProgress;
        private Components.POIInventoryComponent poiInventory;
        private GentlyUI.UIElements.GMContent inventoryContent;
        private UnityEngine.RectTransform inventoryContainer;
        private Service.POI.ExpeditionMetaData expeditionMetaData;
    }
}
