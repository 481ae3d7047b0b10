/*
 * Lets the Odin serializer store event chain containers as string ids and rebuild them from those
 * ids through the asset service; the id written by CanReference is the decimal text that
 * TryResolveReference parses back.
 */
using OdinSerializer;
using Graph.EventGraph;
using Service.Asset;

namespace Service.EventService {
    public class EventChainStringReferenceResolver: IExternalStringReferenceResolver {
        private IAssetService assetService;
        public IExternalStringReferenceResolver NextResolver { get; set; }

        public EventChainStringReferenceResolver(IAssetService assetService) {
            this.assetService = assetService;
        }

        public bool TryResolveReference(string id, out object value) {
            // An id that is not numeric makes int.Parse throw instead of returning false.
            value = assetService.GetEventChainContainer(int.Parse(id));
            return value != null;
        }
        public bool CanReference(object value, out string id) {
            if (value is EventChainContainer) {
                id = ((EventChainContainer)value).id.ToString();
                return true;
            } else {
                id = null;
                return false;
            }
        }
    }
}
