/*
 * Holds UnitOrderSystem's state: nine injected services covering ECS filters, input, UI, terrain,
 * entity selection, points of interest, the gameplay camera, units and audio, plus one filter over
 * transforms.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class UnitOrderSystem
    {
        [InjectService] private Service.ECSFilter.IECSFilterService ecsFilterService;
        [InjectService] private Service.Input.IInputService inputService;
        [InjectService] private Service.UI.IUIService uiService;
        [InjectService] private Service.Terrain.ITerrainService terrainService;
        [InjectService] private Service.SelectEntity.ISelectEntityService selectEntityService;
        [InjectService] private Service.POI.IPOIService poiService;
        [InjectService] private Service.GameplayCamera.IGameplayCameraService gameplayCameraService;
        [InjectService] private Service.Unit.IUnitService unitService;
        [InjectService] private Service.Audio.IAudioService audioService;

        /// <summary>
        /// Typed with FilterTransformComponent instead of NoFilterData; that struct's getter hands
        /// out the entity's TransformComponent by reference.
        /// </summary>
        private EcsFilter<FilterTransformComponent> filter;
    }
}
