namespace Service.ZoneSpecialization;

using Framework.Services;
using global::Generator;
using Service.Data;

/// <summary>
/// Counts per zone how much of every specialization the zone has.
/// </summary>
[EZService]
public interface IZoneSpecializationService : IService
{
    void Setup(int zoneCount);
    void ChangeSpecializationAmount(int zoneID, int specialization, int amount);
    /// <summary>
    /// The amounts of the zone, indexed by the specialization's position in its enum.
    /// </summary>
    ObservableData<int[]> GetObservableSpecializationAmountForZoneID(int zoneID);
    int[] GetThresholdsForSpecialization(int specialization);
}
