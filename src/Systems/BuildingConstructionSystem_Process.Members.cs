using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class BuildingConstructionSystem_Process
    {
        [InjectService] private Service.Render.IRenderService renderService;

        private int matPropBuildingProgressID;
        private UnityEngine.MaterialPropertyBlock buildingMatProp;
        private EcsFilter<FilterConstructionProcess> filterBuildingConstructionProcess;

        /// <summary>The progress a blueprint shows, and where the progress of a construction starts.</summary>
        private const float BLUEPRINT_PROGRESS_PERCENTAGE = 0.2f;
    }
}
