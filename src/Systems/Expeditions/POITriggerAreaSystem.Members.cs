using System.Collections.Generic;
using Components;
using Framework.Services;
using Leopotam.EcsLite;
using UnityEngine;

namespace Systems.Expeditions
{
    public partial class POITriggerAreaSystem
    {
        [InjectService] private Service.Expedition.IExpeditionService expeditionService;
        [InjectService] private Service.GraphLogic.IGraphLogicService graphLogicService;

        private EcsFilter<NoFilterData> triggerFilter;
        private EcsFilter<NoFilterData> explorerFilter;
    }
}
