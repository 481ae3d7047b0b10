/*
 * Unwinds the fluff job of each settler that carries a CancelFluffComponent, and can then start a
 * delivery job. For each such settler it takes the settler out of the requester's on-site, settler
 * and pending-request lists if the requester still exists. It then sends the settler to a random
 * nearby point, finishes the request with the fluff service and deletes ProcessingFluffComponent.
 * When the follow-up is DeliverResource and the settler is not tagged databaseChanged, it picks a
 * storage target and assigns a new Production request that carries the resource's mesh. PreInit
 * builds the filter and the proximity storage query used by Run.
 */
using Service.Pathfinding;
using Service.EntityManager;
using UnityEngine;
using Leopotam.EcsLite;
using Components;
using Service.CoarseGrid;

namespace Systems
{
  public partial class SettlerVisualsSystem_ApplyCancelFluff : DefaultSystem<EZEcsWorld>
  {
    public SettlerVisualsSystem_ApplyCancelFluff(EZEcsWorld world) : base(world)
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
      // Run reads ProcessingFluffComponent for every matched entity, so entities given a
      // CancelFluffComponent are expected to still hold one; the other system adds the cancel
      // component only to settlers that have it.
      filter_cancelFluff = world.Filter<CancelFluffComponent>().Inc<PathfinderComponent>().TagsSet(EntityTags.requestPath).End();

      // Storage candidates for delivery: the tag masks narrow them to zone storages and leave out
      // those tagged unfinished, destroyerOfWorlds or abandoned; the function filter then checks
      // the resource category.
      queryProximityStorages = new CoarseQueryBuilder(world)
          .IncComponent<StorageComponent>()
          .IncComponent<FluffPathComponent>()
          .SetTags(EntityTags.seekingPath | EntityTags.requestBuildingFluff | EntityTags.zoneObject | EntityTags.requestLogisticTransit)
          .SetTagsNotSet(EntityTags.unfinished | EntityTags.destroyerOfWorlds | EntityTags.abandoned)
          .SetFunctionFilter((_world, entity, category) => {
            // A storage accepts a category if its base value for all categories is positive, or if
            // any override entry names that category, whatever that entry's value. Example: base 0
            // with overrides for categories 3 and 7 accepts 7 but rejects 5.
            var storageComp = ((EZEcsWorld)_world).GetStorageComponent(entity);
            bool result = storageComp.baseValueForAllCategories > 0;
            if (!result && storageComp.overrideBaseValue != null && storageComp.overrideBaseValue.Length > 0)
            {
              var castedCategory = (int)category;
              for (int i = 0; i < storageComp.overrideBaseValue.Length; ++i)
              {
                if (storageComp.overrideBaseValue[i].categoryID == castedCategory)
                {
                  result = true;
                  break;
                }
              }
            }
            return result;
          }).Finish();
    }

