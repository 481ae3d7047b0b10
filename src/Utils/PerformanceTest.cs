using System.Collections.Generic;
using System.Diagnostics;

namespace Utils
{
    /// <summary>
    /// Named stopwatches that add up the time spent between start and stop, e.g. per system.
    /// The last one created is the instance.
    /// </summary>
    public class PerformanceTest
    {
        public static PerformanceTest instance;

        private readonly Dictionary<string, Stopwatch> watches = new Dictionary<string, Stopwatch>();

        public PerformanceTest()
        {
            instance = this;
        }

        public void PerfStartWatch(string name)
        {
            if (!watches.TryGetValue(name, out var watch))
            {
                watch = new Stopwatch();
                watches[name] = watch;
            }

            watch.Start();
        }

        public void PerfStopWatch(string name)
        {
            if (watches.TryGetValue(name, out var watch))
            {
                watch.Stop();
            }
        }
    }
}
