/*
 * Holds the injected services and the state of the cell production mode system. The state sits in
 * instance fields, so it carries over from one frame to the next: the start and end points, the
 * cell positions and preview instances, and the values of the last filling.
 */
using System.Collections.Generic;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class CellProductionModeSystem
    {
        [InjectService] private Service.Grid.IGridService gridService;
        [InjectService] private Service.Building.IBuildingService buildingService;
        [InjectService] private Service.Input.IInputService inputService;
        [InjectService] private Service.Zone.IZoneService zoneService;
        [InjectService] private Service.IngameUI.IIngameUIService ingameUIService;
        [InjectService] private Service.Terrain.ITerrainService terrainService;
        [InjectService] private Service.Render.IRenderService renderService;
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.Audio.IAudioService audioService;
        [InjectService] private Service.Options.IOptionsService optionsService;
        [InjectService] private Service.GameplayCamera.IGameplayCameraService gameplayCameraService;
        [InjectService] private Service.UI.IUIService uiService;
        [InjectService] private Service.ZoneOccupation.IZoneOccupationService zoneOccupationService;

        private UnityEngine.Vector3 startPoint;
        private UnityEngine.Vector3 endPoint;
        /// <summary>
        /// These lists have no initializer, so they are null until something assigns them.
        /// </summary>
        private List<UnityEngine.Vector3> validCellPositions;
        private List<uint> previewInstances;
        private int cellSize;
        private EcsFilter<NoFilterData> filter;
        private bool dragging;
        private bool tryToPlace;
        private int currentMainAxis;
        /// <summary>
        /// Cell count, filling points and remove flag from the previous filling, kept here so a
        /// later frame can compare against them.
        /// </summary>
        private UnityEngine.Vector2Int lastCellCount;
        private UnityEngine.Vector3 lastFillingStartPoint;
        private UnityEngine.Vector3 lastFillingEndPoint;
        private bool lastRemoveCells;
        private Service.Building.CellProductionModeData cellProductionModeData;
    }
}
