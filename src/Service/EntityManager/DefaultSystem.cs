/*
 * Base class for ECS systems bound to one world of type T. The constructor stores the world and
 * keeps a second reference when that world also implements IGlobalEcsWorld. It then has the core
 * inject services into the new system, and subclasses implement all four lifecycle hooks.
 */
using Framework;
using Framework.Services;
using Components;

using Leopotam.EcsLite;
using UnityEngine;

namespace Service.EntityManager
{
    public abstract class DefaultSystem<T> : MWAGlobal, IEcsInitSystem, IEcsSystem, IEcsPreInitSystem, IEcsRunSystem, IEcsDestroySystem where T : EcsWorld
    {
        protected T world;
        /// <summary>
        /// Stays null unless the world passed in also implements IGlobalEcsWorld.
        /// </summary>
        protected IGlobalEcsWorld gworld;

        public abstract void Destroy(EcsSystems systems);
        public abstract void Init(EcsSystems systems);
        public abstract void PreInit(EcsSystems systems);
        public abstract void Run(EcsSystems systems, float deltaTime = 0);

        public DefaultSystem(T world)
        {
            this.world = world;
            if (world is IGlobalEcsWorld gworldtest)
                gworld = gworldtest;
            // Runs in the base constructor, so injected members are already set when a derived
            // constructor's body runs.
            Core.GetInstance().InjectServicesFor(this, true);
        }

    }
}
