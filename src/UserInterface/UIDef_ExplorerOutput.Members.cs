/*
 * Adds a private EZInterWorld field to the explorer output class.
 */
using Components;

namespace UserInterface
{
    public partial class UIDef_ExplorerOutput
    {
        private EZInterWorld interWorld;
    }
}
