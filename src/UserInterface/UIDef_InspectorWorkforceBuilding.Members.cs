/*
 * Holds the workforce building inspector's worker and profession services, its WorkersComponent
 * and slider, a DeBuffComponent open to subclasses, and a housing buff flag.
 */
using Components;
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_InspectorWorkforceBuilding
    {
        [InjectService] private Service.Worker.IWorkerService workerService;
        [InjectService] private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;

        private WorkersComponent workersComponent;
        private UserInterface.UIWorkerAmountSlider workforceSlider;
        protected Components.DeBuffComponent debuffComponent;
        private bool hasHousingBuff;
    }
}
