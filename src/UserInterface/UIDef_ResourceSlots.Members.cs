
/*
 * Adds a private EZEcsWorld field to the resource slots class.
 */
namespace UserInterface
{
    public partial class UIDef_ResourceSlots
    {
        private Components.EZEcsWorld world;
    }
}
