using Framework.Services;
using Generator;
using Pathfinding;
using Components;
using Service.Data;
using Service.Expedition;
using Service.POI;
using UnityEngine;

namespace Service.ExpeditionPathfinding;

[EZService]
public interface IExpeditionPathfindingService : IService
{
    public void AddExpeditionPOIGraph(ExpeditionMetaData expeditionMetaData);
    public void AddPermanentPOIGraphs();
    public void SpawnSubNavMeshCuts(ActiveExpedition activeExpedition);
    public void SpawnVehicleCut(ActiveExpedition activeExpedition);
    public void SpawnNodeLinks(ActiveExpedition activeExpedition);
    public void SetNodeLinkEnabled(int nodeLinkID, bool enabled);

    public void SetNavmeshCutEnabled(int navmeshCutID, bool enabled);

    void LoadAllWalkableInteractableGraphs(ActiveExpedition activeExpedition);

    /// <summary>
    /// Removal needs both interactableId and navGraphID, so keep the graph index after loading.
    /// </summary>
    void LoadSingleWalkableInteractableGraph(ActiveExpedition activeExpedition, string interactableId, byte[] graphData);

    void RemoveWalkableInteractableGraph(ActiveExpedition activeExpedition, string interactableId, int navGraphID);

    void MoveNavmeshCut(int navmeshCutID, Vector3 targetPosition, Quaternion targetRotation);

    /// <summary>
    /// RecastGraph comes from the A* Pathfinding Project; the next overload finds the graph by
    /// index instead.
    /// </summary>
    void PositionRecastGraph(RecastGraph recastGraph, Vector3 targetPosition, Quaternion targetRotation, Vector3 initialForcedBoundsCenter);

    void PositionRecastGraph(int movingRecastGraphIndex, Vector3 targetPosition, Quaternion targetRotation, Vector3 initialForcedBoundsCenter);

    void MoveAutoLinks(System.Collections.Generic.List<int> autoLinks, string parent, ActiveExpedition activeExpedition, Vector3 position, Quaternion rotation);

    void OnExpeditionEnter();

    void OnExpeditionExit(ExpeditionMetaData expeditionMetaData);

    void AddPermanentPOIGraph(ExpeditionMetaData expeditionMetaData);

    /// <summary>
    /// graphIndex is the same kind of index that RemoveWalkableInteractableGraph takes as
    /// navGraphID.
    /// </summary>
    public bool IsEntityOnGraph(int entity, int graphIndex);

    /// <summary>
    /// Retreives the specified entity's preferred destination point for pathfinding.
    /// </summary>
    /// <param name="interactableEntity">The entity of the interactable whose destination to retrieve</param>
    /// <param name="interactable">The POIInteractableComponent of the countainer POIInteractable which contains this entity</param>
    /// <param name="unitPosition">The current position of the unit in the scene. Serves as project point for closest point projection in case a project mode is set</param>
    /// <param name="targetBounds">Optional, the target's bounds if it has one, for scaled agent radius</param>
    /// <returns>The prefered destination for pathfinding</returns>
    Vector3 GetInteractableDestination(int interactableEntity, POIInteractableComponent interactable, Vector3 unitPosition, out Bounds? targetBounds);
}
