
/*
 * Adds a value output and a building-area query's data to the generic building inspector.
 */
namespace UserInterface
{
    public partial class UIDef_InspectorBuildingGeneric
    {
        private UserInterface.UIValueOutput boostedBuildingsOutput;
        private Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService.BuildingAreaQueryServiceData.BuildingAreaQueryData query;
    }
}
