using Service.Grid;
using Service.Statistics;

namespace Service.Roads
{
    public partial class RoadsServiceImpl
    {
        /// <summary>
        /// Lays out the road grid of every zone (its cell offset and size) once a new session's
        /// zones exist; a loaded session brings its grids with the save.
        /// </summary>
        public void InitializeZones()
        {
            this.serviceData.Initialize(this.zoneService, this.gridService);
        }

        /// <summary>
        /// Road types as stored in the low nibble of a road grid byte.
        /// </summary>
        public static class Type
        {
            public const byte None = NO_ROAD_TYPE;
        }

        /// <summary>
        /// Drives the drawing tool once per frame while it is active. The cell under the pointer is
        /// the cursor cell. A press on the world (not on the UI) sets the start cell of a stroke;
        /// from then on the cells from the start to the cursor (an L, or a staircase while shift is
        /// held) are previewed with their cost. A stroke is finished by releasing the press after
        /// dragging to another cell (click and drag) or by a second press (click, click): its cost
        /// is paid and the cells are built, or demolished for road type 0.
        /// </summary>
        public void Tick()
        {
            ref BuildMode buildMode = ref this.serviceData.buildMode.ValueRef;
            if (!buildMode.isActive.Value)
            {
                return;
            }

            var inputState = this.input_service.GetCurrentInputState();
            var zone = buildMode.zone;
            var roadType = (byte)buildMode.roadType;

            var pointerPosition = this.zoneService.GetPointerPositionAtPlateauHeight(zone.zoneId);
            buildMode.cursorCell = zone.ToLocal(this.gridService.WorldToCell(pointerPosition));
            buildMode.diagonalModeActive = inputState.shift.held;

            bool pressedOnWorld = inputState.place.performed && !inputState.isPointerOverUI;
            bool finishStroke = false;

            if (!buildMode.startCellDefined)
            {
                if (!pressedOnWorld)
                {
                    return;
                }

                buildMode.startCell = buildMode.cursorCell;
                buildMode.startCellDefined = true;
                buildMode.clickAndDrag = false;
            }
            else if (buildMode.clickAndDrag)
            {
                finishStroke = !inputState.place.held;
            }
            else if (pressedOnWorld)
            {
                finishStroke = true;
            }
            else if (inputState.place.held && !buildMode.cursorCell.Equals(buildMode.startCell))
            {
                // The press that set the start cell is still held and has left the start cell.
                buildMode.clickAndDrag = true;
            }

            var cells = this.GetRoadCells(ref buildMode.startCell, ref buildMode.cursorCell, ref buildMode.primaryAxis,
                buildMode.diagonalModeActive, zone, roadType);
            var costs = this.CalculateBuildingCost(cells, roadType);
            buildMode.canBuild = this.zone_inventory_service.HasAllResources(zone.zoneId, costs);

            if (this.BuildingCostsChanged(buildMode.currentCosts, costs))
            {
                buildMode.currentCosts = costs;
                this.serviceData.buildMode.MarkDirty();
            }

            if (!finishStroke)
            {
                this.UpdateRoadPreview(zone, cells, buildMode.canBuild);
                return;
            }

            if (!buildMode.canBuild)
            {
                this.OnBuildRoadsFailed();
                return;
            }

            this.zone_inventory_service.TryToRemove(zone.zoneId, costs, IStatisticsService.StatisticsRemoveType.DontWrite);
            this.BuildOrDemolishRoads(zone, cells, roadType);
        }
    }
}
