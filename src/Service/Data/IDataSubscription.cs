using Components;

namespace Service.Data;

/// <summary>
/// A subscription to an entity that the DataWatchComponent of the entity keeps: the data watch
/// system runs it when the entity changed, the entity manager tells it about created and removed
/// components and about the end of the entity.
/// </summary>
public interface IDataSubscription : IUnsubscribable
{
    object Owner { get; }

    /// <summary>
    /// Unsubscribed; the data watch skips it until it is swept out of the watch.
    /// </summary>
    bool IsMarkedForDestruction { get; }

    /// <summary>
    /// Sets bits of the subscription state, such as the DataWatchUpdateFlags.
    /// </summary>
    void _SetStateBits(int bits);
    void _UnsetStateBits(int bits);

    /// <summary>
    /// Runs the callbacks for the changes of the entity; true when one ran.
    /// </summary>
    bool _CheckForChangesAndTrigger(ref DirtyComponent dirtyComponent);

    /// <summary>
    /// The watched entity or component goes away.
    /// </summary>
    void _TriggerDestructionCallback();
}
