namespace UserInterface
{
    /// <summary>
    /// An element inside a tooltip that shows a short tooltip of its own while hovered.
    /// </summary>
    public interface ITooltipShort
    {
        /// <summary>
        /// The localization hash of the short tooltip's text.
        /// </summary>
        int GetLocaHash();
    }
}
