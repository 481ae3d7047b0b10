namespace UserInterface
{
    /// <summary>
    /// Data of the window that sets a zone's storage limit for one resource.
    /// </summary>
    public class UIDef_SetResourceLimitForZoneData
    {
        public int zoneID;
        public int resourceID;
    }
}
