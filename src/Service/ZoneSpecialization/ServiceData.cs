/*
 * Persisted per-zone specialization counts: one observable int array per zone, indexed by
 * specialization value.
 */
namespace Service.ZoneSpecialization;

using Service.Data;

[global::Generator.EZServiceData]
public class ServiceData
{
    public SpecializationAmount[] specializationAmounts;

    public class SpecializationAmount
    {
        public ObservableData<int[]> amounts;
    }
}
