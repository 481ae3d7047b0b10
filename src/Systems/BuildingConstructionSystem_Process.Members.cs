using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class BuildingConstructionSystem_Process
    {
        [InjectService] private Service.Render.IRenderService renderService;

        private int matPropBuildingProgressID;
        private UnityEngine.MaterialPropertyBlock buildingMatProp;
        private EcsFilter<Systems.FilterConstructionProcess> filterBuildingConstructionProcess;
        /// <summary>The progress a blueprint shows, and where the progress of a construction starts.</summary>
        private const float BLUEPRINT_PROGRESS_PERCENTAGE = 0.2f;
    }
}
