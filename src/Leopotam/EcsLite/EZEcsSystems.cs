/*
 * Subclasses EcsSystems so that it gets its services by injection at construction and, when a
 * destroy system is torn down, removes every data-service subscription owned by that system before
 * the base teardown. OnDestroy needs the injection to have set dataService, so the constructor
 * must run the injection first.
 */
using Framework.Services;
using Leopotam.EcsLite;
using Service.Data;
using UnityEngine.Profiling;

using Debug = UnityEngine.Debug;

namespace Leopotam.EcsLite
{
    public class EZEcsSystems : EcsSystems
    {

        [InjectServiceAttribute]
        private IDataService dataService;

        public EZEcsSystems(EcsWorld defaultWorld, object shared = null) : base(defaultWorld, shared)
        {
            Framework.Core.GetInstance().InjectServicesFor(this, true);
        }

        public override void OnDestroy(IEcsDestroySystem system)
        {
            var list = dataService._GetAllSubscriptionForOwner(system);

            if (list != null)
            {
                int cnt = list.Count;
            }

            // The system instance itself is the owner key, so this removes all subscriptions
            // registered under it, and it does so before base.OnDestroy handles the system.
            dataService.UnsubscribeAll(system);
        
            list = dataService._GetAllSubscriptionForOwner(system);

            if (list != null)
            {
                int cnt = list.Count;
            }

            base.OnDestroy(system);
        }
    }
}
