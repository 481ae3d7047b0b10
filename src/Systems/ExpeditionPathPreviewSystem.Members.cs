/*
 * Declares ExpeditionPathPreviewSystem's only state, an injected expedition pathfinding service.
 */
using Framework.Services;

namespace Systems
{
    public partial class ExpeditionPathPreviewSystem
    {
        [InjectService] private Service.ExpeditionPathfinding.IExpeditionPathfindingService expeditionPathfindingService;
    }
}
