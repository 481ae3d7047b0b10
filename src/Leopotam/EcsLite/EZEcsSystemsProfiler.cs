/*
 * Replaces the run loop so that each run system's Run call is timed with the shared
 * PerformanceTest watch. The watch key for each call is the system's type name.
 */
using Leopotam.EcsLite;
using Service.Data;
using UnityEngine.Profiling;

using Debug = UnityEngine.Debug;

namespace Leopotam.EcsLite
{
    public class EZEcsSystemsProfiler : EZEcsSystems
    {
        public EZEcsSystemsProfiler(EcsWorld defaultWorld, object shared = null) : base(defaultWorld, shared)
        {
        }

        public override void Run(float dt = 0)
        {
            Utils.PerformanceTest pt = Utils.PerformanceTest.instance;
            // Only the first _runSystemsCount entries of _runSystems are live, so the loop stops
            // there and not at the array length.
            for (int i = 0, iMax = _runSystemsCount; i < iMax; i++)
            {
                var system = _runSystems[i];
                // Two systems of the same type get the same key, so their timings are recorded
                // under one name.
                var name = system.GetType().ToString();
                pt.PerfStartWatch(name);
                system.Run(this, dt);
                pt.PerfStopWatch(name);
            }
        }


    }
}
