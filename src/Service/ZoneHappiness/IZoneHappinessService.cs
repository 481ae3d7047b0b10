using Data;
using Framework.Services;
using Generator;
using Service.Data;

namespace Service.ZoneHappiness
{
    /// <summary>
    /// The happiness of every zone, from 0 to 1: a base value, the target it gives together with
    /// radiation and notifications, and the current value that follows the target over time.
    /// </summary>
    [EZService]
    public interface IZoneHappinessService : IService
    {
        void InitZones(int zoneCount);
        void Tick(float deltaTime);
        void ResetHappiness(int zoneID);

        float GetBaseHappiness(int zoneID);
        void SetBaseHappiness(int zoneID, float value);
        float GetTargetHappiness(int zoneID);
        ObservableData<float> GetTargetHappinessObservable(int zoneID);
        float GetCurrentHappiness(int zoneID);
        ObservableData<float> GetCurrentHappinessObservable(int zoneID);
        /// <summary>
        /// Adds the value to the current happiness at once.
        /// </summary>
        void ChangeCurrentHappiness(int zoneID, float value);

        float GetHappinessBuffForRadiationStrength(RadiationStrength strength);
    }
}
