/*
 * Declares a director service that is ticked with a frame delta and sized through InitServiceData
 * with sector and zone counts. It is also queried for tutorial state, the last catastrophe
 * location and a global radiation factor.
 */
using Framework.Services;
using Generator;

namespace Service.GameDirector
{
    [EZService]
    public interface IGameDirectorService: IService
    {
        void Tick(float deltaTime);

        void InitServiceData(int sectorCount, int zoneCount);
        bool IsTutorialActive();
        int GetLastCatastropheZone();
        int GetLastCatastropheSector();
        void ApplyGlobalRadiationFactor(float factor);
        /// <summary>
        /// Generic debug hook where the type argument selects what is fired; the single integer may
        /// be either a zone ID or a sector ID.
        /// </summary>
        void _DEBUG_Trigger<T>(int zoneOrSectorID);
        float GetCurrentGlobalRadiationFactor();
    }
}
