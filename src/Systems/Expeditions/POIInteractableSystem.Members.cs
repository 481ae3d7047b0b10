using Framework.Services;
using Leopotam.EcsLite;

namespace Systems.Expeditions
{
    public partial class POIInteractableSystem
    {
        [InjectService] private Service.ExpeditionPathfinding.IExpeditionPathfindingService expeditionPathfindingService;
        [InjectService] private Service.Expedition.IExpeditionService expeditionService;

        private EcsFilter<NoFilterData> filterSelected;

        /// <summary>The squared distance within which a unit has reached the interactable it was sent to.</summary>
        private const float MAX_DISTANCE_TO_INTERACTABLE = 4f;
    }
}
