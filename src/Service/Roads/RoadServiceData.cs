/*
 * Holds per-zone road data for the roads service, builds it from the zone and grid services, and
 * sends stored road types to the road service to set up visuals. Initialize must run before the
 * accessors or InitializeRoadVisuals, which all read the zones array. ClearZones sets that array
 * to null, after which only IsValidZoneID avoids dereferencing it. The build-mode observable is
 * not serialized and starts with no start cell, an undefined axis and road type -1.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using Service.Data;
using Service.Zone;
using Service.Grid;

namespace Service.Roads
{
    [global::Generator.EZServiceData]
    public class RoadServiceData
    {
        [SerializeField]
        private RoadsServiceImpl.ZoneData[] zones = null;

        [NonSerialized]
        public ObservableData<RoadsServiceImpl.BuildMode> buildMode = new ObservableData<RoadsServiceImpl.BuildMode>( 
            new RoadsServiceImpl.BuildMode(){ 
                startCellDefined = false,
                primaryAxis = RoadsServiceImpl.BuildMode.PrimaryAxis.Undefined,
                roadType = -1,
                isActive = new(false)
            }
        );

        public int GetZoneCount()
        {
            return zones.Length;
        }

        public RoadsServiceImpl.ZoneData GetZone(int zoneID)
        {
            return zones[zoneID];
        }

        public bool IsValidZoneID(int zoneID)
        {
            // Checks for null first, so it returns false instead of throwing after ClearZones;
            // both -1 and zones.Length are rejected.
            return zones != null && -1 < zoneID && zoneID < zones.Length;
        }

        public void Initialize(IZoneService zoneService, IGridService gridService)
        {
            var gridCellSize = gridService.CellSize();
            var zoneSideLength = zoneService.GetZoneCount();
            zones = new RoadsServiceImpl.ZoneData[zoneSideLength];

            for( var i = 0; i < zoneSideLength; i++)
            {
                var position = zoneService.GetZoneCenterPosition(i);
                var originalRadius = zoneService.GetZoneRadius(i);

                // Moves from the zone center to its lower x/z corner so WorldToCell yields the
                // zone's starting cell.
                position.x = position.x - originalRadius;
                position.z = position.z - originalRadius;

                var fullWorldSpaceWidth = originalRadius * 2;
                // The zone is treated as square, so the width is also used as the height. For
                // example, a radius of 10 and a cell size of 2 give a width of 20 and 10 cells per
                // side.
                var gridWidth = Mathf.RoundToInt(fullWorldSpaceWidth / gridCellSize);
                var startingCellPosition = gridService.WorldToCell(position);

                zones[i] = new RoadsServiceImpl.ZoneData(
                    i, 
                    gridWidth, 
                    gridWidth,
                    startingCellPosition
                );
            }
        }

        public void ClearZones()
        {
            zones = null;
        }

        public async Task InitializeRoadVisuals(IRoadsService roadService, IZoneService zoneService)
        {
            CellPosition cell = new();
            for( int i = 0, zEnd = zones.Length; i < zEnd; ++i)
            {
                var zone = zones[i];
                int towncenterCount = 0;

                // Zones without a town center are skipped entirely, with no visuals and no yield.
                if( zoneService.GetTowncenter(zone.zoneId, ref towncenterCount) )
                {
                    roadService.InitializeTownCenter(towncenterCount);

                    var endLength = zone.roadGrid.Length;
                    for( int j = 0; j < endLength; ++j)
                    {
                        // The flat index j is turned into a cell that is reused through ref. Only
                        // non-None types are sent, and the loop index i serves as the zone id.
                        zone.GetCellPosition(j, ref cell);
                        if( zone.roadGrid[j] != RoadsServiceImpl.Type.None )
                        {
                            roadService.SetRoadType(i, ref cell, zone.roadGrid[j]);
                        }
                    }

                    zone.roadsChanged = true;
                    // Yields once per town-center zone, so each zone's setup resumes in a separate
                    // continuation.
                    await Task.Yield();
                }
            }
        }
    }
}
