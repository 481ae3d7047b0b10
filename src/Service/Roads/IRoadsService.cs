using Service.Data;
using Service.Grid;
using Framework.Services;
using Generator;
using Modsettings.Roads;

namespace Service.Roads
{
    [EZService]
    public interface IRoadsService: IService
    {
        /// <returns> true if the given roadType corresponds to a sensible road type</returns>
        bool IsValidRoadType(uint roadType);
        /// <summary>
        /// The cell is passed by ref, which avoids copying the struct.
        /// </summary>
        byte GetRoadType(int zoneID, ref CellPosition cell);
        /// <summary>
        /// roadType is a byte; IsValidRoadType checks the wider uint form.
        /// </summary>
        void SetRoadType(int zoneID, ref CellPosition cell, byte roadType);

        /// <summary>
        /// This automatically calls UpdateRoadMap of the provided TownCenter => no need to call it afterwards
        /// </summary>
        /// <param name="townCenterEntityId"></param>
        void InitializeTownCenter(int townCenterEntityId);

        /// <summary>
        /// Lays out the road grid of every zone once a new session's zones exist.
        /// </summary>
        void InitializeZones();

        /// <summary>
        /// Restores the road visuals for all roads that were loaded from a reloaded file.
        /// May be used when all streets are necessary
        /// </summary>
        System.Threading.Tasks.Task RestoreRoadVisuals();
        /// <summary>
        /// Counts the road cells in one zone.
        /// </summary>
        int GetNumberOfRoadCells(int zoneId);
        
        /// <summary>
        /// Returns how many neighbors the given road is connected to
        /// </summary>
        byte GetRoadConnectionToTownCenter(int zoneID, ref CellPosition cell);

        /// <summary>
        /// Returns whether the cell is connected to the Town Center in the zone or not
        /// </summary>
        bool IsCellConnectedToTownCenter(int zoneID, ref CellPosition cell);
        
        /// <summary>
        /// returns the min. amount of neighbors the given road can have in order to be connected to its town center. Might return 0.
        /// If buildMode is specified: This is the amount that would be necessary if a building was at the road's location.
        /// </summary>
        byte GetRoadConnectionToTownCenter(int entity, int zoneID, bool buildMode);

        /// <summary>
        /// Changes the current MouseInputState to ESettingRoadsState.
        /// </summary>
        /// <param name="roadType"></param>
        /// <returns>True if the building mode could be activated</returns>
        bool StartBuildMode(uint roadType);
        /// <summary>
        /// forceCompleteStop and showMenu decide how far the mode is torn down.
        /// </summary>
        void StopBuildMode(bool showMenu, bool forceCompleteStop);
        ObservableData<bool> GetBuildingModeActiveObservable();
        /// <summary>
        /// Publishes the BuildMode nested in the implementation type.
        /// </summary>
        ObservableData<RoadsServiceImpl.BuildMode> GetBuildModeChangedObservable();
        int GetBuildModeRoadType();
        
        /// <summary>
        /// Flag per zone that stays set until ClearRoadsChanged is called.
        /// </summary>
        bool GetRoadsChanged(int zoneID);
        void ClearRoadsChanged(int zoneID);
        /// <summary>
        /// Takes the byte road type as stored per cell.
        /// </summary>
        RoadType GetRoadTypeModSettings(byte roadType);

        void Tick();
    }
}
