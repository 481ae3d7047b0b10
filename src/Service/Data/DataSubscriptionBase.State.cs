using Components;

namespace Service.Data
{
public abstract partial class DataSubscriptionBase
{
    // Bits of state besides the DataWatchUpdateFlags: a new subscription is active, Unsubscribe
    // marks it for destruction, _SetDestroyed leaves only the destroyed bit.
    private const int STATE_ACTIVE              = 1 << 0;
    private const int STATE_MARKEDFORDESTRUCTION = 1 << 1;
    private const int STATE_DESTROYED           = 1 << 2;

    public bool IsActive               => (state & STATE_ACTIVE) != 0;
    public bool IsMarkedForDestruction => (state & STATE_MARKEDFORDESTRUCTION) != 0;
    public bool IsDestroyed            => (state & STATE_DESTROYED) != 0;

    public void _SetStateBits(int bits)   { state |= bits; }
    public void _UnsetStateBits(int bits) { state &= ~bits; }

    /// <summary>
    /// Handles a created or removed component that the entity manager reported through the
    /// state bits; true when one was reported. Each report is handled once.
    /// </summary>
    public virtual bool _CheckForChangesAndTrigger(ref DirtyComponent dirtyComponent)
    {
        if ((state & DataWatchUpdateFlags.COMPONENT_COMPONENTDELETED) != 0)
        {
            _UnsetStateBits(DataWatchUpdateFlags.COMPONENT_COMPONENTDELETED);
            _TriggerDestructionCallback();
            return true;
        }

        if ((state & DataWatchUpdateFlags.COMPONENT_COMPONENTCREATED) != 0)
        {
            _UnsetStateBits(DataWatchUpdateFlags.COMPONENT_COMPONENTCREATED);
            _TriggerCreationCallback();
            return true;
        }

        return false;
    }
}
}
