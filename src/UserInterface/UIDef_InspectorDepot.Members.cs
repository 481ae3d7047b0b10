/*
 * Adds the zone consumption service and a value output field to the depot inspector.
 */
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_InspectorDepot
    {
        [InjectService] private Service.ZoneConsumption.IZoneConsumptionService zoneConsumptionService;

        private UserInterface.UIValueOutput boostedBuildingsOutput;
    }
}
