/*
 * Chooses a spawn position inside each spawner's field of influence once its recipe element needs
 * initialisation. It tries a random point first, then a general point search. If both fail, the
 * spawner is flagged as unable to spawn, locked and given a timeout, and the filter excludes
 * locked or timed-out entities. On success it stores the position, flags a production check and
 * clears the initialisation and cannot-spawn tags.
 */
using System;
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using UnityEngine;
using static Components.EntityRequirementsComponent;

namespace Systems
{
    public partial class SpawnEntityRequirementsSystem : DefaultSystem<EZEcsWorld>
    {

        public SpawnEntityRequirementsSystem(EZEcsWorld world) : base(world)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            filterSpawnEntityRequirements = world.Filter<SpawnEntityComponent>()
                                          .Exc<LockedEntityComponent>()
                                          .Exc<TimeoutComponent>()
                                          .TagsSet(TagsUtil.TagMask(EntityTags.SpawnEntity, EntityTags.NeedsRecipeElementInitialization))
                                          .TagsNotSet(TagsUtil.TagMask(EntityTags.RequirementLimitsNotMet))
                                          .End();
            zoneId = world.ZoneID;
        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float deltaTime = 0)
        {
            foreach (var filterEntity in filterSpawnEntityRequirements)
            {
                int entityId = filterEntity.Item1;
                var foi = world.GetFieldOfInfluenceComponent(entityId);
                ref var spawnEntity = ref world.GetSpawnEntityComponent(entityId);
                // Both searches pass the allowed ground types plus a last argument of 6 when that
                // set contains 7, and 7 otherwise.
                if (!terrainService.FindRandomPointInRadius(foi.center, foi.radius, out var spawnPosition, spawnEntity.allowedSpawnGroundTypesHashSet, (uint)(spawnEntity.allowedSpawnGroundTypesHashSet.Contains(7) ? 6 : 7)))
                {
                    // Fallback search in the same radius when no random point was found.
                    if(!terrainService.FindPointInRadius(foi.center, foi.radius, out spawnPosition, spawnEntity.allowedSpawnGroundTypesHashSet, (uint)(spawnEntity.allowedSpawnGroundTypesHashSet.Contains(7) ? 6 : 7)))
                    {
                        world.AddRequirementTag( entityId, EntityTags.RequirementCantSpawn);
                        entityManager.LockEntity(entityId, LockedEntityComponent.LockType.LockedForManual);
                        // The retry delay is 25 s plus a random 0–60 s of game time, so 25 to 85
                        // s, which spreads out retries across spawners.
                        entityManager.AddTimeoutToEntityForGameTimeSec(entityId, 25f + UnityEngine.Random.Range(0f, 60f));
                        continue;
                    }
                }
                spawnEntity.currentSpawnPosition = spawnPosition;
                // NeedsProductionCheck is added here, and removing the initialisation tag takes
                // the entity out of this filter.
                world.AddTag(entityId, EntityTags.NeedsProductionCheck);
                world.RemoveTag(entityId, EntityTags.NeedsRecipeElementInitialization);
                world.RemoveRequirementTag(entityId, EntityTags.RequirementCantSpawn);

            }

        }



        public override void Destroy(EcsSystems systems)
        {
        }

    }
}
