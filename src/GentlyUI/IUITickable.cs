namespace GentlyUI
{
    /// <summary>
    /// Something the UIManager ticks once per frame (components register themselves while enabled,
    /// definitions while they are alive).
    /// </summary>
    public interface IUITickable
    {
        void Tick(float unscaledDeltaTime);
    }

    /// <summary>
    /// A tickable that is ticked before the others, in ascending TickQueueIndex order.
    /// </summary>
    public interface IUITickablePriority
    {
        int TickQueueIndex { get; }
    }
}
