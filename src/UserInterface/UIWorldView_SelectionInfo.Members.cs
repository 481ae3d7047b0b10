/*
 * Adds a private EZInterWorld field to the selection info world view.
 */
using Components;

namespace UserInterface
{
    public partial class UIWorldView_SelectionInfo
    {
        private EZInterWorld interWorld;
    }
}
