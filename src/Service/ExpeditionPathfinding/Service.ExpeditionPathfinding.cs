/*
 * Manages the navigation data for one expedition at a time and for the point-of-interest graphs
 * kept across a session. Recast graphs are loaded from serialized POI data and placed at their
 * owning entity's transform. Navmesh cuts and node links are built as GameObjects and stored under
 * IDs from two counters, which `OnExpeditionEnter` resets. Graphs, cuts and links made during an
 * expedition go into three dictionaries, and `OnExpeditionExit` removes or destroys all of them.
 * `AddExpeditionPOIGraph` sets `currentPOINavGraph`, which the sub-cut spawning and entry-point
 * code read, so it has to run before them. Permanent POI graphs are listed in `permanentNavGraphs`
 * so that leaving the session can remove them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Components;
using Framework.Services;
using Generator;
using Pathfinding;
using Service.POI;
using SharedData.Data.Expeditions;
using UnityEngine;

namespace Service.ExpeditionPathfinding
{
    public class ExpeditionPathfindingServiceImpl : IExpeditionPathfindingService
    {
        [InjectService] private Pathfinding.IPathfindingService pathfindingService;
        [InjectService] private EntityManager.IEntityManagerService entityManager;
        [InjectService] private POI.IPOIService poiService;
        
        /// <summary>
        /// Largest distance, in world units, between an entity and the nearest point on a graph for
        /// `IsEntityOnGraph` to count it as on that graph. It is compared squared, so the real
        /// limit is 0.01 on squared distances.
        /// </summary>
        const float MAX_DISTANCE_TO_BE_ON_NODE = 0.1f;

        /// <summary>
        /// Post-increment allocator: each read returns the current counter and then advances it, so
        /// after a reset the first cut gets 0 and the next gets 1. Reading it only for logging
        /// would still use up an ID.
        /// </summary>
        private int CurrentNavmeshCutID
        {
            get
            {
                int temp = currentNavmeshCutID;
                currentNavmeshCutID++;
                return temp;
            }
        }
        
        /// <summary>
        /// Same post-increment allocator as the cut IDs, but for the `nodeLinkIDs` keys. It
        /// restarts at 0 on each `OnExpeditionEnter`.
        /// </summary>
        private int CurrentNodeLinkID
        {
            get
            {
                int temp = currentNodeLinkID;
                currentNodeLinkID++;
                return temp;
            }
        }

        /// <summary>
        /// The non-permanent POI graph of the running expedition. The sub navmesh cuts take their
        /// graph mask from it, and it is the graph entry-point ends snap to in
        /// `GetRelativeEntryPointEnd`.
        /// </summary>
        RecastGraph currentPOINavGraph;
        /// <summary>
        /// Keyed by graph index. Holds the expedition POI graph and the walkable interactable
        /// graphs, but not the permanent graphs, which are tracked by index in
        /// `permanentNavGraphs`.
        /// </summary>
        Dictionary<int, NavGraph> navGraphIndices;
        List<int> permanentNavGraphs;
        
        /// <summary>
        /// Keys are service-local IDs from `CurrentNodeLinkID`, not graph indices. These
        /// dictionaries are created only in `OnExpeditionEnter`, so they are null until it runs.
        /// </summary>
        Dictionary<int, NodeLink2> nodeLinkIDs;
        Dictionary<int, NavmeshCut> navmeshCutIDs;

        int currentNavmeshCutID;
        int currentNodeLinkID;
        
        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        /// <summary>
        /// Removes the permanent graphs by index through the pathfinding service. The list itself
        /// is replaced on the next `OnNewSession` or save load.
        /// </summary>
        public void OnExitSession()
        {
            for (int i = 0, count = permanentNavGraphs.Count; i < count; i++)
            {
                pathfindingService.RemoveNavGraph(permanentNavGraphs[i]);
            }
        }

        public void OnNewSession()
        {
            // Fresh list per session, so graph indices from an earlier session are not carried
            // over.
            permanentNavGraphs = new List<int>();
        }

        public void OnQuit()
        {
            
        }

        public async Task OnSaveGameLoaded()
        {
            // A loaded save starts with no permanent graphs recorded here, matching
            // `OnNewSession`.
            permanentNavGraphs = new List<int>();
            await Task.Yield();
        }

        public void AddExpeditionPOIGraph(ExpeditionMetaData expeditionMetaData)
        {
            // The permanent copy of this POI is removed first, so its graph and its anchor
            // connections are not live beside the expedition graph. `OnExpeditionExit` puts it
            // back if the metadata asks for it.
            RemovePermanentPOIGraph(expeditionMetaData);
            (RecastGraph recastGraph, int graphIndex) = AddPOIGraph(expeditionMetaData, false);
            // `Dictionary.Add` throws if this graph index is already a key, so each index can be
            // registered only once per expedition.
            navGraphIndices.Add(graphIndex, recastGraph);
            currentPOINavGraph = recastGraph;
            // The expedition graph mask is replaced with just this graph. Walkable interactable
            // graphs are added to it later through the additive update.
            pathfindingService.SetExpeditionGraphMask(GraphMask.FromGraph(currentPOINavGraph));
            
            // Must follow the assignment of `currentPOINavGraph`, because the cut is sized and
            // placed from that graph's forced bounds.
            AddPOINavmeshCut(entityManager.GetInterWorld().GetTransformComponent(expeditionMetaData.entity));
        }

        public void AddPermanentPOIGraphs()
        {
            List<ExpeditionMetaData> visiblePOIs = poiService.GetAllPOIs();
            for (int i = 0, count = visiblePOIs.Count; i < count; i++)
            {
                ExpeditionMetaData metaData = visiblePOIs[i];
                // Only POIs flagged to keep their main graph for the session get a permanent
                // graph. The others get a graph only while their expedition is active.
                if (metaData.keepMainNavGraphInSession)
                {
                    AddPermanentPOIGraph(metaData);
                }
            }
        }

        public void SpawnSubNavMeshCuts(Service.Expedition.ActiveExpedition activeExpedition)
        {
            ExpeditionMetaData expeditionMetaData = activeExpedition.expeditionMetaData;
            Components.EZInterWorld interWorld = entityManager.GetInterWorld();
            // Every sub cut carves only the current POI graph, so `AddExpeditionPOIGraph` must
            // have run first.
            GraphMask graphMask = GraphMask.FromGraph(currentPOINavGraph);
            
            // Only direct children of the ruin visual parent are looked at. Children without an
            // interactable component, or whose interactable ID has no cut data, are skipped.
            List<int> entitiesInRuinVisuals = interWorld.GetRuinVisualParentComponent(expeditionMetaData.entity).children;
            
            for (int i = 0, count = entitiesInRuinVisuals.Count; i < count; i++)
            {
                int entity = entitiesInRuinVisuals[i];
                if (!interWorld.HasPOIInteractableComponent(entity))
                {
                    continue;
                }

                ref POIInteractableComponent interactableComponent = ref interWorld.GetPOIInteractableComponent(entity);
                NavmeshCutData? navmeshCutData = expeditionMetaData.GetNavmeshCutData(interactableComponent.interactableID);

                if (navmeshCutData == null)
                {
                    continue;
                }

                TransformComponent transformComponent = interWorld.GetTransformComponent(entity);

                GameObject navmeshCutGameObject = new GameObject(interactableComponent.interactableID + "_NavMeshCut");
                Transform navmeshCutTransform = navmeshCutGameObject.transform;
                
                navmeshCutTransform.position = transformComponent._position;
                navmeshCutTransform.rotation = transformComponent._rotation;
                // The scale comes from the cut data's `parentScale`, not from the entity
                // transform. With `useRotationAndScale` set, it scales the rectangle and height.
                navmeshCutTransform.localScale = navmeshCutData.Value.parentScale;

                NavmeshCut navmeshCutComponent = navmeshCutGameObject.AddComponent<NavmeshCut>();
                // The cut is kept disabled while its shape and mask are set, and enabled only once
                // it is fully configured below.
                navmeshCutComponent.enabled = false;
                                    
                navmeshCutComponent.height = navmeshCutData.Value.height;
                navmeshCutComponent.center = navmeshCutData.Value.center;
                navmeshCutComponent.rectangleSize = navmeshCutData.Value.rectangleSize;
                navmeshCutComponent.useRotationAndScale = navmeshCutData.Value.useRotationAndScale;
                                
                navmeshCutComponent.graphMask = graphMask;
                                
                // Disable navmesh cut if entity is already interacted with
                navmeshCutComponent.enabled = !interWorld.HasTagAll(entity, (uint)Tags.INTERACTED);
                // Each entity can hold only one cut in `navmeshCutIDPerEntity`. Calling this twice
                // for the same expedition throws on the second `Add`.
                int navmeshCutID = CurrentNavmeshCutID;
                navmeshCutIDs.Add(navmeshCutID, navmeshCutComponent);
                activeExpedition.navmeshCutIDPerEntity.Add(entity, navmeshCutID);
            }
        }

        public void SpawnVehicleCut(Service.Expedition.ActiveExpedition activeExpedition)
        {
            Components.EZInterWorld interWorld = entityManager.GetInterWorld();            
            // The cut box is built from the render bounds size. For example, bounds of 4×2×6 give
            // a 4×6 rectangle that is 2 high, centred on the vehicle transform.
            Bounds renderBounds = interWorld.GetRenderComponent(activeExpedition.vehicle).bounds;
            TransformComponent transformComponent = interWorld.GetTransformComponent(activeExpedition.vehicle);

            GameObject gameObject = new GameObject("ExpeditionVehicleCut")
            {
                transform =
                {
                    position = transformComponent._position,
                    rotation = transformComponent._rotation
                }
            };
                        
            NavmeshCut navmeshCutComponent = gameObject.AddComponent<NavmeshCut>();            
            navmeshCutComponent.enabled = false;
            navmeshCutComponent.center = Vector3.zero;
            navmeshCutComponent.height = renderBounds.size.y;
            navmeshCutComponent.rectangleSize = new Vector2(renderBounds.size.x, renderBounds.size.z);
            navmeshCutComponent.useRotationAndScale = true;
            // This cut is masked to all expedition graphs, unlike the sub cuts, which affect only
            // the current POI graph.
            navmeshCutComponent.graphMask = pathfindingService._ToGraphMask(Pathfinding.GraphsToConsider.Expeditions);
            navmeshCutComponent.enabled = true;
            
            int navmeshCutID = CurrentNavmeshCutID;
            navmeshCutIDs.Add(navmeshCutID, navmeshCutComponent);
            // The vehicle shares the per-entity cut map with the ruin entities, so
            // `MoveNavmeshCut` can later move it by the ID found here.
            activeExpedition.navmeshCutIDPerEntity.Add(activeExpedition.vehicle, navmeshCutID);
        }

        public void SpawnNodeLinks(Service.Expedition.ActiveExpedition activeExpedition)
        {
            ExpeditionMetaData expeditionMetaData = activeExpedition.expeditionMetaData;
            List<NodeLinkData> nodeLinksDatas = expeditionMetaData.ingamePOISet.nodeLinks;

            for (int i = 0, count = nodeLinksDatas.Count; i < count; i++)
            {
                NodeLinkData nodeLinkData = nodeLinksDatas[i];
                // Plain node links are named by their list index, and interactable links by an
                // underscore-prefixed interactable ID, which keeps the two kinds apart in the
                // hierarchy.
                SpawnNodeLink(nodeLinkData, expeditionMetaData.entity, true, $"{i}");
            }

            foreach ((string interactableId, NodeLinkData nodeLinkData) in expeditionMetaData.ingamePOISet.interactableNodeLinks)
            {
                SpawnInteractableNodeLink(nodeLinkData, interactableId, activeExpedition);
            }
        }

        /// <summary>
        /// Disabling only deactivates the GameObject. Enabling also queues `OnPostScan` as an A*
        /// work item, so the link is reconnected at a point where graphs may be changed.
        /// </summary>
        public void SetNodeLinkEnabled(int nodeLinkID, bool enabled)
        {
            // Node links are still scanned, even when disabled, as long as SetEnabled is not called again
            // This avoid creating (dis)connections when not needed.
            // Because it will still be scanned on a ForceUpdate, we pre-emptively ensure an update is performed to avoid weird behavior
            pathfindingService.ForceNavGraphUpdate();
            
            NodeLink2 nodeLink = nodeLinkIDs[nodeLinkID];
            // The affected graphs are reset to the expedition mask each time, so a link re-enabled
            // after walkable graphs were added or removed targets the current set.
            nodeLink.graphsToAffect = pathfindingService._ToGraphMask(Pathfinding.GraphsToConsider.Expeditions);
            nodeLink.gameObject.SetActive(enabled);

            if (enabled)
            {
                AstarPath.active.AddWorkItem(new AstarWorkItem((bool _) =>
                {
                    ((GraphModifier)nodeLink).OnPostScan();
                    return true;
                }));
            }
        }

        public void SetNavmeshCutEnabled(int navmeshCutID, bool enabled)
        {
            navmeshCutIDs[navmeshCutID].enabled = enabled;
        }

        public void LoadAllWalkableInteractableGraphs(Service.Expedition.ActiveExpedition activeExpedition)
        {
            // One forced update before the whole batch, not once per graph, so pending graph
            // changes settle before new graphs are added.
            pathfindingService.ForceNavGraphUpdate();
            
            foreach ((string interactableId, byte[] reachableGraphData) in activeExpedition.expeditionMetaData.ingamePOISet.walkableInteractableGraphData)
            {
                LoadWalkableInteractableGraphs(activeExpedition, interactableId, reachableGraphData);
            }
        }

        public void LoadSingleWalkableInteractableGraph(Service.Expedition.ActiveExpedition activeExpedition, string interactableId, byte[] graphData)
        {
            pathfindingService.ForceNavGraphUpdate();

            LoadWalkableInteractableGraphs(activeExpedition, interactableId, graphData);
        }

        public void RemoveWalkableInteractableGraph(Service.Expedition.ActiveExpedition activeExpedition, string interactableId, int navGraphID)
        {
            // The indexer throws if the ID is not registered. If the pathfinding service refuses
            // the removal, the method returns early and leaves every reference untouched.
            NavGraph navGraph = navGraphIndices[navGraphID];
            if (!pathfindingService.RemoveNavGraph(navGraph))
            {
                return;
            }
            
            // Remove references
            activeExpedition.recastGraphIndexPerInteractable.Remove(interactableId);
            navGraphIndices.Remove(navGraphID);
            
            activeExpedition.initialForcedBoundsCenterPerGraphIndex.Remove(navGraphID);
            
            
            // The auto-created links are disabled, not destroyed, and their IDs stay in the
            // per-interactable list. A later load of the same graph finds them by index and moves
            // and reactivates them instead of spawning new ones.
            if (activeExpedition.autoCreatedNodeLinkIDsPerWalkableInteractable.TryGetValue(interactableId, out List<int> autoCreatedNodeLinkIDs))
            {
                for (int i = 0, count = autoCreatedNodeLinkIDs.Count; i < count; i++)
                {
                    SetNodeLinkEnabled(autoCreatedNodeLinkIDs[i], false);
                }
            }
        }

        public void MoveNavmeshCut(int navmeshCutID, Vector3 targetPosition, Quaternion targetRotation)
        {
            Transform navMeshTransform = navmeshCutIDs[navmeshCutID].transform;
            
            navMeshTransform.position = targetPosition;            
            navMeshTransform.rotation = targetRotation;
        }

        /// <summary>
        /// `initialForcedBoundsCenter` is the centre in the graph's unplaced frame. It is rotated
        /// and then offset, so placing it again with a new transform does not build on an earlier
        /// move. For example, a centre of (1,0,0), a 90° yaw and a position of (10,0,0) give
        /// (10,0,-1).
        /// </summary>
        public void PositionRecastGraph(RecastGraph recastGraph, Vector3 targetPosition, Quaternion targetRotation, Vector3 initialForcedBoundsCenter)
        {
            recastGraph.forcedBoundsCenter = targetRotation * initialForcedBoundsCenter;
            recastGraph.forcedBoundsCenter += targetPosition;

            recastGraph.rotation = targetRotation.eulerAngles;
            
            // Setting the bounds and rotation alone does not move the already built nodes. The
            // transform is recomputed and the existing nodes are moved to it.
            global::Pathfinding.Util.GraphTransform graphTransform = recastGraph.CalculateTransform();
            recastGraph.RelocateNodes(graphTransform);
        }

        public void PositionRecastGraph(int movingRecastGraphIndex, Vector3 targetPosition, Quaternion targetRotation, Vector3 initialForcedBoundsCenter)
        {
            // Only indices registered in this expedition's dictionary can be found here, which
            // means the POI graph or a walkable graph. The cast assumes a recast graph.
            RecastGraph recastGraph = (RecastGraph) navGraphIndices[movingRecastGraphIndex];
            
            PositionRecastGraph(recastGraph, targetPosition, targetRotation, initialForcedBoundsCenter);
        }

        public void MoveAutoLinks(List<int> autoLinks, string parent, Service.Expedition.ActiveExpedition activeExpedition, Vector3 position, Quaternion rotation)
        {
            // Node links are still scanned, even when disabled, as long as SetEnabled is not called again
            // This avoid creating (dis)connections when not needed.
            // Because it will still be scanned on a ForceUpdate, we pre-emptively ensure an update is performed to avoid weird behavior
            pathfindingService.ForceNavGraphUpdate();
            
            // `autoLinks[i]` is paired with the i-th entry point of `parent` by position, so the
            // two lists must line up in order. An entry point list shorter than `autoLinks`
            // throws.
            int parentEntity = activeExpedition.expeditionMetaData.GetEntityByInteractableID(parent);
            for (int i1 = 0, count1 = autoLinks.Count; i1 < count1; i1++)
            {
                NodeLink2 linkComponent = nodeLinkIDs[autoLinks[i1]];
                Vector3 entryPoint = activeExpedition.expeditionMetaData.ingamePOISet.walkableInteractableEntryPoints[parent][i1];

                Vector3 end = GetRelativeEntryPointEnd(entryPoint, position, rotation);
                
                // Parent rotation is not applied to the link start, because
                // `GetRelativeEntryPointEnd` already returns a world-space offset for the end.
                MoveNodeLink(linkComponent, new NodeLinkData(entryPoint, end, true, parent), parentEntity, false);
            }
        }

        public void OnExpeditionEnter()
        {
            // New dictionaries and counters per expedition. IDs from an earlier expedition are
            // never looked up again after this point.
            navGraphIndices = new Dictionary<int, NavGraph>();
            nodeLinkIDs = new Dictionary<int, NodeLink2>();
            navmeshCutIDs = new Dictionary<int, NavmeshCut>();
            
            currentNodeLinkID = 0;
            currentNavmeshCutID = 0;
        }

        public void OnExpeditionExit(ExpeditionMetaData expeditionMetaData)
        {
            // Destroy spawned ingame navmesh graphs
            foreach (NavGraph navGraph in navGraphIndices.Values)
            {
                // This removes the expedition POI graph and any walkable graphs still registered.
                // Permanent graphs are not in this dictionary and stay.
                pathfindingService.RemoveNavGraph(navGraph);
            }

            // Remove all MonoBehaviours
            foreach (NavmeshCut navmeshCut in navmeshCutIDs.Values)
            {
                // Destroying the GameObjects removes the cut and link components along with any
                // child end transforms.
                UnityEngine.Object.Destroy(navmeshCut.gameObject);
            }
            
            foreach (NodeLink2 nodeLink2 in nodeLinkIDs.Values)
            {
                UnityEngine.Object.Destroy(nodeLink2.gameObject);
            }

            // Rebuilds the permanent graph that `AddExpeditionPOIGraph` removed on entry, but only
            // if the metadata still has no permanent index.
            if (expeditionMetaData.keepMainNavGraphInSession && !expeditionMetaData.permanentGraphIndex.HasValue)
            {
                // If for whatever reason we started an expedition from a loaded save game the meta data is deserialized fresh each enter with a new graphIndex
                AddPermanentPOIGraph(expeditionMetaData);
            }
            // Graphs are updated before the connections are rebuilt, so reconnection sees the
            // graph set as it is after the removals and additions above.
            pathfindingService.ForceNavGraphUpdate();
            pathfindingService.ForceReconnectAllGraphConnections(true);
        }

        private void CreatePOIGraphConnection(ExpeditionMetaData expeditionMetaData, RecastGraph recastGraph)
        {
            // Connections from the POI to the main interworld navgraph
            EZInterWorld interWorld = entityManager.GetInterWorld();


            // One inter-graph connection per proximity anchor. Each anchor is snapped to its
            // nearest point on the POI graph first, so the connection starts on that graph.
            List<int> anchors = expeditionMetaData.proximityAnchors;
            for (int i = 0, count = anchors.Count; i < count; i++)
            {
                int anchorEntity = anchors[i];
                Vector3 anchorPos = interWorld.GetTransformComponent(anchorEntity)._position;
                anchorPos = pathfindingService.GetNearestPointOnGraph(anchorPos, recastGraph);
                        
                int interGraphConnectionId = pathfindingService.AddInterGraphConnection(anchorPos, recastGraph, false);
                        
                // The connection IDs are stored on the metadata so `RemovePermanentPOIGraph` can
                // take them down before removing the graph.
                expeditionMetaData.graphConnectionIds.Add(interGraphConnectionId);
            }
        }

        public void AddPermanentPOIGraph(ExpeditionMetaData expeditionMetaData)
        {
            (RecastGraph recastGraph, int graphIndex) = AddPOIGraph(expeditionMetaData, true);
            // Loaded from `permanentRecastGraphData`, which is a separate data set from the
            // expedition graph. The suffix makes it easy to tell apart by name.
            recastGraph.name += "_Permanent";
            
            // Added to the inter-graph mask so the main world pathfinding includes this graph,
            // unlike the expedition graph, which goes only in the expedition mask.
            pathfindingService.AddGraphToInterGraphMask(recastGraph);

            expeditionMetaData.permanentGraphIndex = graphIndex;
            // The same index is kept both on the metadata, so it can be removed per POI, and in
            // the session list, so `OnExitSession` can remove all of them.
            permanentNavGraphs.Add(graphIndex);

            CreatePOIGraphConnection(expeditionMetaData, recastGraph);
        }

        private void RemovePermanentPOIGraph(ExpeditionMetaData expeditionMetaData)
        {
            // Returns early when no permanent graph is recorded. The connection list is then left
            // as it is.
            if (!expeditionMetaData.permanentGraphIndex.HasValue)
            {
                return;
            }
                
            List<int> graphConnectionIds = expeditionMetaData.graphConnectionIds;
            for (int i = 0, count = graphConnectionIds.Count; i < count; i++)
            {
                pathfindingService.RemoveNodeLink(graphConnectionIds[i]);
            }
            graphConnectionIds.Clear();

            pathfindingService.RemoveNavGraph(expeditionMetaData.permanentGraphIndex.Value);
            permanentNavGraphs.Remove(expeditionMetaData.permanentGraphIndex.Value);
            // The index is cleared last, so `OnExpeditionExit` and later calls see that no
            // permanent graph exists.
            expeditionMetaData.permanentGraphIndex = null;
        }
        
        private (RecastGraph recastGraph, int graphIndex) AddPOIGraph(ExpeditionMetaData expeditionMetaData, bool permanent)
        {
            Components.EZInterWorld interworld = entityManager.GetInterWorld();
            TransformComponent transformComponent = interworld.GetTransformComponent(expeditionMetaData.entity);
            
            // Which serialized data is loaded depends on the flag. Either way the graph is then
            // placed at the POI entity's transform.
            RecastGraph recastGraph = pathfindingService.AddRecastGraph(permanent ? expeditionMetaData.ingamePOISet.permanentRecastGraphData : expeditionMetaData.ingamePOISet.recastGraphData);
            int graphIndex = pathfindingService.GetGraphIndex(recastGraph);
            // The loaded `forcedBoundsCenter` is passed as the initial centre, so the serialized
            // centre is taken to be in the POI's local frame.
            PositionRecastGraph(recastGraph, transformComponent._position, transformComponent._rotation, recastGraph.forcedBoundsCenter);

            return (recastGraph, graphIndex);
        }

        public bool IsEntityOnGraph(int entity, int graphIndex)
        {            
            Vector3 unitPosition = entityManager.GetInterWorld().GetTransformComponent(entity)._position;
            // Only graphs registered for this expedition can be checked. An index of a permanent
            // graph throws a `KeyNotFoundException`.
            NavGraph graph = navGraphIndices[graphIndex];
            // `NNConstraint.None` applies no filter, so the nearest node is returned whatever its
            // walkability. The distance check below decides the result.
            NNInfoInternal infoInternal = graph.GetNearest(unitPosition, NNConstraint.None);
                
            // Node is not walkable
            if (infoInternal.node == null)
            {
                return false;
            }
            
            // unit is not close to navmesh node
            return (infoInternal.clampedPosition - unitPosition).sqrMagnitude <= MAX_DISTANCE_TO_BE_ON_NODE * MAX_DISTANCE_TO_BE_ON_NODE;
        }

        public Vector3 GetInteractableDestination(int interactableEntity, POIInteractableComponent interactable, Vector3 unitPosition, out Bounds? targetBounds)
        {            
            Components.EZInterWorld interWorld = entityManager.GetInterWorld();
            TransformComponent ruinTransform = interWorld.GetTransformComponent(interactableEntity);
            // With no offsets, the world-space centre of the render bounds is returned, together
            // with those bounds. Otherwise `targetBounds` is null.
            if (interactable.interactionOffsets.Count <= 0)
            {
                // If there are no interaction offsets, just take the center of renderer bounds
                Bounds renderBounds = interWorld.GetRenderComponent(interactableEntity).bounds;
                renderBounds.center = ruinTransform.ConvertToWorldSpace(renderBounds.center);
                targetBounds = renderBounds;
                return renderBounds.center;
            }

            targetBounds = null;
            Vector3 targetPosition = ruinTransform.ConvertToWorldSpace(interactable.interactionOffsets[0]);
            float destinationDistancesq = (targetPosition - unitPosition).sqrMagnitude;

            // Candidates are compared by area on the expedition graphs, taking the unit's own area
            // as the reference.
            uint area = pathfindingService.GetArea(unitPosition, Pathfinding.GraphsToConsider.Expeditions, false);
            bool hasValidArea = pathfindingService.GetArea(targetPosition, Pathfinding.GraphsToConsider.Expeditions, false) == area;
            
            // Offset 0 is the fallback. Each later offset replaces the current target only if it
            // is in the unit's area and is either closer or replacing a target in another area.
            // For example, with A in another area at d²=4, B in the same area at d²=9 and C in the
            // same area at d²=1, the result is B and then C. If no offset shares the unit's area,
            // offset 0 is returned.
            for (int j = 1, interactionOffsetCount = interactable.interactionOffsets.Count; j < interactionOffsetCount; j++)
            {
                Vector3 interactionPosition = ruinTransform.ConvertToWorldSpace(interactable.interactionOffsets[j]);
                float sqrDistance = (interactionPosition - unitPosition).sqrMagnitude;

                uint interactableArea = pathfindingService.GetArea(interactionPosition, Pathfinding.GraphsToConsider.Expeditions, false);
                bool skipPosition = hasValidArea && sqrDistance >= destinationDistancesq;

                if (!skipPosition)
                {
                    if (interactableArea == area)
                    {
                        targetPosition = interactionPosition;
                        destinationDistancesq = sqrDistance;
                        hasValidArea = true;
                    }
                }
            }

            return targetPosition;
        }

        private void AddPOINavmeshCut(TransformComponent poiTransform)
        {
            RecastGraph recastGraph = currentPOINavGraph;
        
            // This cut affects the inter-world graph, not the POI graph. It carves out the POI
            // graph's footprint so the two graphs do not overlap.
            GraphMask graphMask = GraphMask.FromGraphName(pathfindingService.GetInterGraphName());
        
            float angleY = poiTransform._rotation.eulerAngles.y;
            GameObject navmeshCutGameObject = new GameObject("POINavMeshCut");

            navmeshCutGameObject.transform.position = recastGraph.forcedBoundsCenter;
            // Only the yaw of the POI is used, so a tilted POI still gets an upright cut box.
            navmeshCutGameObject.transform.rotation = Quaternion.Euler(0, angleY, 0);

            Vector3 recastGraphSize = recastGraph.forcedBoundsSize;
            NavmeshCut navmeshCutComponent = navmeshCutGameObject.AddComponent<NavmeshCut>();
            
            navmeshCutComponent.enabled = false;

            navmeshCutComponent.type = NavmeshCut.MeshType.Rectangle;
            navmeshCutComponent.useRotationAndScale = true;
            navmeshCutComponent.graphMask = graphMask;
            navmeshCutComponent.rectangleSize = new Vector2(recastGraphSize.x, recastGraphSize.z);
            navmeshCutComponent.height = recastGraphSize.y;
            
            navmeshCutComponent.enabled = true;
            
            // This ID is recorded only in this service's map, so the cut is removed only through
            // `OnExpeditionExit`.
            navmeshCutIDs.Add(CurrentNavmeshCutID, navmeshCutComponent);
        }

        private int SpawnInteractableNodeLink(NodeLinkData nodeLinkData, string nodeLinkInteractableId, Service.Expedition.ActiveExpedition activeExpedition)
        {
            ExpeditionMetaData expeditionMetaData = activeExpedition.expeditionMetaData;
            int nodeLinkId = SpawnNodeLink(nodeLinkData, expeditionMetaData.entity, true, $"_{nodeLinkInteractableId}");
            
            // groupId might be blank for single node links
            if (activeExpedition.interactableNodeLinkGroups.TryGetValue(nodeLinkData.groupId, out List<string> interactableNodeLinkGroup))
            {
                interactableNodeLinkGroup.Add(nodeLinkInteractableId);
            }
            else
            {
                activeExpedition.interactableNodeLinkGroups.Add(nodeLinkData.groupId, new List<string> { nodeLinkInteractableId });
            }

            // `Dictionary.Add` throws if the interactable already has a link registered.
            activeExpedition.interactableNodeLinkIDs.Add(nodeLinkInteractableId, nodeLinkId);

            return nodeLinkId;
        }

        private int SpawnNodeLink(NodeLinkData nodeLinkData, int parentEntity, bool useParentRotation, string customNaming = "")
        {
            GameObject linkStartGameObject = new GameObject($"nodeLink{customNaming}");
            GameObject linkEndGameObject = new GameObject("end");
            // The end is a child of the start, so its `localPosition` is measured in the start's
            // frame. Without the parent rotation the start keeps the identity rotation, and the
            // relative end is then a world-space offset.
            linkEndGameObject.transform.SetParent(linkStartGameObject.transform);

            TransformComponent parentTransformComponent = entityManager.GetInterWorld().GetTransformComponent(parentEntity);

            Vector3 position = parentTransformComponent._position;
            Quaternion rotation = parentTransformComponent._rotation;

            // `start` is in the parent's local frame, turned by the parent rotation and then
            // offset. For example, (0,0,2) with a 180° yaw at (5,0,5) gives (5,0,3).
            linkStartGameObject.transform.position = rotation * nodeLinkData.start + position;
            
            if (useParentRotation)
            {
                linkStartGameObject.transform.rotation = rotation;
            }
            
            linkEndGameObject.transform.localPosition = nodeLinkData.relativeEnd;

            NodeLink2 nodeLinkComponent = linkStartGameObject.AddComponent<NodeLink2>();
            nodeLinkComponent.end = linkEndGameObject.transform;

            // Both branches run as A* work items, so connecting or hiding the link happens while
            // graph changes are allowed. A link spawned disabled stays registered and can be
            // turned on later with `SetNodeLinkEnabled`.
            if (nodeLinkData.enabled)
            {
                AstarPath.active.AddWorkItem(new AstarWorkItem((bool _) =>
                {
                    nodeLinkComponent.OnPostScan();
                    return true;
                }));
            }
            else
            {
                AstarPath.active.AddWorkItem(new AstarWorkItem((bool _) =>
                {
                    linkStartGameObject.SetActive(false);
                    return true;
                }));
            }

            int nodeLinkID = CurrentNodeLinkID;
            nodeLinkIDs.Add(nodeLinkID, nodeLinkComponent);

            return nodeLinkID;
        }

        private void LoadWalkableInteractableGraphs(Service.Expedition.ActiveExpedition activeExpedition, string interactableId, byte[] graphData)
        {
            // Only spawn graphs for not interacted with interactables
            ExpeditionMetaData expeditionMetaData = activeExpedition.expeditionMetaData;
            // Interacted interactables get no walkable graph, and their auto links are not
            // touched.
            int interactableEntity = expeditionMetaData.GetEntityByInteractableID(interactableId);
            Components.EZInterWorld interWorld = entityManager.GetInterWorld();

            if (interWorld.HasTagAll(interactableEntity, (uint)Tags.INTERACTED))
            {
                return;
            }

            // Create RecastGraph
            RecastGraph recastGraph = pathfindingService.AddRecastGraph(graphData);

            // The graph's own index is used as the key here. `AddPOIGraph` asks the pathfinding
            // service for it instead.
            int graphIndex = (int)recastGraph.graphIndex;
            navGraphIndices.Add(graphIndex, recastGraph);

            pathfindingService.UpdateExpeditionGraphMaskAdditive(GraphMask.FromGraph(recastGraph));
            
            // Position recast graph correctly
            TransformComponent transformComponent = interWorld.GetTransformComponent(interactableEntity);
            
            // The centre as loaded is stored before placement. Later moves through the index-based
            // `PositionRecastGraph` start from this unplaced value. A second load for the same
            // index throws on this `Add`.
            activeExpedition.initialForcedBoundsCenterPerGraphIndex.Add(graphIndex, recastGraph.forcedBoundsCenter);

            PositionRecastGraph(recastGraph, transformComponent._position, transformComponent._rotation, activeExpedition.initialForcedBoundsCenterPerGraphIndex[graphIndex]);

            // Register for removal/updates
            activeExpedition.recastGraphIndexPerInteractable.Add(interactableId, graphIndex);
            
            // Spawn/register auto-created nodelinks
            List<Vector3> entryPoints = expeditionMetaData.ingamePOISet.walkableInteractableEntryPoints[interactableId];
            if (entryPoints == null)
            {
                return;    
            }
            
            if (!activeExpedition.autoCreatedNodeLinkIDsPerWalkableInteractable.TryGetValue(interactableId, out List<int> autoCreatedNodeLinkIDs))
            {
                autoCreatedNodeLinkIDs = new List<int>(entryPoints.Count);
                activeExpedition.autoCreatedNodeLinkIDsPerWalkableInteractable.Add(interactableId, autoCreatedNodeLinkIDs);
            }
            
            for (int i = 0; i < entryPoints.Count; i++)
            {
                Vector3 entryPoint = entryPoints[i];
                
                Vector3 relativeEntryPointEnd = GetRelativeEntryPointEnd(entryPoint, transformComponent._position, transformComponent._rotation);
                NodeLinkData nodeLinkData = new NodeLinkData(entryPoint, relativeEntryPointEnd, true, "");
                
                // Existing link IDs are reused by index and extra entry points get new links. For
                // example, with 3 entry points and 2 stored IDs, links 0 and 1 are moved and link
                // 2 is spawned.
                if (autoCreatedNodeLinkIDs.Count > i)
                {
                    // they already exist we should move them, they might not exist due to save game incompatibilities
                    int linkID = autoCreatedNodeLinkIDs[i];
                    
                    MoveNodeLink(nodeLinkIDs[linkID], nodeLinkData, interactableEntity, false);
                }
                else
                {
                    SpawnAutoCreatedNodeLink(nodeLinkData, interactableId, interactableEntity, activeExpedition, $"AutoCreated{i}");
                }
            }
        }

        private void MoveNodeLink(NodeLink2 nodeLink, NodeLinkData nodeLinkData, int parentEntity, bool useParentRotation)
        {
            TransformComponent parentTransform = entityManager.GetInterWorld().GetTransformComponent(parentEntity);

            Transform componentTransform = nodeLink.transform;
            Transform endTransform = nodeLink.end;
            
            // Reactivation is part of every move, so links disabled by
            // `RemoveWalkableInteractableGraph` come back when they are moved again.
            nodeLink.gameObject.SetActive(true);
            
            componentTransform.position = parentTransform._rotation * nodeLinkData.start + parentTransform._position;
            
            if (useParentRotation)
            {
                componentTransform.rotation = parentTransform._rotation;
            }
            
            endTransform.localPosition = nodeLinkData.relativeEnd;
            
            // The link is reapplied inside a work item, so its connections are rebuilt from the
            // new positions while graph changes are allowed.
            AstarPath.active.AddWorkItem(new AstarWorkItem((bool _) =>
            {
                nodeLink.Apply(true);
                return true;
            }));
        }

        private void SpawnAutoCreatedNodeLink(NodeLinkData nodeLinkData, string parentInteractable, int parentEntity, 
            Service.Expedition.ActiveExpedition activeExpedition, string customNaming = "")
        {
            int nodeLinkId = SpawnNodeLink(nodeLinkData, parentEntity, false, customNaming);
            // The indexer assumes the list for this interactable already exists.
            // `LoadWalkableInteractableGraphs` creates it before any auto link is spawned.
            activeExpedition.autoCreatedNodeLinkIDsPerWalkableInteractable[parentInteractable].Add(nodeLinkId);
        }

        private Vector3 GetRelativeEntryPointEnd(Vector3 entryPoint, Vector3 parentPosition, Quaternion parentRotation)
        {
            // Entry points are local to the parent. The result is the world-space offset from the
            // entry point to its nearest point on the current POI graph, which serves as a link's
            // relative end when no parent rotation is applied.
            Vector3 entryPointWorldSpacePosition = parentRotation * entryPoint + parentPosition;
            return pathfindingService.GetNearestPointOnGraph(entryPointWorldSpacePosition, currentPOINavGraph) - entryPointWorldSpacePosition;
        }
    }

    [EZServiceData]
    public class ExpeditionPathfindingServiceData{ }
}
