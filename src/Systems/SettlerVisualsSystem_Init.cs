/*
 * Spawns settler visuals near the town center until the rendered count reaches the adult settlers
 * in zone inventory, capped at MAX_SETTLER_VISUALS. Adult definitions are used in turn, and the
 * position in that list is kept across runs. Each new settler is given a short path in a random
 * direction. Nothing happens while the zone has no town center, and surplus settlers are removed
 * by SettlerVisualsSystem_FinishedProcessing.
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
  public partial class SettlerVisualsSystem_Init : DefaultSystem<EZEcsWorld>
  {
    public SettlerVisualsSystem_Init(EZEcsWorld world) : base(world)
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
      filter_allSettlers = world.Filter<RenderComponent>().TagsSet(EntityTags.requestPath).End();

      var adultSettlers = assetService.GetSettlers(SettlerAssetType.Adults);
      // Definitions are resolved once here so spawning does no asset lookups.
      adultSettlerDefinitions = new EntityDefinition[adultSettlers.Count];
      for (int i = 0; i < adultSettlers.Count; ++i)
      {
        int definitionID = adultSettlers[i];
        adultSettlerDefinitions[i] = assetService.GetEntityDefinition(definitionID);
      }
      settlerResourceID = assetService.GetSettings().resources.resourceID.adult.resourceID;
    }

    public override void Run(EcsSystems systems, float deltaTime = 0)
    {
      int towncenter = 0;
      if (zoneService.GetTowncenter(world.ZoneID, ref towncenter))
      {
        int goal_settlerAmount = zoneInventoryService.GetResourceAmount(world.ZoneID, settlerResourceID);
        int cur_settlerAmount = filter_allSettlers.GetEntitiesCount();
        if (cur_settlerAmount < goal_settlerAmount && cur_settlerAmount < MAX_SETTLER_VISUALS)
        {
          var towncenterPosition = world.GetTransformComponent(towncenter)._position;

          // Fills up to the goal or the cap, whichever is smaller. Example: goal 30, current 5 and
          // a cap of 20 give 15 spawns.
          var spawnCount = Math.Min(goal_settlerAmount, MAX_SETTLER_VISUALS) - cur_settlerAmount;
          for (int i = 0; i < spawnCount; ++i)
          {
            // lastDefinitionIndex persists between runs, so spawns keep cycling through the adult
            // definitions instead of restarting at the first.
            int settlerEntity = entityManagerService.CreateEntityFromAsset(world, adultSettlerDefinitions[lastDefinitionIndex]);
            ref var settlerTransform = ref gworld.GetTransformComponent(settlerEntity);
            // The integer Random.Range gives offsets of -5 to 4 on X and Z around the town center.
            settlerTransform.SetPosition(settlerEntity, towncenterPosition + new Vector3(Random.Range(-5, 5), 0, Random.Range(-5, 5)), gworld);
            // The first path goal is one unit away in a random direction, which starts the new
            // settler walking.
            pathfindingService.RequestPath(settlerTransform._position, settlerTransform._position + Quaternion.Euler(0, Random.Range(0, 360), 0) * Vector3.forward, new IPathfindingService.PathRequestData(settlerEntity, IPathfindingService.PathRequestData.SeekerType.Settler), GraphsToConsider.Zones);

            ++lastDefinitionIndex;
            if (lastDefinitionIndex == adultSettlerDefinitions.Length)
            {
              lastDefinitionIndex = 0;
            }
          }
        }
      }
    }
  }
}
