using Components;

namespace Service.Building
{
    public partial class BuildingServiceImpl
    {
        /// <summary>
        /// The timer-paused tag, kept in step on a construction timer and its building.
        /// </summary>
        private const ulong TimerPausedFlag = EntityTagBits.TIMER_PAUSED;
    }
}
