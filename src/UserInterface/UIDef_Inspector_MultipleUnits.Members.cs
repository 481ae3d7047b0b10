/*
 * Adds a private EZInterWorld field to the multiple-units inspector.
 */
using Components;

namespace UserInterface
{
    public partial class UIDef_Inspector_MultipleUnits
    {
        private EZInterWorld interWorld;
    }
}
