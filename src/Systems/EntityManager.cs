using System.Linq;
using Components;
using Framework;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.IngameUI;

namespace Systems
{
    /// <summary>
    /// What the systems share about the entity worlds: their base class, the capacity of filters
    /// that may hold every entity of a world, and the zone world the player is looking at.
    /// </summary>
    public static class EntityManager
    {
        /// <summary>
        /// The starting capacity of filters that may come to hold every entity of a world.
        /// </summary>
        public const int MAX_ENTITY_COUNT = 65536;

        /// <summary>
        /// The world of the zone the HUD currently shows, or null while no session runs.
        /// </summary>
        public static EZEcsWorld ezecsWorld
        {
            get
            {
                Core core = Core.GetInstance();
                if (core == null)
                    return null;

                var services = core.GetServices();
                IEntityManagerService entityManagerService = services.OfType<IEntityManagerService>().FirstOrDefault();
                IIngameUIService ingameUIService = services.OfType<IIngameUIService>().FirstOrDefault();
                if (entityManagerService == null || ingameUIService == null)
                    return null;

                return entityManagerService.GetZoneWorld(ingameUIService.GetCurrentZoneForHUD().Value);
            }
        }

        /// <summary>
        /// The base of the systems that run on one world; it is the entity manager's system base.
        /// </summary>
        public abstract class DefaultSystem<T> : Service.EntityManager.DefaultSystem<T> where T : EcsWorld
        {
            protected DefaultSystem(T world) : base(world)
            {
            }
        }
    }
}
