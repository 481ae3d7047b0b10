/*
 * Declares sector queries: the sector count, zones per sector, player-occupied zones and sectors,
 * a sector lookup by position, and drought and rain controls per sector.
 */
using System.Collections.Generic;
using Data;
using Framework.Services;
using Generator;
using UnityEngine;
using Service.Data;
using Service.ZoneState;

namespace Service.Sector
{
    [EZService]
    public interface ISectorService: IService
    {
        int SectorCount();
        List<int> GetZonesForSector(int sectorID);
        /// <summary>
        /// includeAlive and includeDead both default to true, so callers must clear one of them to
        /// filter.
        /// </summary>
        List<int> GetOccupiedPlayerZonesForSector(int sectorID, bool includeAlive = true, bool includeDead = true);
        bool PlayerHasOccupiedZoneInSector(int sectorID, bool includeAlive = true, bool includeDead = true);
        List<int> GetSectorsOccupiedByPlayer(bool includeAlive = true, bool includeDead = true);
        /// <summary>
        /// startDelay defaults to 0 and duration to -1, and the call returns a SetActiveResult;
        /// EnableRain uses the same shape.
        /// </summary>
        SetActiveResult EnableDrought(int sectorID, bool enable, float startDelay = 0, float duration = -1);
        bool IsDroughtActive(int sectorID);
        float GetDroughtValue(int sectorID);
        SetActiveResult EnableRain(int sectorID, bool enable, float startDelay = 0, float duration = -1);
        bool IsRainActive(int sectorID);
        float GetRainValue(int sectorID);
        int GetSectorAtPosition(Vector3 position);
    }
}
