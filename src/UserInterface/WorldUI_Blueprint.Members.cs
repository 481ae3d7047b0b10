
/*
 * Adds a private EZEcsWorld field to the blueprint world UI.
 */
namespace UserInterface
{
    public partial class WorldUI_Blueprint
    {
        private Components.EZEcsWorld world;
    }
}
