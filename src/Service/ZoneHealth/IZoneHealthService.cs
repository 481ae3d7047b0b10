using Data;
using Framework.Services;
using Generator;
using Service.Data;

namespace Service.ZoneHealth
{
    /// <summary>
    /// The health of every zone, from 0 to 1: a base value, the target it gives together with
    /// radiation and notifications, and the current value that follows the target over time.
    /// </summary>
    [EZService]
    public interface IZoneHealthService : IService
    {
        void InitZones(int zoneCount);
        void Tick(float deltaTime);
        void ResetHealth(int zoneID);

        float GetBaseHealth(int zoneID);
        void SetBaseHealth(int zoneID, float value);
        float GetTargetHealth(int zoneID);
        ObservableData<float> GetTargetHealthObservable(int zoneID);
        float GetCurrentHealth(int zoneID);
        ObservableData<float> GetCurrentHealthObservable(int zoneID);
        /// <summary>
        /// Adds the value to the current health at once.
        /// </summary>
        void ChangeCurrentHealth(int zoneID, float value);

        float GetHealthBuffForRadiationStrength(RadiationStrength strength);
        void TriggerSickness(int zoneID, float delay, float duration);
    }
}