    public override void Run(EcsSystems systems, float deltaTime = default)
    {
      foreach (var ent in filter_cancelFluff)
      {
        ref var processingFluffComp = ref world.GetProcessingFluffComponent(ent);

        // Dropping this tag puts the settler into the unimportant-settler filter of
        // SettlerVisualsSystem_FinishedProcessing, which removes those settlers first when there
        // are too many.
        if (world.HasTagAll(ent, EntityTags.importantForSettlerCount))
        {
          world.RemoveTag(ent, EntityTags.importantForSettlerCount);
        }

        // The requester may have been destroyed while the settler worked; the alive check guards
        // the component lookup on it.
        if (EcsWorld.IsPackedEntityAlive(processingFluffComp.request.requestingEntity))
        {
          ref var fluffRequest = ref world.GetFluffRequestComponent(processingFluffComp.request.requestingEntity);

          FluffRequestComponent.RemoveOnSiteSettler(ref fluffRequest, ent);
          FluffRequestComponent.RemoveSettler(ref fluffRequest, ent);

          FluffRequestComponent.RemovePendingRequest(ref fluffRequest, processingFluffComp.request.requestID);
        }

        // The tag is set when a settler arrives at its site, so the idle walk starts from the
        // job's entry point rather than the settler's current position.
        if (world.HasTagAll(ent, EntityTags.searchForEntityTarget))
        {
          world.RemoveTag(ent, EntityTags.searchForEntityTarget);
          // The target lies in a random direction (0 to 359 degrees about Y) at an integer
          // distance of 4 to 7. Example: 90 degrees and 5 gives entryPoint + (5, 0, 0).
          pathfindingService.RequestPath(processingFluffComp.entryPoint, processingFluffComp.entryPoint + Quaternion.Euler(0, Random.Range(0, 360), 0) * new Vector3(0, 0, Random.Range(4, 8)), new IPathfindingService.PathRequestData(ent, IPathfindingService.PathRequestData.SeekerType.Settler), GraphsToConsider.Zones);
        }
        else
        {
          ref var transform = ref world.GetTransformComponent(ent);
          pathfindingService.RequestPath(transform._position, transform._position + Quaternion.Euler(0, Random.Range(0, 360), 0) * new Vector3(0, 0, Random.Range(4, 8)), new IPathfindingService.PathRequestData(ent, IPathfindingService.PathRequestData.SeekerType.Settler), GraphsToConsider.Zones);
        }

        // The request is finished with the service even when the requester no longer exists.
        fluffRequestService.FinishRequest(world.ZoneID, processingFluffComp.request.requestID, ent);
        // Mesh 0 means nothing carried, as in the empty MoveToTarget call in
        // SettlerVisualsSystem_FinishedProcessing, so any held item is cleared.
        SettlerVisualsSystem_Process.SetBoneAttachment(world, ent, renderService, assetService, 0);

        // The requester is copied out here because the component is deleted below, and the
        // warehouse lookup still needs it.
        int originalRequestingEntity = processingFluffComp.request.requestingEntity;

        world.DelProcessingFluffComponent(ent);

        if (!world.HasTagAll(ent, EntityTags.databaseChanged))
        {
          ref var cancelFluffComp = ref world.GetCancelFluffComponent(ent);
          if (cancelFluffComp.followupRequest == CancelFluffComponent.FollowupRequest.DeliverResource)
          {
            // data0 holds the first output resource ID that
            // SettlerVisualsSystem_FinishedProcessing wrote when production finished.
            var res_item = assetService.GetResourceByRandomID(cancelFluffComp.data0);

            // Prefer the warehouse buffing the requesting building, otherwise find another storage.
            int deliveryEntity = 0;
            DeBuffComponent debuffComp;
            if (world.HasDeBuffComponent(originalRequestingEntity, out debuffComp))
            {
              deliveryEntity = debuffComp.GetBuffWarehouseEntity();
              // A dead warehouse is treated as absent, so the search falls through to nearby
              // storages.
              if (deliveryEntity != 0 && !EcsWorld.IsPackedEntityAlive(deliveryEntity))
              {
                deliveryEntity = 0;
              }
            }
            if (deliveryEntity == 0)
            {
              ref var transform = ref world.GetTransformComponent(ent);
              // The category of the carried resource is set on the query just before searching, so
              // the function filter only keeps storages that accept it.
              queryProximityStorages.SetUserData(res_item.categoryID);
              if (coarseGridService.QueryRandomEntityInRadius(world.WorldArrayIdx, transform._position, 200f, queryProximityStorages, out var result))
              {
                deliveryEntity = result.entity;
              }
              else
              {
                zoneService.GetTowncenter(world.ZoneID, ref deliveryEntity);    // as safety measure if no storage buildings are around (where the settler might stop searching)
              }
            }

            // If every lookup fails, deliveryEntity stays 0 and the settler just keeps its idle
            // walk.
            if (deliveryEntity != 0)
            {
              ref var transform = ref world.GetTransformComponent(deliveryEntity);
              FluffRequestComponent.BuildingFluffRequest p_buildingRequest = new FluffRequestComponent.BuildingFluffRequest();
              // The delivery building is both requester and target of a fresh Production request,
              // which AssignFluffRequest hands straight to the settler with the resource's carry
              // mesh and animation.
              fluffRequestService.RequestBuildingFluffImmediate(world.ZoneID, deliveryEntity, transform._position, deliveryEntity, FluffRequestComponent.FluffRequestType.Production, 0, ref p_buildingRequest);
              SettlerVisualsSystem_Process.AssignFluffRequest(world, ent, ref p_buildingRequest, res_item.carryMesh, res_item.carryAnimation, pathfindingService, fluffRequestService, renderService, assetService);
            }
          }
        }
        // Removed on every pass, so each cancel is handled exactly once, whatever branch ran.
        world.DelCancelFluffComponent(ent);
      }
    }
  }
}
