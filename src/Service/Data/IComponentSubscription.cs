/*
 * Data subscription that can also report whether it watches a component bitmask.
 */
namespace Service.Data;

public interface IComponentSubscription : IDataSubscription, IUnsubscribable
{
    bool IsWatchingComponent(int bitmaskIdx, ulong bitmask);
}
