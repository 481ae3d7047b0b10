/*
 * Adds a field to the warnings world view that holds the current zone's EZEcsWorld.
 */
using Components;

namespace UserInterface
{
    public partial class UIWorldView_Warnings
    {
        private EZEcsWorld currentZoneWorld;
    }
}
