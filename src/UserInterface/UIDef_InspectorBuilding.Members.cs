/*
 * Declares the building inspector's injected services and its state. That state covers the warning
 * outputs and the tab bar with their asset paths, plus the upgrade, warning and work-area query
 * data.
 */
using System.Collections.Generic;
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_InspectorBuilding
    {
        [InjectService] private Service.Zone.IZoneService zoneService;
        /// <summary>
        /// This field is protected, like uiDataService, so classes derived from this inspector can
        /// use it.
        /// </summary>
        [InjectService] protected Service.ZoneInventory.IZoneInventoryService zoneInventoryService;
        [InjectService] private Service.Technology.ITechnologyService technologyService;
        [InjectService] protected Service.UIData.IUIDataService uiDataService;
        [InjectService] private Service.FieldOfInfluence.IFieldOfInfluenceService fieldOfInfluenceService;

        // CreateUI and PostCreateUI run in the base constructor, before the constructor sets these
        private string warningPath = System.IO.Path.Join("UI", "Elements", "valueOutput");
        /// <summary>
        /// C# runs field initializers before any base constructor, so both paths and this
        /// dictionary already hold their values if CreateUI is called from the base constructor.
        /// The dictionary keeps one value output per uint key.
        /// </summary>
        private Dictionary<uint, UserInterface.UIValueOutput> warningOutputs = new Dictionary<uint, UserInterface.UIValueOutput>();
        private string inspectorTabbarPath = System.IO.Path.Join("UI", "Elements", "inspectorTabbar");
        private UserInterface.UIInspectorTabbar inspectorTabbar;
        private Components.BuildingUpgradeComponent? upgradeComponent;
        protected Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData workAreaQuery;
        protected Components.BuildingWarningComponent? warningComponent;
    }
}
