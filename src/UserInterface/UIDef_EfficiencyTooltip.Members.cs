
/*
 * Adds a private field to the efficiency tooltip class that holds a zone's EZEcsWorld.
 */
namespace UserInterface
{
    public partial class UIDef_EfficiencyTooltip
    {
        private Components.EZEcsWorld zoneWorld;
    }
}
