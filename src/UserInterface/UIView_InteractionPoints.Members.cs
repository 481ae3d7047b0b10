/*
 * Adds a private EZInterWorld field to the interaction points view.
 */
using Components;

namespace UserInterface
{
    public partial class UIView_InteractionPoints
    {
        private EZInterWorld interWorld;
    }
}
