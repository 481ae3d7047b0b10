namespace UserInterface
{
    /// <summary>
    /// Data of the key indicators of a zone (UIDef_ZoneKeyIndicators).
    /// </summary>
    public class UIDef_ZoneKeyIndicatorsData
    {
        public int zoneID;
        public bool showIcons;
    }
}
