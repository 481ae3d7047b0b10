/*
 * Holds the destruction inspector's state: the construction inspector's fields without the path
 * highlighting, namely worker services, an entity id, workers, the slider and the progress output.
 */
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_InspectorDestruction
    {
        [InjectService] private Service.Worker.IWorkerService workerService;
        [InjectService] private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;

        private bool invertTimer;
        private int constructionEntity;
        private Components.WorkersComponent workersComponent;
        private UserInterface.UIWorkerAmountSlider workforceSlider;
        private UIToggableProgress progressOutput;
    }
}
