
/*
 * Adds a field to the building warning world UI that holds a zone's EZEcsWorld.
 */
namespace UserInterface
{
    public partial class WorldUI_BuildingWarning
    {
        private Components.EZEcsWorld zoneWorld;
    }
}
