/*
 * Adds a field to the statistics view that holds the current zone's EZEcsWorld.
 */
using Components;

namespace UserInterface
{
    public partial class UIView_Statistics
    {
        private EZEcsWorld currentZoneWorld;
    }
}
