/*
 * Answers zone queries against the terrain's zone data (zone at a position, centers, radii, sizes
 * and plateau heights) and owns the per-zone metadata held in ZoneServiceData from the data
 * service. InitializeAsync fills a plateau height table from the MapGenerator settings resource,
 * InitZoneMetaData creates one metadata entry per terrain zone, and a save load re-fetches the
 * data and injects services into each entry. It also tracks which zone lies under the camera dolly
 * and when that last changed, for TimeSinceZoneChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Data;
using Framework;
using Framework.Services;
using Pathfinding;
using Service.Data;
using Service.EntityManager;
using Service.GameplayCamera;
using Service.Input;
using Service.MapGeneration;
using Service.Terrain;
using Service.ZoneProfession;
using Service.Zone;
using UnityEngine;
using Utils;
using Utils.DCEL;
using static Service.Zone.IZoneService;
using Service.ZoneQuery;

namespace Service.Zone {

    public class ZoneServiceImpl : IZoneService {

        [InjectService]
        ITerrainService terrainService;

        [InjectService]
        IGameplayCameraService gameplayCameraService;

        [InjectService]
        IInputService inputService;

        [InjectService]
        IDataService dataService;

        ZoneServiceData serviceData;


        /// <summary>
        /// Filled in Enum.GetValues order but read by casting a ZoneSize to int, so lookups match
        /// only while the enum's values run 0, 1, 2 and so on.
        /// </summary>
        private float[] zoneSizeToHeightLUT;

        /// <summary>
        /// Starts at zone 0 and is reset to -1 when a session ends.
        /// </summary>
        private ObservableData<int> currentZoneUnderDollyObservable = new ObservableData<int>(0);
        private float currentZoneChangedTimestamp;
        private int zoneIdUnderPointer;

        /// <summary>
        /// Counts real seconds, unaffected by time scale, from the last stored zone change; before
        /// any change it counts from startup.
        /// </summary>
        public float TimeSinceZoneChange => UnityEngine.Time.realtimeSinceStartup - currentZoneChangedTimestamp;
        

        public async Task InitializeAsync() {
            var mapGenSettings = Resources.Load<MapGeneratorSettings>("MapGenerator");
            int counter        = 0;
            var values         = Enum.GetValues(typeof(ZoneSize));
            zoneSizeToHeightLUT = new float[values.Length];
            foreach (ZoneSize val in values) {
                zoneSizeToHeightLUT[counter] = mapGenSettings.GetPlateauHeight(val);
                counter++;
            }

            await Task.Yield();
        }


        public int GetZoneCount() {
            // Returns 0 when the terrain service, its data or its zone array is missing, so
            // callers get no zones instead of an exception.
            if(terrainService == null || terrainService.GetTerrainData() == null || terrainService.GetTerrainData().zoneData == null) {
                return 0;
            }
            return terrainService.GetTerrainData().zoneData.Length;
        }

        public ZoneServiceData GetServiceData() {
            return serviceData;
        }

        public ObservableData<List<int>> GetAllPlayerZones() {
            return serviceData.playerZones;
        }
        
        /// <summary>
        /// With both flags set every player zone that is alive or dead is returned; with both
        /// cleared the list is empty.
        /// </summary>
        public List<int> GetOccupiedPlayerZones(bool includeAlive = true, bool includeDead=true) {
            
            var result = new List<int>();

            ref var specificZones = ref serviceData.playerZones.ValueRef;
            for (int i = 0, iCount = serviceData.playerZones.Value.Count; i < iCount; i++) {
                var meta = GetZoneMetaData(specificZones[i]);
                // && binds tighter than ||, so this reads as alive-and-wanted or dead-and-wanted.
                if (includeAlive && meta.IsAlive() || includeDead && meta.IsDead()) {
                    result.Add(specificZones[i]);
                }
            }

            return result;
        }
        
        /// <summary>
        /// Returns the first zone whose circle on the XZ plane contains the position, or -1 when
        /// none does; overlapping zones resolve to the lower array index.
        /// </summary>
        public int GetZoneAtPosition(Vector3 position) {
            
            var allZones = terrainService.GetTerrainData().zoneData;

            if (allZones != null) {
                for (int i = 0; i < allZones.Length; i++) {
                    var zone = allZones[i];
                    var diffX = position.x - zone.center.x;
                    var val   = diffX * diffX;
                    // The 2D center stores the world z coordinate in its y component.
                    var diffY = position.z - zone.center.y;
                    val += diffY * diffY;
                    var dist = val;
                    // Squared distances avoid a square root; for example center (10, 20), half
                    // size 5 and position x 13, z 24 give 9 + 16 = 25, which counts as inside
                    // because the edge is inclusive.
                    if (dist <= zone.halfZoneSize * zone.halfZoneSize) {
                        return zone.zoneID;
                    }
                }
            }

            return -1;
        }

        public int GetZoneAtPointer() {
            return GetZoneAtPosition(terrainService.GetPositionAtPointer());
        }

        public int GetZoneAtCameraDollyPosition() {
            return GetZoneAtPosition(gameplayCameraService.GetCurrentCameraDollyPosition());
        }

        public Vector3 GetZoneCenterPosition(int zoneID) {

            var zoneCenter2D = terrainService.GetTerrainData().zoneData[zoneID].center;

            // Maps the 2D center onto the terrain to get a 3D position.
            var zoneCenter = terrainService.GetPosition((Vector2)zoneCenter2D);
            return zoneCenter;
        }

        public Vector3 GetZoneStartPosition(int zoneID) {
            return GetZoneCenterPosition(zoneID);
        }

        /// <summary>
        /// Hands out the positions once: the metadata list is cleared, so a second call returns an
        /// empty array.
        /// </summary>
        public Vector2[] GetInitialTreePositions(int zoneID) {
            var metaData = GetZoneMetaData(zoneID);
            var res      = metaData.initialTreesPositions.ToArray();
            metaData.initialTreesPositions.Clear();
            return res;
        }
        public Vector2[] GetInitialScrapPositions(int zoneID) {
            var metaData = GetZoneMetaData(zoneID);
            var res      = metaData.initialScrapPositions.ToArray();
            metaData.initialScrapPositions.Clear();
            return res;
        }

        public int GetZoneRadius(int zoneID) {
            // Casting truncates the half size, for example 12.7 becomes 12.
            var radius = terrainService.GetTerrainData().zoneData[zoneID].halfZoneSize;
            return (int) radius;
        }

        public float GetZonePlateauHeight(int zoneID) {
            var sizeidx = (int) GetZoneSize(zoneID);
            return zoneSizeToHeightLUT[sizeidx];
        }

        /// <summary>
        /// Intersects the pointer ray from the main camera with a horizontal plane at the zone's
        /// plateau height.
        /// </summary>
        public Vector3 GetPointerPositionAtPlateauHeight(int zoneID) {
            var   plateauHeight = GetZonePlateauHeight(zoneID);
            var posOnScreen = inputService.GetCurrentInputState().pointerPosition;

            Plane plane = new Plane(Vector3.up, Vector3.up * plateauHeight);
            Ray   ray   = Camera.main.ScreenPointToRay(posOnScreen);

            // Raycast fails when the ray is parallel to the plane or meets it behind the camera.
            if (plane.Raycast(ray, out float enter)) {
                var pos = ray.GetPoint(enter);
                return pos;
            }

            // Fallback: the terrain point under the pointer, lifted or lowered to the plateau
            // height.
            var curPos = terrainService.GetPositionAtPointer();
            curPos.y = plateauHeight;
            return curPos;
        }

        public ZoneSize GetZoneSize(int zoneID) {
            return terrainService.GetTerrainData().zoneData[zoneID].zoneSize;
        }

        public ZoneMetaData GetZoneMetaData(int zoneID) {
            return serviceData.zoneMetaData[zoneID];
        }

        /// <summary>
        /// Only water is checked; every other ground type returns false.
        /// </summary>
        public bool IsPointOverGroundType(int zoneID, Vector3 pos, GroundType groundType) {
            var meta = GetZoneMetaData(zoneID);
            switch (groundType) {
                case GroundType.Water: return IsPointInPoligons(meta.waterOutlines, pos);
            }

            return false;
        }

        /// <summary>
        /// Tests the XZ projection of the position against each polygon, returning true at the
        /// first that contains it.
        /// </summary>
        private bool IsPointInPoligons(DoublyConnectedEdgeList edgeList, Vector3 position) {
            var pos2d = new Vector2(position.x, position.z);
            for (int i = 0, iCount = edgeList.polygons.Count; i < iCount; i++) {
                if (edgeList.polygons[i].ContainsPoint(ref pos2d)) {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Needs terrain zone data first; an existing list is cleared and refilled, so metadata for
        /// the previous map is lost.
        /// </summary>
        public void InitZoneMetaData() {
            serviceData = dataService.Get<ZoneServiceData>();

            if (serviceData.zoneMetaData == null) {
                serviceData.zoneMetaData = new List<ZoneMetaData>();
            }
            else {
                serviceData.zoneMetaData.Clear();
            }

            var zoneCount = GetZoneCount();
            for (int i = 0, n = zoneCount; i < n; i++) {
                // Each entry gets the zone's sector ID and its index, so list position equals zone
                // ID.
                var meta = new ZoneMetaData(terrainService.GetTerrainData().zoneData[i].sectorID,i);
                serviceData.zoneMetaData.Add(meta);
            }
        }

        /// <summary>
        /// The out entity is written only for player-occupied zones; otherwise it keeps the
        /// caller's value.
        /// </summary>
        public bool GetTowncenter(int zoneID, ref int entity) {
            var metaData = GetZoneMetaData(zoneID);
            if (metaData.IsZoneOccupiedByPlayer()) {
                entity = metaData.TowncenterEntity;
                return true;
            }

            return false;
        }

        public bool GetTowncenterPosition(int zoneID, ref Vector3 position) {
            var metaData = GetZoneMetaData(zoneID);
            if (metaData.IsZoneOccupiedByPlayer()) {
                position = metaData.TowncenterPosition;
                return true;
            }

            return false;
        }

        public void OnNewSession() {
        }

        public void OnQuit() {
        }

        public async Task OnSaveGameLoaded() {
            serviceData = dataService.Get<ZoneServiceData>(false);
            for (int i = 0, iCount = serviceData.zoneMetaData.Count; i < iCount; i++) {
                // Deserialized metadata gets its service references injected before use.
                Core.GetInstance().InjectServicesFor(serviceData.zoneMetaData[i]);
            }
            await Task.Yield();
        }

        public void OnExitSession() {
            // Set to -1 so the next UpdateCurrentZoneUnderDolly sees a change and resets the
            // timestamp.
            currentZoneUnderDollyObservable.Value = -1;
        }

        public ObservableData<int> GetCurrentZoneUnderDollyObservable() {
            return currentZoneUnderDollyObservable;
        }

        /// <summary>
        /// Tracks the zone under the camera dolly. The timestamp only resets on an actual change,
        /// which drives TimeSinceZoneChange.
        /// </summary>
        public ObservableData<int> UpdateCurrentZoneUnderDolly() {
            var zoneUnderDolly = GetZoneAtCameraDollyPosition();
            
            // A -1 from GetZoneAtPosition is stored like any zone ID, so leaving every zone also
            // counts as a change.
            if (currentZoneUnderDollyObservable.Value != zoneUnderDolly) {
                currentZoneUnderDollyObservable.Value = zoneUnderDolly;
                currentZoneChangedTimestamp = UnityEngine.Time.realtimeSinceStartup;
            }
            return currentZoneUnderDollyObservable;
        }

        /// <summary>
        /// Counts zones whose fog of war has been removed; -1 means no metadata exists, distinct
        /// from 0 discovered zones.
        /// </summary>
        public int GetDiscoveredZoneCount() {
            if(serviceData != null && serviceData.zoneMetaData != null && serviceData.zoneMetaData.Count > 0) {
                int discoveredZones = 0;
                for(int i = 0; i < serviceData.zoneMetaData.Count; i++) {
                    if(serviceData.zoneMetaData[i].IsFogOfWarRemoved()) {
                        discoveredZones += 1;
                    }
                }
                return discoveredZones;
            }
            return -1;
        }
    }

}
