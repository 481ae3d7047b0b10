/*
 * Holds the building-mode context inspector's state: injected zone, roads and building area query
 * services, an observable current zone ID and a ZoneBuffComponent value.
 */
using Components;
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_ContextInspector_BuildingMode
    {
        [InjectService] private Service.Zone.IZoneService zoneService;
        [InjectService] private Service.Roads.IRoadsService roadsService;

        private Service.Data.ObservableData<int> currentZoneID;
        [InjectService] private Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService buildingAreaQuery;
        /// <summary>
        /// Has no initializer, so it holds ZoneBuffComponent's default until assigned.
        /// </summary>
        private ZoneBuffComponent zoneBuffComponent;
    }
}
