using System.Collections.Generic;
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_InspectorBuilding
    {
        [InjectService] private Service.Zone.IZoneService zoneService;
        [InjectService] protected Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.Technology.ITechnologyService technologyService;
        [InjectService] protected Service.UIData.IUIDataService uiDataService;
        [InjectService] private Service.FieldOfInfluence.IFieldOfInfluenceService fieldOfInfluenceService;

        private string warningPath;
        private Dictionary<uint, UserInterface.UIValueOutput> warningOutputs;
        private string inspectorTabbarPath;
        private UserInterface.UIInspectorTabbar inspectorTabbar;
        private Components.BuildingUpgradeComponent? upgradeComponent;
        protected Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData workAreaQuery;
        protected Components.BuildingWarningComponent? warningComponent;
    }
}
