/*
 * Adds a private EZVegetationWorld field to the resource tooltip class.
 */
using Components;

namespace UserInterface
{
    public partial class UIDef_ResourceTooltip
    {
        private EZVegetationWorld vegetationWorld;
    }
}
