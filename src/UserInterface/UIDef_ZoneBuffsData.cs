using Components;

namespace UserInterface
{
    /// <summary>
    /// Data of the zone buff list of a building (UIDef_ZoneBuffs).
    /// </summary>
    public class UIDef_ZoneBuffsData
    {
        public int entity;
        public EZEcsWorld zoneWorld;
    }
}
