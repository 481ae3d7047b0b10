
/*
 * Adds a field to the production analytics world UI that holds a zone's EZEcsWorld.
 */
namespace UserInterface
{
    public partial class WorldUI_Analytics_Production
    {
        private Components.EZEcsWorld zoneWorld;
    }
}
