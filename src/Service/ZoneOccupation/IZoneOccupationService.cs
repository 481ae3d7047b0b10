using Framework.Services;
using Generator;

namespace Service.ZoneOccupation
{
    /// <summary>
    /// The mode in which the player picks where a unit lands to take over a zone.
    /// </summary>
    [EZService]
    public interface IZoneOccupationService : IService
    {
        /// <summary>
        /// Starts the mode for the zone, with the unit the occupation comes from.
        /// </summary>
        void StartZoneOccupationMode(int zoneID, int fromEntity);
        void CancelOccupationMode();
        bool IsZoneOccupationModeActive();
    }
}
