namespace GentlyUI.ModularUI
{
    /// <summary>
    /// Marks a component as a view: a screen panel that a canvas root opens and closes.
    /// </summary>
    public interface IUIView
    {
    }
}
