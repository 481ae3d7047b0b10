using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems
{
    public partial class DismantleRuinSystem
    {
        [InjectService] private Service.POI.IPOIService poiService;
        [InjectService] private Service.Terrain.ITerrainService terrainService;
    }
}
