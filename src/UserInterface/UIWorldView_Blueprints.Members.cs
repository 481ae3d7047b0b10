/*
 * Adds a field to the blueprints world view that holds the current zone's EZEcsWorld.
 */
using Components;

namespace UserInterface
{
    public partial class UIWorldView_Blueprints
    {
        private EZEcsWorld currentZoneWorld;
    }
}
