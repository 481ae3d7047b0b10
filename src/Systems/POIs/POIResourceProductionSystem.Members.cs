using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems.POIs
{
    public partial class POIResourceProductionSystem
    {
        [InjectService] private Service.POI.IPOIService poiService;

        private EcsFilter<NoFilterData> resourceProductionPOIs;
    }
}
