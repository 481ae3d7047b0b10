namespace UserInterface
{
    /// <summary>
    /// What an entity tooltip describes; buildings get their own layout, units and everything
    /// else share the default one.
    /// </summary>
    public enum EntityTooltipType
    {
        Default,
        Building,
        Unit,
    }
}
