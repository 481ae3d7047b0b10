/*
 * Holds the construction inspector's services and state: an entity id and its WorkersComponent,
 * the workforce slider, the toggleable progress, int-keyed path renderers and a subscription
 * handle.
 */
using System.Collections.Generic;
using Framework.Services;

namespace UserInterface
{
    public partial class UIDef_InspectorConstruction
    {
        [InjectService] private Service.Worker.IWorkerService workerService;
        [InjectService] private Service.ZoneProfession.IZoneProfessionService zoneProfessionService;

        private bool invertTimer;
        private int constructionEntity;
        private Components.WorkersComponent workersComponent;
        private UserInterface.UIWorkerAmountSlider workforceSlider;
        private UIToggableProgress progressOutput;
        private Dictionary<int, UserInterface.UIPathRenderer> highlightedSettlers;
        /// <summary>
        /// Typed as IUnsubscribable, so the subscription can be ended through this one handle.
        /// </summary>
        private Service.Data.IUnsubscribable builderSubscription;
        [InjectService] private Service.UIPathRender.IUIPathRenderService pathRenderService;
    }
}
