/*
 * Adds a private EZInterWorld field to the minimap POIs class.
 */
using Components;

namespace UserInterface
{
    public partial class UIDef_Minimap_POIs
    {
        private EZInterWorld interWorld;
    }
}
