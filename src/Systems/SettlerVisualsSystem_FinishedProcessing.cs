/*
 * Each run matches the settler and corpse entities to the zone's inventory counts, then moves
 * settlers' fluff jobs forward. It deletes settlers beyond the adult count, unimportant ones
 * first, and gives any with an active job a CancelFluffComponent. While the shown corpses number
 * fewer than the corpse count in inventory, each deleted settler leaves a corpse in the vegetation
 * world playing the dying animation, and extra corpses are destroyed. Settlers that have just
 * arrived register as on-site with their requester, or are cancelled if it is gone. Settlers
 * working at a target add up time until timerTarget, then fluff again, walk back to the requester,
 * or are cancelled with a possible delivery follow-up that SettlerVisualsSystem_ApplyCancelFluff
 * carries out.
 */
using Assets;
using Components;
using Leopotam.EcsLite;
using Service.Asset;
using Service.EntityManager;
using Service.Pathfinding;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Systems
{
  public partial class SettlerVisualsSystem_FinishedProcessing : DefaultSystem<EZEcsWorld>
  {
    public SettlerVisualsSystem_FinishedProcessing(EZEcsWorld world) : base(world)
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
      var modSettings = assetService.GetSettings();
      adultSettlerResource = modSettings.resources.resourceID.adult.resourceID;
      childSettlerResource = modSettings.resources.resourceID.child.resourceID;
      settlerCorpseResource = modSettings.resources.resourceID.corpse.resourceID;
      settlerCorpseEntityDefinition = assetService.GetEntityDefinition(StringToID.ToID("resource_settlerCorpse"));

      // The unimportant filter is a subset of the all-settlers filter: the same entities without
      // importantForSettlerCount.
      filter_unimportantSettlers = world.Filter<TransformComponent>().TagsSet(EntityTags.requestPath).TagsNotSet(EntityTags.importantForSettlerCount).End();
      filter_allSettlers = world.Filter<TransformComponent>().TagsSet(EntityTags.requestPath).End();
      EZVegetationWorld vworld = entityManagerService.GetVegetationWorld(world.ZoneID);
      // Corpses live in the zone's vegetation world, not in the settler world, so they are
      // filtered there.
      filter_corpses = vworld.Filter<TransformComponent>().TagsSet(EntityTags.zoneObject | EntityTags.resourceSettlerCorpse).TagsNotSet(EntityTags.databaseChanged).End();
      filter_justArrivedAtTarget = world.Filter<ProcessingFluffComponent>().Exc<CancelFluffComponent>().TagsSet(EntityTags.justArrived | EntityTags.seekingPath).TagsNotSet(EntityTags.databaseChanged).End();
      // Settlers waiting for a path (RequestPathComponent) or stuck are left out, so the work
      // timer only runs while the settler is actually on site.
      filter_atTarget = world.Filter<ProcessingFluffComponent>().Exc<RequestPathComponent>().Exc<CancelFluffComponent>().TagsSet(EntityTags.requestPath).TagsNotSet(EntityTags.stuck | EntityTags.databaseChanged).End();
    }

    /// <summary>
    /// Sends the settler back to the entity that made the request and gives the job a new type. The
    /// carry visuals come from the requester's first production output, or 0/0 (nothing) if it has
    /// none. It returns false and changes nothing when the requester is dead, so the caller can
    /// cancel instead.
    /// </summary>
    bool TryMoveToRequestingEntity(int entity, ref ProcessingFluffComponent processingFluffComp, FluffRequestComponent.FluffRequestType newRequestType)
    {
      if (EcsWorld.IsPackedEntityAlive(processingFluffComp.request.requestingEntity))
      {
        world.RemoveTag(entity, EntityTags.searchForEntityTarget);

        processingFluffComp.request.targetEntity = processingFluffComp.request.requestingEntity;
        // The timer is reset so the new leg starts counting from zero when the settler reaches the
        // requester.
        processingFluffComp.timer = 0f;

        processingFluffComp.request.fluffRequestType = newRequestType;

        FluffRequestComponent.RemoveOnSiteSettler(ref world.GetFluffRequestComponent(processingFluffComp.request.requestingEntity), entity);

        int animationID = 0;
        int meshAssetID = 0;
        if (world.HasProductionComponent(processingFluffComp.request.requestingEntity))
        {
          ref var prod = ref world.GetProductionComponent(processingFluffComp.request.requestingEntity);
          if (prod.outputResources != null && prod.outputResources.Length > 0)
          {
            var resource = assetService.GetResourceByRandomID(prod.outputResources[0].ResourceID);
            animationID = resource.carryAnimation;
            meshAssetID = resource.carryMesh;
          }
        }

        SettlerVisualsSystem_Process.MoveToTarget(world, entity, ref processingFluffComp, pathfindingService, renderService, assetService, animationID, meshAssetID);
        return true;
      }
      return false;
    }

    /// <summary>
    /// settlerDeleteAmount and corpseDelta are passed by ref because the two calls in Run share
    /// them; the first pass uses up part of the budget and the second deletes only what is left. A
    /// budget of zero or less deletes nothing.
    /// </summary>
    void TryToDeleteSettlers(EcsFilter<NoFilterData> filter, EZVegetationWorld corpseWorld, ref int settlerDeleteAmount, ref int corpseDelta)
    {
      if (settlerDeleteAmount > 0)
      {
        foreach (var ent in filter)
        {
          // A settler with a job gets a cancel before destruction, unless it already has one.
          if (world.HasProcessingFluffComponent(ent) && !world.HasCancelFluffComponent(ent))
          {
            world.AddCancelFluffComponent(ent);
          }

          // A negative corpseDelta means inventory holds more corpses than are shown; each deleted
          // settler fills one gap. Example: 2 shown, 4 in inventory gives -2, so the first two
          // deleted settlers leave corpses.
          if (corpseDelta < 0)
          {
            ref var transform = ref world.GetTransformComponent(ent);
            ref var visual = ref world.GetVisualsComponent(ent);

            int corpse = entityManagerService.CreateEntityFromAsset(corpseWorld, settlerCorpseEntityDefinition);
            corpseWorld.AddTag(corpse, EntityTags.zoneObject | EntityTags.resourceSettlerCorpse);

            ref var corpseTransform = ref corpseWorld.GetTransformComponent(corpse);
            // The corpse takes the settler's position and rotation at scale 1, and its mesh below,
            // so it appears where the settler stood.
            corpseTransform.Set(corpse, transform._position, transform._rotation, 1f, corpseWorld);

            ref var corpseVisuals = ref corpseWorld.AddVisualsComponent(corpse);
            corpseVisuals.meshAssetID = visual.meshAssetID;

            ref var corpseChangeAnimation = ref corpseWorld.AddChangeAnimationComponent(corpse);
            corpseChangeAnimation.action = ChangeAnimationComponent.AnimationAction.Change;
            corpseChangeAnimation.animationID = StringToID.ToID(AnimationNames.settler_dying);
            corpseChangeAnimation.loop = false;

            ++corpseDelta;
          }

          entityManagerService.MarkEntityForDestruction(world, ent);
          --settlerDeleteAmount;
          if (settlerDeleteAmount == 0)
          {
            break;
          }
        }
      }
    }

    public override void Run(EcsSystems systems, float deltaTime = 0)
    {
      int zoneID = world.ZoneID;
      var vworld = entityManagerService.GetVegetationWorld(zoneID);
      // Visible settlers minus the adults in inventory. Example: 12 shown and 10 in inventory
      // means 2 to delete; a negative value deletes nothing, and SettlerVisualsSystem_Init handles
      // spawning.
      int settlerDeleteAmount = filter_allSettlers.GetEntitiesCount() - zoneInventoryService.GetResourceAmount(zoneID, adultSettlerResource);
      int corpseDelta = filter_corpses.GetEntitiesCount() - zoneInventoryService.GetResourceAmount(zoneID, settlerCorpseResource);

      // Settlers not tagged importantForSettlerCount are removed first, and only the remaining
      // budget reaches the others.
      TryToDeleteSettlers(filter_unimportantSettlers, vworld, ref settlerDeleteAmount, ref corpseDelta);
      TryToDeleteSettlers(filter_allSettlers, vworld, ref settlerDeleteAmount, ref corpseDelta);

      // Corpse deltas are positive -> delete corpses
      if (corpseDelta > 0)
      {
        foreach (var ent in filter_corpses)
        {
          // Corpses are destroyed in filter order until the surplus reaches zero.
          entityManagerService.MarkEntityForDestruction(vworld, ent);
          --corpseDelta;
          if (corpseDelta == 0)
          {
            break;
          }
        }
      }

      // Settler is at target after requesting pathfinding to it
      foreach (var entity in filter_justArrivedAtTarget)
      {
        ref ProcessingFluffComponent processingFluffComp = ref world.GetProcessingFluffComponent(entity);
        if (EcsWorld.IsPackedEntityAlive(processingFluffComp.request.requestingEntity))
        {
          ref FluffRequestComponent requestcom = ref world.GetFluffRequestComponent(processingFluffComp.request.requestingEntity);

          FluffRequestComponent.AddOnSiteSettler(ref requestcom, entity);
          // The settler shows the job's end mesh once it is on site.
          SettlerVisualsSystem_Process.SetBoneAttachment(world, entity, renderService, assetService, processingFluffComp.meshAtEnd);
        }
        else
        {
          // The requester is gone, so the job is cancelled and
          // SettlerVisualsSystem_ApplyCancelFluff unwinds it.
          world.AddCancelFluffComponent(entity);
        }

        // Set in both branches; SettlerVisualsSystem_ApplyCancelFluff uses it to start the idle
        // walk from the entry point.
        world.AddTag(entity, EntityTags.searchForEntityTarget);
        if (processingFluffComp.request.fluffRequestType == FluffRequestComponent.FluffRequestType.PlantCell)
        {
          // A PlantCell settler arriving at the requester itself tags the requester with
          // requestBuildingFluff again, if it still exists.
          if (processingFluffComp.request.targetEntity == processingFluffComp.request.requestingEntity)
          {
            if (EcsWorld.IsPackedEntityAlive(processingFluffComp.request.requestingEntity))
            {
              world.AddTag(processingFluffComp.request.requestingEntity, EntityTags.requestBuildingFluff);
            }
          }
        }
      }

      // Settler is at targeted construction site OR at building/resource holder
      foreach (var entity in filter_atTarget)
      {
        ref var processingFluffComp = ref world.GetProcessingFluffComponent(entity);
        // The timer adds up frame time only while the settler stays in this filter, so time spent
        // walking does not count.
        processingFluffComp.timer += deltaTime;
        if (processingFluffComp.timer >= processingFluffComp.timerTarget)
        {
          if (processingFluffComp.request.targetEntity == processingFluffComp.request.requestingEntity)
          {
            // Just finished fluffing building
            if (processingFluffComp.refluffAttempts > 0 && EcsWorld.IsPackedEntityAlive(processingFluffComp.request.requestingEntity))
            {
              --processingFluffComp.refluffAttempts;
              world.RemoveTag(entity, EntityTags.searchForEntityTarget);

              processingFluffComp.timer = 0f;
              FluffRequestComponent.RemoveOnSiteSettler(ref world.GetFluffRequestComponent(processingFluffComp.request.requestingEntity), entity);
              SettlerVisualsSystem_Process.MoveToTarget(world, entity, ref processingFluffComp, pathfindingService, renderService, assetService, 0, 0);  // No resources are carried
            }
            else if (FluffRequestComponent.fluffRequestType_moveBackToRequester.Contains((int)processingFluffComp.request.fluffRequestType))
            {
              if (EcsWorld.IsPackedEntityAlive(processingFluffComp.request.requestingEntity) && processingFluffComp.request.fluffRequestType == FluffRequestComponent.FluffRequestType.HarvestCell)
              {
                ref var cellProduction = ref world.GetCellProductionComponent(processingFluffComp.request.requestingEntity);
                var seedTech = assetService.GetSeedTechnology(cellProduction.currentSeedTechnology);
                // data0 is used as a cell index, so it is range-checked against cellCount before
                // ripeness is reset to the seed's initial value.
                if (seedTech.fluffResetRipenessOnHarvest && processingFluffComp.request.data0 < cellProduction.cellCount)
                {
                  cellProduction.ripeness[processingFluffComp.request.data0] = seedTech.initialRipeness;
                }
              }

              // The job type becomes Production; if the requester has died since the check above,
              // the job is cancelled.
              if (!TryMoveToRequestingEntity(entity, ref processingFluffComp, FluffRequestComponent.FluffRequestType.Production))
              {
                world.AddCancelFluffComponent(entity);
              }
            }
            else
            {
              // Just finished production
              // Settler will try to deliver resources to nearby storage

              ref CancelFluffComponent cancelFluffComp = ref world.AddCancelFluffComponent(entity);

              // Without a production output the cancel keeps its default follow-up, so
              // SettlerVisualsSystem_ApplyCancelFluff delivers nothing.
              if (processingFluffComp.request.fluffRequestType == FluffRequestComponent.FluffRequestType.Production &&
                  world.HasProductionComponent(processingFluffComp.request.requestingEntity))
              {
                ref var prod = ref world.GetProductionComponent(processingFluffComp.request.requestingEntity);
                if (prod.outputResources != null && prod.outputResources.Length > 0)
                {
                  cancelFluffComp.followupRequest = CancelFluffComponent.FollowupRequest.DeliverResource;
                  // Only the first output resource is delivered;
                  // SettlerVisualsSystem_ApplyCancelFluff reads it back from data0.
                  cancelFluffComp.data0 = prod.outputResources[0].ResourceID;
                }
              }
            }
          }
          else
          {
            // Just finished at an unwished entity? Move back, then cancel.
            if (!TryMoveToRequestingEntity(entity, ref processingFluffComp, FluffRequestComponent.FluffRequestType.Production))
            {
              world.AddCancelFluffComponent(entity);
            }
          }
        }
      }
    }
  }
}
