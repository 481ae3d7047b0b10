/*
 * Answers sector queries over terrain and zone data. The terrain service's sectorZones supplies
 * each sector's zone IDs. Zone metadata decides whether a sector counts as occupied, and weather
 * is set on every zone of a sector through the zone state service. Weather reads look only at the
 * sector's first zone. A world position maps to a sector by sampling the terrain's sector map
 * texture and checking its colour channels.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework;
using Framework.Services;
using JetBrains.Annotations;
using Service.Data;
using Service.Terrain;
using Service.Zone;
using Service.ZoneState;
using UnityEngine;
using Logger = Framework.Logger;

namespace Service.Sector
{
    public class ServiceData
    {
        
    }
    
    [UsedImplicitly]
    public class SectorServiceImpl : ISectorService
    {
        [InjectService]
        private IDataService dataService;
        [InjectService]
        private ITerrainService terrainService;
        [InjectService]
        private IZoneService zoneService;
        [InjectService]
        private IZoneStateService zoneStateService;
        
        private ServiceData serviceData;

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public void OnExitSession()
        {
        }
        
        public void OnNewSession()
        {
            // Fetched from the data service on a new session and again after a save game is
            // loaded, so each session works with the data service's instance.
            serviceData = dataService.Get<ServiceData>(true);
        }
        
        public void OnQuit()
        {
        }

        public async Task OnSaveGameLoaded()
        {
            serviceData = dataService.Get<ServiceData>(true);
            
            await Task.Yield();
        }
        
        /// <summary>
        /// Any missing link in the chain (service, terrain data or sectorZones) gives 0 rather than
        /// an exception, so GetSectorsOccupiedByPlayer yields an empty list in that case.
        /// </summary>
        public int SectorCount()
        {
            if (terrainService == null || terrainService.GetTerrainData() == null || terrainService.GetTerrainData().sectorZones == null)
            {
                return 0;
            }
            
            return terrainService.GetTerrainData().sectorZones.Count;
        }
        
        public List<int> GetZonesForSector(int sectorID)
        {
            // sectorID goes straight into sectorZones with no check. The list returned is the
            // terrain data's own list object, so a caller that changes it changes the terrain
            // data.
            return terrainService.GetTerrainData().sectorZones[sectorID];
        }
        
        public List<int> GetOccupiedPlayerZonesForSector(int sectorID, bool includeAlive = true, bool includeDead = true)
        {
            // Copies the sector's list because RemoveAt below would otherwise strip zones out of
            // the terrain data itself.
            var list = new List<int>(GetZonesForSector(sectorID));
            for (int i = 0, iMax = list.Count; i < iMax; ++i)
            {
                var zoneID = list[i];
                var zone = zoneService.GetZoneMetaData(zoneID);
                // Drops a zone that matches none of the requested states. With includeAlive true
                // and includeDead false, an alive zone gives (false || false), so it is kept; a
                // dead, not-alive zone gives true && true and is removed. A zone that is neither
                // alive nor dead is removed whatever the flags are.
                if ((!includeAlive || !zone.IsAlive()) && (!includeDead || !zone.IsDead()))
                {
                    list.RemoveAt(i);
                    // Stepping i back lets the element that shifted into slot i be tested next.
                    // Lowering iMax keeps the bound equal to the shortened list's length.
                    --i;
                    --iMax;
                }
            }
            return list;
        }

        public bool PlayerHasOccupiedZoneInSector(int sectorID, bool includeAlive = true, bool includeDead = true)
        {
            var list = GetZonesForSector(sectorID);
            foreach (var zoneID in list)
            {
                var zone = zoneService.GetZoneMetaData(zoneID);
                // Returns on the first zone in the requested states. An empty zone list, or both
                // flags false, gives false.
                if ((includeAlive && zone.IsAlive()) || (includeDead && zone.IsDead()))
                {
                    return true;
                }
            }
            return false;
        }

        public List<int> GetSectorsOccupiedByPlayer(bool includeAlive = true, bool includeDead = true)
        {
            int count = SectorCount();
            List<int> sectors = new List<int>();
            
            // Sector IDs are assumed to be the contiguous range 0 to SectorCount() - 1.
            for (int i = 0; i < count; i++)
            {
                if (PlayerHasOccupiedZoneInSector(i, includeAlive, includeDead))
                {
                    sectors.Add(i);
                }
            }
            
            return sectors;
        }
        
        public SetActiveResult EnableDrought(int sectorID, bool enable, float startDelay, float duration = -1.0f)
        {
            // The result is overwritten for each zone, so the caller receives only the last zone's
            // result. A sector with no zones returns this all-zero value.
            SetActiveResult result = new SetActiveResult(0,0,0, 0);
            var zones = GetZonesForSector(sectorID);
            foreach (int id in zones)
            {
                result = zoneStateService.GetZoneStateData(id).SetDroughtActive(enable, startDelay, duration);
            }
            return result;
        }
        
        public bool IsDroughtActive(int sectorID)
        {
            // zones[0] needs the sector to have at least one zone.
            var zones = GetZonesForSector(sectorID);
            
            // since all the zones in the sector will be in the same state theres no need to check them all
            return zoneStateService.GetZoneStateData(zones[0]).InDrought();
        }
        
        public float GetDroughtValue(int sectorID)
        {
            var zones = GetZonesForSector(sectorID);
            // since all the zones in the sector will be in the same state theres no need to check them all
            return zoneStateService.GetZoneStateData(zones[0]).GetValue(ZoneState.ZoneState.Drought);
        }

        public SetActiveResult EnableRain(int sectorID, bool enable, float startDelay, float duration = -1.0f)
        {
            // Starts from the default value, so a sector with no zones returns
            // default(SetActiveResult); otherwise the last zone's result is returned, as in
            // EnableDrought.
            SetActiveResult result = default(SetActiveResult);
            var zones = GetZonesForSector(sectorID);
            foreach (int id in zones)
            {
                result = zoneStateService.GetZoneStateData(id).SetRainingActive(enable, startDelay, duration);
            }
            return result;
        }
        
        public bool IsRainActive(int sectorID)
        {
            var zones = GetZonesForSector(sectorID);
            
            // since all the zones in the sector will be in the same state theres no need to check them all
            return zoneStateService.GetZoneStateData(zones[0]).IsRaining();
        }
        
        public float GetRainValue(int sectorID)
        {
            var zones = GetZonesForSector(sectorID);
            
            // since all the zones in the sector will be in the same state theres no need to check them all
            return zoneStateService.GetZoneStateData(zones[0]).GetValue(ZoneState.ZoneState.Raining);
        }

        public int GetSectorAtPosition(Vector3 position)
        {
            Service.Terrain.TerrainData td = terrainService.GetTerrainData();
            if (td == null)
            {
                return -1;
            }
            // GetPixel reads CPU-side pixel data, so the sector map texture must be readable.
            Texture2D sectorMap = td.sectormap;
            Vector2 texturePosition = terrainService.GetUV(new Vector2(position.x, position.z));
            // The UV from GetUV is scaled to pixels and truncated. For example, UV (0.5, 0.25) on
            // a 1024x512 map samples pixel (512, 128).
            Color pixel = sectorMap.GetPixel((int)(texturePosition.x * sectorMap.width), (int)(texturePosition.y * sectorMap.height));
            // Channels are tested in the order red, green, blue, alpha, each against 0.5, giving
            // sectors 0 to 3. The first channel over the threshold wins, so at most four sectors
            // can be encoded. A pixel with no channel over 0.5 gives -1, the same as missing
            // terrain data.
            if (pixel.r > 0.5f)
            {
                return 0;
            }
            else if (pixel.g > 0.5f)
            {
                return 1;
            }
            else if (pixel.b > 0.5f)
            {
                return 2;
            }
            else if (pixel.a > 0.5f)
            {
                return 3;
            }
            else
            {
                return -1;
            }
        }
    }
}
