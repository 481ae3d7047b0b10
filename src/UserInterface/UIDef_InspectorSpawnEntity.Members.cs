
/*
 * Adds a SpawnEntityComponent and its production progress output to the spawn entity inspector.
 */
namespace UserInterface
{
    public partial class UIDef_InspectorSpawnEntity
    {
        private Components.SpawnEntityComponent spawnEntityComponent;
        private UserInterface.UIProductionProgressOutput spawnProgress;
    }
}
