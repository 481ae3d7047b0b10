/*
 * Matches the zone's queued fluff requests to idle settlers and sends each chosen settler walking
 * to the request's target. Run is throttled by an accumulated timer. It pulls requests from the
 * fluff request service one at a time and picks a settler through coarse-grid proximity queries of
 * widening range, falling back to the free-settler filter. AssignFluffRequest stores the request
 * on the settler. MoveToTarget then sets where to go, what to do on arrival and what to carry, and
 * asks the pathfinding service for a route. SetBoneAttachment keeps the carried mesh instance in
 * step with the chosen mesh ID.
 */
using Components;
using Data;
using Data.Technology;
using Leopotam.EcsLite;
using Service.Asset;
using Service.EntityManager;
using Service.FluffRequest;
using Service.Pathfinding;
using Service.Render;
using UnityEngine;
using IPathfindingService = Service.Pathfinding.IPathfindingService;

namespace Systems
{
    public partial class SettlerVisualsSystem_Process : DefaultSystem<EZEcsWorld>
    {
        public SettlerVisualsSystem_Process(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            // The filter and the coarse query select the same kind of settler: one with a
            // pathfinder, not in a building, with a usable navmesh, and not requesting a path,
            // processing a fluff or cancelling one. A settler given ProcessingFluffComponent by
            // AssignFluffRequest no longer meets either selection.
            filter_freeSettlers = world.Filter<PathfinderComponent>().TagsSet(TagID.s_EntityTypeSettler).TagsNotSet(TagID.s_InBuilding | TagID.s_NavmeshNotAvailable).Exc<RequestPathComponent>().Exc<ProcessingFluffComponent>().Exc<CancelFluffComponent>().End(512);

            queryProximity_freeSettlers = new Service.CoarseGrid.CoarseQueryBuilder(world)
                .IncComponent<PathfinderComponent>()
                .SetEntityType(TagID.s_EntityTypeSettler)
                .SetTagsNotSet(TagID.s_NavmeshNotAvailable | TagID.s_InBuilding)
                .ExcComponent<RequestPathComponent>()
                .ExcComponent<ProcessingFluffComponent>()
                .ExcComponent<CancelFluffComponent>()
                .Finish();
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            // Time accumulates across frames, and the body runs once currentTime reaches
            // timeTarget. The modulo keeps the overshoot, so with a target of 0.5 and an
            // accumulated 0.7 the next interval starts at 0.2.
            currentTime += deltaTime;
            if (currentTime < timeTarget)
            {
                return;
            }

            currentTime = currentTime % timeTarget;

            int zoneID = world.ZoneID;
            FluffRequestComponent.BuildingFluffRequest request = new FluffRequestComponent.BuildingFluffRequest();
            Vector2 areaSize = new Vector2(1500, 1500); // used for biggest search radius.
            // The free-settler count at the start of the pass caps how many requests are taken.
            // Each request taken lowers it by one whether or not a settler is assigned, so with 3
            // free settlers at most 3 requests are pulled.
            int freeSettlerCount = filter_freeSettlers.GetEntitiesCount();

            if (freeSettlerCount > 0)
            {
                while (freeSettlerCount > 0)
                {
                    // GetRequest fills request by reference, and a false return ends the pass even
                    // if free settlers remain.
                    if (!fluffRequestService.GetRequest(zoneID, ref request))
                    {
                        break; // no more requests this frame
                    }

                    freeSettlerCount--;

                    int foundSettlerEntity = 0;

                    // Construction requests look for a random settler within 50, then within 130,
                    // then the nearest within a 1500 by 1500 box around the target. Other requests
                    // try random settlers within 50, 110 and 220.
                    if (request.fluffRequestType == FluffRequestComponent.FluffRequestType.Construction)
                    {
                        if (coarseGridService.QueryRandomEntityInRadius(world.WorldArrayIdx, request.targetPosition, 50f, queryProximity_freeSettlers, out Service.CoarseGrid.CoarseQueryResult queryResult))
                        {
                            foundSettlerEntity = queryResult.entity;
                        }
                        else if (coarseGridService.QueryRandomEntityInRadius(world.WorldArrayIdx, request.targetPosition, 130f, queryProximity_freeSettlers, out queryResult))
                        {
                            foundSettlerEntity = queryResult.entity;
                        }
                        else if (coarseGridService.QueryNearestEntityInBox(world.WorldArrayIdx, request.targetPosition, areaSize, queryProximity_freeSettlers, out queryResult))
                        {
                            foundSettlerEntity = queryResult.entity;
                        }
                        else
                        {
                            // When every proximity query fails, the first raw entity of the
                            // free-settler filter is taken regardless of distance.
                            foundSettlerEntity = filter_freeSettlers.GetRawEntities()[0];
                        }
                    }
                    else
                    {
                        if (coarseGridService.QueryRandomEntityInRadius(world.WorldArrayIdx, request.targetPosition, 50f, queryProximity_freeSettlers, out Service.CoarseGrid.CoarseQueryResult queryResult))
                        {
                            foundSettlerEntity = queryResult.entity;
                        }
                        else if (coarseGridService.QueryRandomEntityInRadius(world.WorldArrayIdx, request.targetPosition, 110f, queryProximity_freeSettlers, out queryResult))
                        {
                            foundSettlerEntity = queryResult.entity;
                        }
                        else if (coarseGridService.QueryRandomEntityInRadius(world.WorldArrayIdx, request.targetPosition, 220f, queryProximity_freeSettlers, out queryResult))
                        {
                            foundSettlerEntity = queryResult.entity;
                        }
                        else
                        {
                            foundSettlerEntity = filter_freeSettlers.GetRawEntities()[0];
                        }
                    }

                    // Entity ID 0 is treated as no result, so that entity is never given a
                    // request.
                    if (foundSettlerEntity != 0)
                    {
                        AssignFluffRequest(world, foundSettlerEntity, ref request, 0, 0, pathfindingService, fluffRequestService, renderService, assetService);
                    }
                }
            }
        }

