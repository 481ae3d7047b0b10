/*
 * Holds POIInteractableMovementSystem's injected expedition service and its filterSelected entity
 * filter.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems.Expeditions
{
    public partial class POIInteractableMovementSystem
    {
        [InjectService] private Service.Expedition.IExpeditionService expeditionService;

        private EcsFilter<NoFilterData> filterSelected;
    }
}
