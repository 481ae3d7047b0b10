using Components;

namespace Service.Building
{
    public partial class BuildingServiceImpl
    {
        /// <summary>
        /// The cancellation tag, toggled on a construction timer and its building: DECONSTRUCTING,
        /// which BuildingConstructionSystem_Finish reads as a destruction (refund and removal) and
        /// the inspector as a cancelled construction.
        /// </summary>
        private const ulong TimerPausedFlag = EntityTagBits.DECONSTRUCTING;
    }
}