        /// <summary>
        /// Binds one request to one settler. The request is copied into ProcessingFluffComponent
        /// before MoveToTarget runs, because MoveToTarget reads the target entity, type and
        /// position from there. meshAttachment and animationOnWay pass through as overrides, with 0
        /// meaning none. Afterwards the settler is added to the requesting entity's
        /// FluffRequestComponent, the service records the acceptance by this settler, construction
        /// requests lock the settler with a tag, and the requesting component is marked dirty.
        /// </summary>
        public static void AssignFluffRequest(EZEcsWorld world, int entity, ref FluffRequestComponent.BuildingFluffRequest request,
            int meshAttachment, int animationOnWay, IPathfindingService pathfindingService, IFluffRequestService fluffRequestService, IRenderService renderService, IAssetService assetService)
        {
            ref ProcessingFluffComponent processingFluffComponent = ref world.GetOrAddProcessingFluffComponent(entity);
            processingFluffComponent.request = request;
            // The component may already exist, so the timer is reset and the stay starts from
            // zero.
            processingFluffComponent.timer = 0f;
            processingFluffComponent.refluffAttempts = request.maxRefluffAmount;
            MoveToTarget(world, entity, ref processingFluffComponent, pathfindingService, renderService, assetService, animationOnWay, meshAttachment);

            ref FluffRequestComponent fluffReqComp = ref world.GetFluffRequestComponent(request.requestingEntity);
            FluffRequestComponent.AddSettler(ref fluffReqComp, entity);

            fluffRequestService.AcceptRequest(world.ZoneID, request.requestID, entity);

            if (request.fluffRequestType == FluffRequestComponent.FluffRequestType.Construction)
            {
                world.AddTag(entity, TagID.s_ConstructionJobLock);
            }

            world.MarkDirtyFluffRequestComponent(request.requestingEntity);
        }

