
/*
 * Gives the pointer context base class a protected EZEcsWorld field that its subclasses can use.
 */
namespace UserInterface
{
    public partial class UIDef_PointerContext_Base
    {
        protected Components.EZEcsWorld world;
    }
}
