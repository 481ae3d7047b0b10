using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class BuildingDestructionSystem_Process
    {
        [InjectService] private Service.Render.IRenderService renderService;

        private int matPropBuildingProgressID;
        private UnityEngine.MaterialPropertyBlock buildingMatProp;
        private EcsFilter<Systems.FilterConstructionProcess> filterBuildingDestructionProcess;
    }
}
