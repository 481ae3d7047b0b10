/*
 * Holds this system's injected entity manager, terrain and grid services, one entity filter and a
 * vegetation world reference.
 */
using Components;
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class GroundplaneSystem
    {
        [InjectService] private Service.EntityManager.IEntityManagerService entityManager;
        [InjectService] private Service.Terrain.ITerrainService terrainService;
        [InjectService] private Service.Grid.IGridService gridService;

        private EcsFilter<NoFilterData> filter_groundplaneBuildings;
        /// <summary>
        /// Not marked with InjectService, unlike the three services above.
        /// </summary>
        private EZVegetationWorld vegetationWorld;
    }
}
