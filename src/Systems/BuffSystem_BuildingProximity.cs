/*
 * Keeps building production-speed proximity buffs and housing proximity current as buildings
 * appear, disappear or change. PreInit builds three filters and caches the housing radius. Two of
 * the filters also record added and removed entities in queues. Each Run first recalculates
 * buildings whose changed-tags match a proximity mask. It then recalculates around every building
 * that entered or left the valid, non-paused set. Last, it updates housing proximity around
 * buildings that were added, or houses that were removed. Each queue is cleared after it is
 * processed, so every add or remove event is handled in one Run only.
 */
using Components;
using Service.EntityManager;
using Service.Building;
using Leopotam.EcsLite;
using UnityEngine;
using Mathf = Unity.Mathematics.math;

namespace Systems {
    public partial class BuffSystem_BuildingProximity : DefaultSystem<EZEcsWorld>
    {
        #region constructor

        public BuffSystem_BuildingProximity(EZEcsWorld world) : base(world) { }

        #endregion

        #region systems

        public override void Destroy(EcsSystems systems) {
        }

        public override void Init(EcsSystems systems) {
        }

        public override void PreInit(EcsSystems systems) {
            // Buildings with the production-speed buff enabled that are not being demolished; its
            // in/out queue drives the housing proximity updates below.
            filterBuildings = world.Filter<BuildingCategoryComponent>()
                .TagsSet(TagType.AnyBuildingTypeMask | TagType.Building_ProductionSpeedBuff_enabled)
                .TagsNotSet(TagType.DemolitionInProgressMask)
                .End(EntityManager.MAX_ENTITY_COUNT);
            queueFilterBuildings = filterBuildings.EnableInOut(false);

            // Same building set, limited to entities carrying a ChangedComponent and a transform,
            // so only buildings whose tags just changed are visited.
            filterProximityByChangedTags = world.Filter<BuildingCategoryComponent>()
                .Inc<ChangedComponent>()
                .Inc<TransformComponent>()
                .TagsSet(TagType.AnyBuildingTypeMask | TagType.Building_ProductionSpeedBuff_enabled)
                .TagsNotSet(TagType.DemolitionInProgressMask)
                .End(EntityManager.MAX_ENTITY_COUNT);

            // Buff-enabled buildings with production data that are not paused. A building that
            // pauses or resumes leaves or enters this set, and the in/out queue then triggers
            // recalculation around it.
            filterValidProximityBuildings = world.Filter<BuildingCategoryComponent>()
                .Inc<ProductionComponent>()
                .Inc<TransformComponent>()
                .TagsSet(TagType.AnyBuildingTypeMask | TagType.Building_ProductionSpeedBuff_enabled)
                .TagsNotSet(TagType.Building_ProductionPaused_mask)
                .End(EntityManager.MAX_ENTITY_COUNT);
            queueFilterValidInOut = filterValidProximityBuildings.EnableInOut(false);

            // Read once here and reused in every Run, so a changed housing radius is not picked up
            // later.
            housingRadius = zoneQueryService.GetHousingRadius();
        }

        public override void Run(EcsSystems systems, float dt = default) {


            // calculate for all newly added or with infuenced tags
            foreach ((int entity, _) in filterProximityByChangedTags) {
                ref ChangedComponent changedComponent = ref world.GetChangedComponent(entity);
                // The checks form a priority chain: a building whose change matches several masks
                // is handled by the first matching branch only.
                if (changedComponent.IsChanged(TagType.BuildingProximityChangedMask))
                {
                    buildingService.RecalculateProximityBuffForBuilding(entity, world, true);
                }
                else if (changedComponent.IsChanged(TagType.BuildingBaseProximityChangedMask))
                {
                    buildingService.RecalculateProximityBuffForBuilding(entity, world, false);
                }
                else if (changedComponent.IsChanged(TagType.Building_MaxProximityAffectingStateChanged))
                {
                    // Instead of recalculating this building alone, every building within the
                    // maximum proximity radius of its position is recalculated, and the entity
                    // itself is passed along.
                    TransformComponent transfrm = world.GetTransformComponent(entity);
                    buildingService.RecalculateProximityBuffsForBuildingsInMaxProximityRadius(transfrm._position, world, entity);
                }
            }

            // just recalculate buffs for buildings in right distance
            if (queueFilterValidInOut.HasChanges) {
                // Added and removed entities get the same treatment: any building near the one
                // that changed state has its buff recalculated.
                foreach (int entity in queueFilterValidInOut.added) {
                    TransformComponent transfrm = world.GetTransformComponent(entity);
                    buildingService.RecalculateProximityBuffsForBuildingsInMaxProximityRadius(transfrm._position, world);
                }
                foreach (int entity in queueFilterValidInOut.removed) {
                    TransformComponent transfrm = world.GetTransformComponent(entity);
                    buildingService.RecalculateProximityBuffsForBuildingsInMaxProximityRadius(transfrm._position, world);
                }
                // Clearing the queues here stops the same adds and removes from being handled
                // again next Run.
                queueFilterValidInOut.ClearQueues();
            }

            // just recalculate buffs for buildings in right distance
            if (queueFilterBuildings.HasChanges) {
                foreach (int entity in queueFilterBuildings.added) {
                    TransformComponent building = world.GetTransformComponent(entity);
                    // A newly added buff-enabled building triggers a housing proximity
                    // recalculation around it with the flag set to true.
                    buildingService.RecalculateHousingProximityForRadius(world, building._position, housingRadius, true);
                }
                foreach (int entity in queueFilterBuildings.removed) {
                    // Removed entities that are not houses are skipped; only a removed house
                    // triggers a recalculation, with the flag set to false.
                    if (!EcsUtils.IsHouse(world, entity))
                        continue;
                    TransformComponent building = world.GetTransformComponent(entity);
                    buildingService.RecalculateHousingProximityForRadius(world, building._position, housingRadius, false);
                }
                queueFilterBuildings.ClearQueues();
            }
        }

        #endregion

    }
}
