namespace GentlyUI.UIElements
{
    /// <summary>
    /// A pooled UI component: CreatePooledUICache runs once when the instance is created and stores
    /// its authored state, ResetPooledUI restores that state when the instance goes back to its
    /// pool.
    /// </summary>
    public interface IPooledUIResetter
    {
        void CreatePooledUICache();
        void ResetPooledUI();
    }

    /// <summary>
    /// Implemented by draggable elements that carry data to a drop zone.
    /// </summary>
    public interface IDragData<T>
    {
        T GetData();
    }
}
