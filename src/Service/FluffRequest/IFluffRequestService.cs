using Framework.Services;
using Generator;
using Components;
using UnityEngine;

namespace Service.FluffRequest;

[EZService]
public interface IFluffRequestService : IService
{
    /// <summary>
    /// Every later call is scoped by zoneID, so the zones need to be set up here before any request
    /// is made.
    /// </summary>
    void Setup(int zoneCount);

    /// <summary>
    /// Requests some building fluff for a settler.
    /// The outcome may also be "no" because no settler
    /// can be supplied.
    /// </summary>
    /// <param name="zoneID">The zone ID of the origin of the request</param>
    /// <param name="requestingEntity">The entity requesting the fluff</param>
    /// <param name="targetPosition">The origin of the request, to determine a fitting response</param>
    /// <param name="requestType">The type of the builting fluff to look out for in responses</param>
    /// <param name="data">Additional request data</param>
    /// <returns>-1 if <paramref name="zoneID"/> has no building fluff engines OR if the <see cref="FluffRequestComponent.BuildingFluffRequest.requiredSkillTag"/> wasn't found</returns>
    int RequestBuildingFluff(
        int zoneID,
        int requestingEntity,
        Vector3 targetPosition,
        int targetEntity,
        FluffRequestComponent.FluffRequestType requestType,
        int data = 0);

    /// <summary>
    /// Unlike RequestBuildingFluff, failure is a false result, not -1, and the request is filled by
    /// ref instead of an id being returned.
    /// </summary>
    bool RequestBuildingFluffImmediate(
        int zoneID,
        int requestingEntity,
        Vector3 targetPosition,
        int targetEntity,
        FluffRequestComponent.FluffRequestType requestType,
        int data,
        ref FluffRequestComponent.BuildingFluffRequest request);

    /// <summary>
    /// Request ids start at 1, so 0 never names a request here.
    /// </summary>
    void DeleteBuildingFluffRequest(int zoneID, int requestID);

    /// <summary>
    /// Retrieves a request starting from the newest.
    /// </summary>
    /// <param name="zoneID">The current zone ID</param>
    /// <param name="request"></param>
    /// <returns>True if a request has been returned. False otherwise</returns>
    bool GetRequest(int zoneID, ref FluffRequestComponent.BuildingFluffRequest request);

    /// <summary>
    /// Retrieves a request with the given ID.
    /// <br/>
    /// Requests start their request ID with 1, so make sure to supply a valid request.
    /// <br/><b>REQUESTID = 0 is INVALID!</b>
    /// </summary>
    /// <param name="zoneID">The current zone ID</param>
    /// <param name="requestID">The ID of the request to retrieve.</param>
    /// <param name="request"></param>
    /// <returns>True if a request has been returned. False otherwise</returns>
    bool GetRequest(int zoneID, int requestID, ref FluffRequestComponent.BuildingFluffRequest request);

    /// <summary>
    /// requestID follows GetRequest's rule, so 0 is invalid; the same ids are used for
    /// FinishRequest.
    /// </summary>
    void AcceptRequest(int zoneID, int requestID, int entity);

    /// <summary>
    /// Use the zoneID, requestID and entity given to AcceptRequest for this request.
    /// </summary>
    void FinishRequest(int zoneID, int requestID, int entity);
}
