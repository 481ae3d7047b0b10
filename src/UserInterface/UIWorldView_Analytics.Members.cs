/*
 * Adds a field to the analytics world view that holds the current zone's EZEcsWorld.
 */
using Components;

namespace UserInterface
{
    public partial class UIWorldView_Analytics
    {
        private EZEcsWorld currentZoneWorld;
    }
}
