/*
 * Holds BuildingUpgradeSystem_Process's injected render service, a material property ID and block,
 * and one NoFilterData entity filter.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BuildingUpgradeSystem_Process
    {
        [InjectService] private Service.Render.IRenderService renderService;

        private int matPropBuildingProgressID;
        private UnityEngine.MaterialPropertyBlock buildingMatProp;
        private EcsFilter<NoFilterData> filterBuildingConstructionProcess;
    }
}
