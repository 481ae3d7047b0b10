/*
 * Keeps each building's number of pending fluff requests matched to a target count, asking the
 * fluff request service for new ones or deleting surplus ones. Construction sites, staffed
 * buildings and buildings without a WorkersComponent each have their own filter and target rule.
 * The pending request list serves as the running count, and surplus requests are always taken from
 * its end. A construction site that leaves its filter has all its pending requests deleted through
 * the filter's removed queue. Requests for staffed buildings aim at a target entity, a spawned
 * entity, a random production cell or the building itself.
 */
using Components;
using Service.EntityManager;
using UnityEngine;

namespace Systems
{
    public partial class FluffRequestSystem_Process : DefaultSystem<EZEcsWorld>
    {
        public FluffRequestSystem_Process(EZEcsWorld world) : base(world)
        {
        }

        public override void Destroy(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void Init(Leopotam.EcsLite.EcsSystems systems)
        {
        }

        public override void PreInit(Leopotam.EcsLite.EcsSystems systems)
        {
            filter_buildingsWithWorkers = world.Filter<FluffRequestComponent>()
                   .Inc<TransformComponent>()
                   .Inc<WorkersComponent>()
                   .Exc<BuildingConstructionComponent>()
                   .TagsSet(TagManager.HARVESTER_WORKING_TAG | TagManager.ADMIN_BUILDING_TYPE_TAG)
                   .TagsNotSet(TagManager.UNDER_CONSTRUCTION_TAG | TagManager.BLUEPRINT_TAG)
                   .End(512);
            filter_buildingsWithoutWorkers = world.Filter<FluffRequestComponent>()
                   .Inc<TransformComponent>()
                   .Exc<WorkersComponent>()
                   .Exc<BuildingConstructionComponent>()
                   .TagsSet(TagManager.HARVESTER_WORKING_TAG | TagManager.ADMIN_BUILDING_TYPE_TAG)
                   .TagsNotSet(TagManager.UNDER_CONSTRUCTION_TAG | TagManager.BLUEPRINT_TAG)
                   .End(512);
            filter_constructionSites = world.Filter<FluffRequestComponent>()
                   .Inc<TimerComponent>()
                   .Inc<TransformComponent>()
                   .TagsSet(TagManager.UNDER_CONSTRUCTION_TAG)
                   .TagsNotSet(TagManager.DEPRECATED_BUILDING_TAG)
                   .End(512);
            // EnableInOut makes the filter record entities entering and leaving it. Only the
            // leaving ones are acted on below.
            filter_constructionSitesQueue = filter_constructionSites.EnableInOut(true);
        }

        public override void Run(Leopotam.EcsLite.EcsSystems systems, float deltaTime = 0f)
        {
            int zoneID = world.ZoneID;
            foreach ((int entity, _) in filter_constructionSites)
            {
                ref WorkersComponent workersComp = ref world.GetWorkersComponent(entity);
                ref TimerComponent timer = ref world.GetTimerComponent(entity);
                ref FluffRequestComponent fluffRequestComp = ref world.GetFluffRequestComponent(entity);

                // The number of pending requests is what gets compared with the target.
                var currentWorkerAmount = fluffRequestComp.pendingRequests.Count;

                int maxSettlers;

                // remove request if there is no worker on site
                if (timer.Progress <= 0f && !world.HasTagAll(entity, TagManager.STARTED_CONSTRUCTION_TAG))
                {
                    // Before construction has started, while the timer shows no progress, the
                    // target is zero, so any earlier requests are deleted.
                    maxSettlers = 0;
                }
                else
                {
                    // Otherwise the target is capped by both the component's maxSettlers and the
                    // site's current workers. For example, maxSettlers 4 with 2 workers gives 2.
                    maxSettlers = Mathf.Min(fluffRequestComp.maxSettlers, workersComp.currentWorkerAmount);
                }

                if (currentWorkerAmount < maxSettlers)
                {
                    ref TransformComponent transform = ref world.GetTransformComponent(entity);
                    // Counting up from the current amount adds only the missing requests.
                    // Construction requests use the site's own position and entity as the target.
                    for (var i = currentWorkerAmount; i < maxSettlers; i++)
                    {
                        Vector3 position = transform._position;

                        fluffRequestService.RequestBuildingFluff(zoneID, entity, position, entity, FluffRequestComponent.FluffRequestType.Construction);
                        currentWorkerAmount++;
                    }
                }
                else if (currentWorkerAmount > maxSettlers)
                {
                    // Each pass deletes the last pending request until the count reaches the
                    // target. The loop is bounded by the list length read at the start.
                    for (int i = 0, count = fluffRequestComp.pendingRequests.Count; i < count; i++)
                    {
                        if (currentWorkerAmount <= maxSettlers)
                            break;

                        fluffRequestService.DeleteBuildingFluffRequest(zoneID, fluffRequestComp.pendingRequests[fluffRequestComp.pendingRequests.Count - 1]);
                        currentWorkerAmount--;
                    }
                }
            }

            // Added entries need no handling. They are cleared so the queue does not keep growing.
            if (filter_constructionSitesQueue.HasEntitiesInNewQueue())
            {
                filter_constructionSitesQueue.ClearAddedQueue();
            }
            if (filter_constructionSitesQueue.HasEntitiesInRemovedQueue())
            {
                // Sites leave this filter when the construction tag is removed, the deprecated tag
                // is set, or a required component is gone. They lose their pending requests if
                // they still have the component.
                foreach (var entity in filter_constructionSitesQueue.removed)
                {
                    if (world.HasFluffRequestComponent(entity))
                    {
                        ref FluffRequestComponent fluffRequestComp = ref world.GetFluffRequestComponent(entity);

                        for (int i = 0, count = fluffRequestComp.pendingRequests.Count; i < count; i++)
                        {
                            // The last entry is deleted once for each request counted at the start
                            // of the loop.
                            fluffRequestService.DeleteBuildingFluffRequest(zoneID, fluffRequestComp.pendingRequests[fluffRequestComp.pendingRequests.Count - 1]);
                        }
                    }
                }

                filter_constructionSitesQueue.ClearRemovedQueue();
            }

            foreach ((int entity, _) in filter_buildingsWithWorkers)
            {
                ref FluffRequestComponent fluffRequestComp = ref world.GetFluffRequestComponent(entity);
                WorkersComponent workersComp = world.GetWorkersComponent(entity);

                var currentWorkerAmount = fluffRequestComp.pendingRequests.Count;
                int maxSettlers;
                // This repeats the filter's tag rule, requiring both tags and neither of the
                // excluded ones. If it fails, the target drops to zero.
                if (world.HasTagAll(entity, TagManager.ADMIN_BUILDING_TYPE_TAG | TagManager.HARVESTER_WORKING_TAG) &&
                    !world.HasTagSome(entity, TagManager.UNDER_CONSTRUCTION_TAG | TagManager.BLUEPRINT_TAG))
                {
                    maxSettlers = Mathf.Min(fluffRequestComp.maxSettlers, workersComp.currentWorkerAmount);
                }
                else
                {
                    maxSettlers = 0;
                }
                if (currentWorkerAmount != maxSettlers)
                {
                    if (currentWorkerAmount < maxSettlers)
                    {
                        ref TransformComponent transform = ref world.GetTransformComponent(entity);
                        for (var i = 0; i < maxSettlers - currentWorkerAmount; i++)
                        {
                            Vector3 position = transform._position;
                            int targetEntity;
                            FluffRequestComponent.FluffRequestType fluffType = FluffRequestComponent.FluffRequestType.Building;
                            int cellIndex = 0;
                            // Target priority: a live TargetComponent target first, then a live
                            // spawn entity, then a random cell of a cell-producing building, then
                            // the building itself. A dead target or spawn entity falls back to the
                            // building without trying the later options.
                            if (world.HasTargetComponent(entity, out TargetComponent targetComp)) //is there a target here
                            {
                                if (targetComp.targetEntity.Unpack(world.Owner, out _)) //is the target still alive
                                {
                                    targetEntity = targetComp.targetEntity;
                                    position = targetEntity.GetTransformComponent()._position;
                                }
                                else
                                {
                                    position = transform._position;
                                    targetEntity = entity;
                                }
                            }
                            else if (world.HasSpawnEntityComponent(entity, out SpawnEntityComponent spawnEntityComp)) //is there a target here
                            {
                                // A spawn entity of 0 is treated as unset.
                                if (spawnEntityComp.spawnEntity != 0 && spawnEntityComp.spawnEntity.Unpack(world.Owner, out _)) //is the target still alive
                                {
                                    targetEntity = spawnEntityComp.spawnEntity;
                                    fluffType = FluffRequestComponent.FluffRequestType.Spawn;
                                    position = targetEntity.GetTransformComponent()._position;
                                }
                                else
                                {
                                    position = transform._position;
                                    targetEntity = entity;
                                }
                            }
                            else
                            {
                                if (world.HasCellProductionComponent(entity, out CellProductionComponent cellProductionComp) && cellProductionComp.cellCount > 0)
                                {
                                    fluffType = FluffRequestComponent.FluffRequestType.CellTarget;
                                    // The integer Random.Range excludes its upper bound, so the
                                    // index runs from 0 to cellCount - 1. The index is also passed
                                    // with the request.
                                    cellIndex = UnityEngine.Random.Range(0, cellProductionComp.cellCount);
                                    ref var cellPos = ref cellProductionComp.cellPositions[cellIndex];
                                    position = gridService.CellCenterToWorld(cellPos.x, cellPos.y);

                                    targetEntity = entity;
                                }
                                else
                                {
                                    position = transform._position;
                                    targetEntity = entity;
                                }
                            }

                            fluffRequestService.RequestBuildingFluff(zoneID, entity, position, targetEntity, fluffType, cellIndex);
                            currentWorkerAmount++;
                        }
                    }
                    else
                    {
                        for (int i = 0, count = fluffRequestComp.pendingRequests.Count; i < count; i++)
                        {
                            if (currentWorkerAmount <= maxSettlers)
                                break;

                            fluffRequestService.DeleteBuildingFluffRequest(zoneID, fluffRequestComp.pendingRequests[fluffRequestComp.pendingRequests.Count - 1]);
                            currentWorkerAmount--;
                        }
                    }

                    // Updated only when the count had to change. For example, a target of 5 gives
                    // ceil(2.5) = 3, and a target of 0 or 1 gives 1.
                    fluffRequestComp.minSettlersOnSite = Mathf.Max(1, Mathf.CeilToInt(maxSettlers / 2.0f));
                }
            }

            foreach ((int entity, _) in filter_buildingsWithoutWorkers)
            {
                ref FluffRequestComponent fluffRequestComp = ref world.GetFluffRequestComponent(entity);
                var currentWorkerAmount = fluffRequestComp.pendingRequests.Count;
                // Buildings without workers aim directly at maxSettlers.
                var maxSettlers = fluffRequestComp.maxSettlers;
                if (currentWorkerAmount < maxSettlers)
                {
                    ref TransformComponent transform = ref world.GetTransformComponent(entity);
                    for (var i = 0; i < maxSettlers - currentWorkerAmount; i++)
                    {
                        Vector3 position = transform._position;
                        fluffRequestService.RequestBuildingFluff(zoneID, entity, position, entity, FluffRequestComponent.FluffRequestType.Building);
                        currentWorkerAmount++;
                    }
                }
                else if (!entity.HasStorageComponent() && currentWorkerAmount > maxSettlers)
                {
                    // Surplus requests are trimmed only when the entity has no storage component.
                    // Storage buildings keep their extra requests.
                    for (int i = 0, count = fluffRequestComp.pendingRequests.Count; i < count; i++)
                    {
                        if (currentWorkerAmount <= maxSettlers)
                            break;

                        fluffRequestService.DeleteBuildingFluffRequest(zoneID, fluffRequestComp.pendingRequests[fluffRequestComp.pendingRequests.Count - 1]);
                        currentWorkerAmount--;
                    }
                }
            }
        }
    }
}
