/*
 * Holds SettlerVisualsSystem_FinishedProcessing's state: five injected services, filters over
 * unimportant settlers, all settlers, corpses and settlers at or just arriving at a target,
 * resource IDs for adults, children and corpses, and the corpse entity definition.
 */
using Framework.Services;
using Leopotam.EcsLite;

namespace Systems
{
    public partial class SettlerVisualsSystem_FinishedProcessing
    {
        [InjectService] private Service.Asset.IAssetService assetService;
        [InjectService] private Service.EntityManager.IEntityManagerService entityManagerService;
        [InjectService] private Service.Pathfinding.IPathfindingService pathfindingService;
        [InjectService] private Service.Render.IRenderService renderService;
        [InjectService] private Service.ZoneInventory.IZoneInventoryService zoneInventoryService;

        private EcsFilter<NoFilterData> filter_unimportantSettlers;
        private EcsFilter<NoFilterData> filter_allSettlers;
        private EcsFilter<NoFilterData> filter_corpses;
        private EcsFilter<NoFilterData> filter_justArrivedAtTarget;
        private EcsFilter<NoFilterData> filter_atTarget;
        /// <summary>
        /// The three resource IDs start at 0 until assigned.
        /// </summary>
        private int adultSettlerResource;
        private int childSettlerResource;
        private int settlerCorpseResource;
        /// <summary>
        /// Has no initializer, so it holds the EntityDefinition type's default until the system
        /// sets it.
        /// </summary>
        private Service.Asset.EntityDefinition settlerCorpseEntityDefinition;

        /// <summary>The names of the animations this system starts; their IDs are the hashes of the names.</summary>
        private static class AnimationNames
        {
            /// <summary>
            /// As a const, the string is fixed at compile time and copied into every place that
            /// uses it.
            /// </summary>
            public const string settler_dying = "settler_dying";
        }
    }
}
