/*
 * Declares production tracking keyed by resource ID and an identifier object. Callers register
 * interest, report production either singly or as arrays, read amounts back, and drop one request
 * or all of theirs.
 */
using Framework.Services;
using Generator;

namespace Service.ResourceProductionInfo
{

    [EZService]
    public interface IResourceProductionInfoService : IService
    {
        /// <summary>
        /// Requests begin listening to resources having been produced.
        /// </summary>
        /// <returns></returns>
        bool RequestResourceProductionTracking(int resId, object identifier);
        void DeleteTrackingRequest(int resId, object identifier);
        void DeleteAllTrackingRequests(object identifier);
        void ResourceProduced(global::Data.ResourceAmount resourceAmount);
        void ResourcesProduced(global::Data.ResourceAmount[] resourceAmount);
        int GetProducedResourceAmount(int resId, object identifier);
    }
}
