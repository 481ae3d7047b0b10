/*
 * Adds a private EZInterWorld field to the vehicle toggle element.
 */
using Components;

namespace UserInterface
{
    public partial class UIVehicleToggle
    {
        private EZInterWorld interWorld;
    }
}
