/*
 * Holds this system's six injected services and three entity filters. All of them are protected
 * rather than private, so derived systems can read them as well.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class PathPreviewSystem
    {
        /// <summary>
        /// Each service field is filled through the InjectService attribute rather than assigned in
        /// this class.
        /// </summary>
        [InjectService] protected Service.Input.IInputService inputService;
        [InjectService] protected Service.Terrain.ITerrainService terrainService;
        [InjectService] protected Service.SelectEntity.ISelectEntityService selectEntityService;
        [InjectService] protected Service.POI.IPOIService poiService;
        [InjectService] protected Service.GameplayCamera.IGameplayCameraService gameplayCameraService;
        [InjectService] protected Service.Pathfinding.IPathfindingService pathfindingService;

        protected EcsFilter<NoFilterData> initPathPreviewFilter;
        protected EcsFilter<NoFilterData> selectedUnitFilter;
        protected EcsFilter<NoFilterData> removePathPreviewFilter;
    }
}
