/*
 * Triggerable data that reports dirtiness and shares one static data service.
 */
namespace Service.Data;

public interface IObservableData : ITriggerable
{
    public static IDataService dataservice;
    bool IsDirty { get; }
}