        /// <summary>
        /// Keeps at most one attached mesh instance per settler. A meshID of 0 removes the render
        /// instance, if any, and the BoneAttachmentComponent itself. For any other ID, the old
        /// instance is removed and a new one created only when the mesh differs or no instance
        /// exists, so repeated calls with the same ID do nothing. The bone is looked up once, from
        /// the settler's own mesh animation data, and kept afterwards.
        /// </summary>
        public static void SetBoneAttachment(EZEcsWorld world, int entity, IRenderService renderService, IAssetService assetService, int meshID)
        {
            if (meshID == 0)
            {
                if (world.HasBoneAttachmentComponent(entity))
                {
                    ref BoneAttachmentComponent boneAttachmentComponent = ref world.GetBoneAttachmentComponent(entity);
                    if (boneAttachmentComponent.instanceID != 0)
                    {
                        renderService.RemoveMeshInstance(boneAttachmentComponent.instanceID);
                    }

                    world.DelBoneAttachmentComponent(entity);
                }
            }
            else
            {
                ref BoneAttachmentComponent boneAttachmentComponent = ref world.GetOrAddBoneAttachmentComponent(entity);

                if (boneAttachmentComponent.meshID != meshID || boneAttachmentComponent.instanceID == 0)
                {
                    if (boneAttachmentComponent.instanceID != 0)
                    {
                        renderService.RemoveMeshInstance(boneAttachmentComponent.instanceID);
                    }

                    boneAttachmentComponent.meshID = meshID;

                    if (boneAttachmentComponent.boneID == 0)
                    {
                        ref VisualsComponent visualsComponent = ref world.GetVisualsComponent(entity);
                        boneAttachmentComponent.boneID = assetService.GetMesh(visualsComponent.meshAssetID).animationData.attachmentBoneID;
                    }

                    // The instance is created at the origin with identity rotation and scale 1,
                    // and only its ID is stored here.
                    boneAttachmentComponent.instanceID = renderService.AddMeshInstance(boneAttachmentComponent.meshID, Vector3.zero, Quaternion.identity, 1f);
                }
            }
        }

