using System.Diagnostics;
using System.Threading.Tasks;

namespace Utils
{
    /// <summary>
    /// Lets long running work give the frame back every few milliseconds, so loading keeps the game
    /// responsive.
    /// </summary>
    public class TimedYieldHelper
    {
        private readonly long millisecondsBetweenPauses;
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();

        public TimedYieldHelper(long millisecondsBetweenPauses)
        {
            this.millisecondsBetweenPauses = millisecondsBetweenPauses;
        }

        /// <summary>
        /// Yields once the time since the last pause has run out; otherwise goes on at once.
        /// </summary>
        public async Task TryBreathe()
        {
            if (stopwatch.ElapsedMilliseconds >= millisecondsBetweenPauses)
            {
                await Yield();
            }
        }

        /// <summary>
        /// Always yields and starts the next interval.
        /// </summary>
        public async Task Yield()
        {
            await Task.Yield();
            stopwatch.Restart();
        }
    }
}
