/*
 * Gives the info world view fields for the current zone's EZEcsWorld, an EZInterWorld and an
 * EZMiscWorld.
 */
using Components;

namespace UserInterface
{
    public partial class UIWorldView_Infos
    {
        private Components.EZEcsWorld currentZoneWorld;
        private EZInterWorld interWorld;
        private EZMiscWorld miscWorld;
    }
}