        /// <summary>
        /// Works out the destination and arrival behaviour for the request already stored in
        /// processingFluffComponent, then requests a path. There are three cases: a predefined
        /// fluff path on the target, a cell harvest driven by seed technology, and a default that
        /// walks to the target's centre. Each case sets the stay time, arrival animation,
        /// follow-up, looping, entry point and meshes. Non-zero animationOnWay and
        /// meshAttachmentOnWay override what the case would choose. The target's world is resolved
        /// from its packed entity and not assumed to be the settler's world.
        /// </summary>
        public static void MoveToTarget(EZEcsWorld world, int entity, ref ProcessingFluffComponent processingFluffComponent, IPathfindingService pathfindingService, IRenderService renderService, IAssetService assetService,
            int animationOnWay = 0, int meshAttachmentOnWay = 0)
        {
            EcsWorld interactionTargetWorld = EcsWorld.GetPackedWorld(processingFluffComponent.request.targetEntity, true);

            FluffPathComponent.FluffPath fluffPath = default;
            bool validFluffPath = false;

            // Check for specific FluffPathComponent with Id > 0 and use them if set.
            if (FluffRequestComponent.fluffRequestType_useFluffPath.Contains((int)processingFluffComponent.request.fluffRequestType))
            {
                if (interactionTargetWorld is EZEcsWorld targetEcsWorld)
                {
                    // This world has fluff paths
                    if (targetEcsWorld.HasFluffPathComponent(processingFluffComponent.request.targetEntity))
                    {
                        validFluffPath = true;
                        ref FluffPathComponent targetFluffPathComponent = ref targetEcsWorld.GetFluffPathComponent(processingFluffComponent.request.targetEntity);

                        if (processingFluffComponent.request.fluffRequestType == FluffRequestComponent.FluffRequestType.Construction)
                        {
                            // One path is picked at random: construction requests draw from
                            // pathsConstruction and use requests from paths. The chosen array must
                            // not be empty. Any other listed type throws.
                            fluffPath = targetFluffPathComponent.pathsConstruction[UnityEngine.Random.Range(0, targetFluffPathComponent.pathsConstruction.Length)];
                        }
                        else if (processingFluffComponent.request.fluffRequestType == FluffRequestComponent.FluffRequestType.Use)
                        {
                            fluffPath = targetFluffPathComponent.paths[UnityEngine.Random.Range(0, targetFluffPathComponent.paths.Length)];
                        }
                        else
                        {
                            throw new System.Exception($"FluffRequestType {processingFluffComponent.request.fluffRequestType.ToString()} not implemented!");
                        }
                    }
                }
                else if (interactionTargetWorld is EZVegetationWorld targetVegetationWorld)
                {
                    if (targetVegetationWorld.HasFluffPathComponent(processingFluffComponent.request.targetEntity))
                    {
                        validFluffPath = true;
                        ref FluffPathComponent targetFluffPathComponent = ref targetVegetationWorld.GetFluffPathComponent(processingFluffComponent.request.targetEntity);

                        if (processingFluffComponent.request.fluffRequestType == FluffRequestComponent.FluffRequestType.Construction)
                        {
                            fluffPath = targetFluffPathComponent.pathsConstruction[UnityEngine.Random.Range(0, targetFluffPathComponent.pathsConstruction.Length)];
                        }
                        else if (processingFluffComponent.request.fluffRequestType == FluffRequestComponent.FluffRequestType.Use)
                        {
                            fluffPath = targetFluffPathComponent.paths[UnityEngine.Random.Range(0, targetFluffPathComponent.paths.Length)];
                        }
                        else
                        {
                            throw new System.Exception($"FluffRequestType {processingFluffComponent.request.fluffRequestType.ToString()} not implemented!");
                        }
                    }
                }
            }

            Vector3[] localSpacePath = null;
            ref TransformComponent settlerTransformComp = ref world.GetTransformComponent(entity);
            // The target's transform comes from the global lookup because the target can belong to
            // a different world than the settler.
            ref TransformComponent targetTransformComp = ref MWAGlobal.GetTransformComponent(processingFluffComponent.request.targetEntity);

            if (validFluffPath)
            {
                // Path points are stored relative to the target and converted to world space, so
                // the path follows the target's placement and rotation.
                localSpacePath = new Vector3[fluffPath.path.Length];
                for (int i = 0; i < fluffPath.path.Length; i++)
                {
                    localSpacePath[i] = targetTransformComp.ConvertToWorldSpace(fluffPath.path[i]);
                }

                processingFluffComponent.timerTarget = fluffPath.stayTime;
                processingFluffComponent.animationAtEnd = fluffPath.animationAtEnd;
                processingFluffComponent.followupAnimation = fluffPath.followupAnimation;
                processingFluffComponent.loopAnimationAtEnd = fluffPath.loopAnimationAtEnd;
                // The end orientation is relative to the target: a path value of 90 degrees on a
                // target rotated 45 degrees about Y gives 135.
                processingFluffComponent.orientationAtEnd = fluffPath.orientationAtEnd + targetTransformComp._rotation.eulerAngles.y;
                // The settler walks to the first converted point, and the whole converted path
                // goes with the path request below.
                processingFluffComponent.entryPoint = localSpacePath[0];
                processingFluffComponent.meshAtEnd = fluffPath.meshAtEnd;

                if (meshAttachmentOnWay != 0)
                {
                    processingFluffComponent.meshOnWay = meshAttachmentOnWay;
                }
                else
                {
                    processingFluffComponent.meshOnWay = fluffPath.meshOnWay;
                }

                if (animationOnWay != 0)
                {
                    processingFluffComponent.animationOnWay = animationOnWay;
                }
                else
                {
                    // The fluff path supplies no way animation, so without an override it is 0.
                    processingFluffComponent.animationOnWay = 0;
                }
            }
            else if (processingFluffComponent.request.fluffRequestType == FluffRequestComponent.FluffRequestType.HarvestCell)
            {
                if (interactionTargetWorld is EZEcsWorld targetEcsWorld)
                {
                    ref CellProductionComponent cellProductionComponent = ref targetEcsWorld.GetCellProductionComponent(processingFluffComponent.request.targetEntity);
                    TechnologySeed technologySeed = assetService.GetSeedTechnology(cellProductionComponent.currentSeedTechnology);

                    processingFluffComponent.timerTarget = technologySeed.fluffAnimationDuration;
                    processingFluffComponent.animationAtEnd = technologySeed.fluffHarvestAnimation;
                    processingFluffComponent.entryPoint = processingFluffComponent.request.targetPosition;
                    processingFluffComponent.followupAnimation = 0;
                    processingFluffComponent.loopAnimationAtEnd = true;
                    processingFluffComponent.meshAtEnd = technologySeed.fluffHarvestTool;

                    if (meshAttachmentOnWay != 0)
                    {
                        processingFluffComponent.meshOnWay = meshAttachmentOnWay;
                    }
                    else
                    {
                        processingFluffComponent.meshOnWay = technologySeed.fluffHarvestTool;
                    }

                    if (animationOnWay != 0)
                    {
                        processingFluffComponent.animationOnWay = animationOnWay;
                    }
                    else
                    {
                        processingFluffComponent.animationOnWay = 0;
                    }
                }
                else
                {
                    // A HarvestCell request whose target is not in an EZEcsWorld throws.
                    throw new System.Exception("Not implemented OR wrong target/world for HarvestCell fluff!");
                }
            }
            else
            {
                // default path -> building
                processingFluffComponent.timerTarget = 2.0f;
                // With the 2-second stay above, the default sends the settler to the target's
                // centre facing the target's yaw, with no arrival animation or end mesh. Only the
                // overrides can add a way mesh or animation.
                processingFluffComponent.animationAtEnd = 0;
                processingFluffComponent.followupAnimation = 0;
                processingFluffComponent.loopAnimationAtEnd = true;
                processingFluffComponent.orientationAtEnd = targetTransformComp._rotation.eulerAngles.y;
                processingFluffComponent.entryPoint = targetTransformComp._position;
                processingFluffComponent.meshAtEnd = 0;

                if (meshAttachmentOnWay != 0)
                {
                    processingFluffComponent.meshOnWay = meshAttachmentOnWay;
                }
                else
                {
                    processingFluffComponent.meshOnWay = 0;
                }

                if (animationOnWay != 0)
                {
                    processingFluffComponent.animationOnWay = animationOnWay;
                }
                else
                {
                    processingFluffComponent.animationOnWay = 0;
                }
            }

            // The way mesh is attached before walking starts. A meshOnWay of 0 removes any
            // attachment left over from a previous request.
            SetBoneAttachment(world, entity, renderService, assetService, processingFluffComponent.meshOnWay);

            // The path normally starts at the settler's position. If the settler is already inside
            // the last lastEndPathLength nodes of an earlier path, the new path starts at the node
            // just before that stretch. For example, with 10 nodes and lastEndPathLength 3, any
            // index of 7 or more starts from nodes[6].
            Vector3 startPoint = settlerTransformComp._position;
            if (world.HasPathComponent(entity))
            {
                ref PathComponent pathComp = ref world.GetPathComponent(entity);
                if (pathComp.lastEndPathLength > 0)
                {
                    ref PathfinderComponent pathfinder = ref world.GetPathfinderComponent(entity);
                    if (pathfinder.currentNodeIndex >= pathComp.nodes.Count - pathComp.lastEndPathLength)
                    {
                        startPoint = pathComp.nodes[pathComp.nodes.Count - 1 - pathComp.lastEndPathLength];
                    }
                }
            }
            // The request carries the settler, the Settler seeker type and the world-space fluff
            // path, which is null in the harvest and default cases, and it is searched on the zone
            // graphs.
            pathfindingService.RequestPath(startPoint, processingFluffComponent.entryPoint, new Service.Pathfinding.IPathfindingService.PathRequestData(entity, Service.Pathfinding.IPathfindingService.PathRequestData.SeekerType.Settler, null, localSpacePath), Service.Pathfinding.GraphsToConsider.Zones, false);
        }
    }
}
