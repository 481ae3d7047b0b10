/*
 * Declares the state of POITriggerAreaSystem: injected expedition and graph logic services, and
 * two entity filters, triggerFilter and explorerFilter.
 */
using Framework.Services;
using Leopotam.EcsLite;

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
