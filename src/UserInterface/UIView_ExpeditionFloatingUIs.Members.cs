/*
 * Adds a private EZInterWorld field to the expedition floating UIs view.
 */
using Components;

namespace UserInterface
{
    public partial class UIView_ExpeditionFloatingUIs
    {
        private EZInterWorld interWorld;
    }
}
