/*
 * Adds a private EZInterWorld field to the selectable vehicle element.
 */
using Components;

namespace UserInterface
{
    public partial class UISelectableVehicle
    {
        private EZInterWorld interWorld;
    }
}
