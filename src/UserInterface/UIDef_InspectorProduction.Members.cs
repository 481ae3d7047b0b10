/*
 * Holds the production inspector's state: observable zone dictionaries, the production progress
 * output, a convert or cell production component with the isCellProduction flag, proximity data
 * and the current area queries. It also has the handler that restarts the UI update when proximity
 * buffs change.
 */
using System.Collections.Generic;

namespace UserInterface
{
    public partial class UIDef_InspectorProduction
    {
        private Service.Data.ObservableDictionary<int, int> zoneInventory;

        private UserInterface.UIProductionProgressOutputBase productionProgress;
        private List<int> buffedResources;
        private Components.ConvertResourcesComponent convertResourcesComponent;
        private Components.CellProductionComponent cellProductionComponent;
        private bool isCellProduction;
        private Components.BuildingProximityComponent buildingProximityComponent;
        /// <summary>
        /// Holds the whole BuildingAreaQueryServiceData, not a single BuildingAreaQueryData as the
        /// other inspectors do.
        /// </summary>
        private Service.UIBuildingAreaQuery.IUIBuildingAreaQueryService.BuildingAreaQueryServiceData currentQueries;
        private Service.Data.ObservableDictionary<int, int> zoneCategoryLimits;
        private Service.Data.ObservableDictionary<int, float> zoneRPM;

        /// <summary>
        /// The buffs from nearby buildings change the production rate, so the readouts are refreshed.
        /// </summary>
        private void OnProximityBuffQueryChanged()
        {
            StartUpdateUI();
        }
    }
}
