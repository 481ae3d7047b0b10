using Components;

namespace UserInterface
{
    /// <summary>
    /// Data of the inhabitants tooltip of a building.
    /// </summary>
    public class UIDef_InhabitantsTooltipData
    {
        public int entity;
        public EZEcsWorld zoneWorld;
    }
}
