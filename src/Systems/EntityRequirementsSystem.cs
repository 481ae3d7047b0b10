/*
 * Checks, each run, whether buildings in a zone have the nearby entities their recipe needs, and
 * binds them to a target entity whose iterations they draw on. PreInit builds two filters and a
 * table of coarse-grid queries. The filters split requirement-checking buildings by whether they
 * already hold a TargetComponent, and the table is indexed by the requirement's entity type, with
 * some queries aimed at the zone's vegetation world. Run first serves buildings that have a
 * target, consuming an iteration or dropping the target, then counts matching entities around
 * buildings without one. On most paths NeedsRecipeElementInitialization is cleared afterwards,
 * which takes the building out of both filters.
 */
using System;
using System.Collections.Generic;
using Components;
using Leopotam.EcsLite;
using Service.EntityManager;
using Service.CoarseGrid;
using UnityEngine;
using static Components.EntityRequirementsComponent;

namespace Systems
{
    public partial class EntityRequirementsSystem : DefaultSystem<EZEcsWorld>
    {
        public EntityRequirementsSystem(EZEcsWorld world) : base(world)
        {
        }

        public override void PreInit(EcsSystems systems)
        {
            // The vegetation world for this zone is fetched before the queries are built, because
            // several of them run against it rather than against the building world.
            vegWorld = entityManagerService.GetVegetationWorld(world.ZoneID);

            // Buildings that still need their recipe element initialised, are not marked done or
            // waiting on a production check, and already point at a target entity.
            filterEntityRequirementsWithDestination = world.Filter<EntityRequirementsComponent>()
                                                            .Inc<TransformComponent>()
                                                            .Inc<FieldOfInfluenceComponent>()
                                                            .Inc<TargetComponent>()
                                                            .TagsSet(TagsUtil.TagMask(EntityTags.EntityRequirements,EntityTags.NeedsRecipeElementInitialization))
                                                            .TagsNotSet(TagsUtil.TagMask(EntityTags.EntityRequirementsDone,EntityTags.NeedsProductionCheck))
                                                            .End<FilterEntityRequirements>();

            // Same selection as above but for buildings with no TargetComponent; these are the
            // ones whose surroundings get counted in HandleRequirementsWITHOUTTarget.
            filterEntityRequirementsWithoutDestination = world.Filter<EntityRequirementsComponent>()
                                                            .Inc<TransformComponent>()
                                                            .Inc<FieldOfInfluenceComponent>()
                                                            .Exc<TargetComponent>()
                                                            .TagsSet(TagsUtil.TagMask(EntityTags.EntityRequirements,EntityTags.NeedsRecipeElementInitialization))
                                                            .TagsNotSet(TagsUtil.TagMask(EntityTags.EntityRequirementsDone,EntityTags.NeedsProductionCheck))
                                                            .End<FilterEntityRequirements>();

            // Indexed by the numeric value of the requirement's entityType, so slot order must
            // match that enum; every query here skips entities tagged RequirementDead.
            query2requirementType = new CoarseQuery[14];

            //BuildingCategory
            query2requirementType[0] = new CoarseQueryBuilder(world)
                                        .IncComponent<BuildingCategoryComponent>()
                                        .IncComponent<TransformComponent>()
                                        .SetTags(TagsUtil.TagMask(EntityTags.EntityRequirements, EntityTags.NeedsRecipeElementInitialization))
                                        .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                        .Finish();
            //Production
            query2requirementType[1] = new CoarseQueryBuilder(world)
                                        .IncComponent<TransformComponent>()
                                        .IncComponent<ProductionComponent>()
                                        .SetTags(TagsUtil.TagMask(EntityTags.EntityRequirements, EntityTags.NeedsRecipeElementInitialization))
                                        .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                        .Finish();
            //BuildingCategory
            query2requirementType[2] = new CoarseQueryBuilder(vegWorld)
                                        .IncComponent<TransformComponent>()
                                        .IncComponent<BuildingCategoryComponent>()
                                        .SetTags(TagsUtil.TagMask(EntityTags.NatureQuery, EntityTags.Vegetation, EntityTags.EntityRequirements))
                                        .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                        .Finish();
            //All structures (Without BuildingCategory), mostly the field could not be used since it is not part of the BuildingCategory - it is more a structure than a building and therfore does not have this component
            query2requirementType[3] = new CoarseQueryBuilder(world)
                                        .IncComponent<TransformComponent>()
                                        .SetTags(TagsUtil.TagMask(EntityTags.EntityRequirements, EntityTags.Structure))
                                        .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                        .Finish();
            //Storages
            query2requirementType[4] = new CoarseQueryBuilder(world)
                                        .IncComponent<BuildingCategoryComponent>()
                                        .IncComponent<TransformComponent>()
                                        .IncComponent<StorageComponent>()
                                        .SetTags(TagsUtil.TagMask(EntityTags.EntityRequirements, EntityTags.NeedsRecipeElementInitialization))
                                        .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                        .Finish();
            //Standing trees
            query2requirementType[5] = new CoarseQueryBuilder(vegWorld)
                                        .IncComponent<TransformComponent>()
                                        .IncComponent<IterationsComponent>()
                                        .SetTags(TagsUtil.TagMask(EntityTags.NatureQuery, EntityTags.HasIterations, EntityTags.EntityRequirements))
                                        .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                        .Finish();
            //Aggressive Nature
            query2requirementType[6] = new CoarseQueryBuilder(vegWorld)
                                        .IncComponent<TransformComponent>()
                                        .IncComponent<IterationsComponent>()
                                        .SetTags(TagsUtil.TagMask(EntityTags.NatureQuery, EntityTags.HasIterations, EntityTags.Aggressive, EntityTags.EntityRequirements))
                                        .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                        .Finish();
            // Kept outside the table and used only as a second try for the standing-trees
            // requirement when that query returns nothing, so entities tagged TreeGrowing can
            // satisfy it.
            queryTreeGrowing = new CoarseQueryBuilder(vegWorld)
                                        .IncComponent<TransformComponent>()
                                        .IncComponent<IterationsComponent>()
                                        .SetTags(TagsUtil.TagMask(EntityTags.NatureQuery, EntityTags.HasIterations, EntityTags.TreeGrowing, EntityTags.EntityRequirements))
                                        .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                        .Finish();
            //Standing Bushes
            query2requirementType[7] = new CoarseQueryBuilder(vegWorld)
                                        .IncComponent<TransformComponent>()
                                        .IncComponent<IterationsComponent>()
                                        .SetTags(TagsUtil.TagMask(EntityTags.NatureQuery, EntityTags.Bush, EntityTags.HasIterations, EntityTags.EntityRequirements))
                                        .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                        .Finish();
            //Resource nodes
            query2requirementType[8] = new CoarseQueryBuilder(vegWorld)
                                        .IncComponent<TransformComponent>()
                                        .IncComponent<IterationsComponent>()
                                        .SetTags(TagsUtil.TagMask(EntityTags.NatureQuery, EntityTags.ResourceNode, EntityTags.HasIterations, EntityTags.EntityRequirements))
                                        .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                        .Finish();
            //Harvestables -> sticks, wheat, mushrooms ... or other harvestable like prepared meat ...
            query2requirementType[12] = new CoarseQueryBuilder(vegWorld)
                                       .IncComponent<TransformComponent>()
                                       .IncComponent<IterationsComponent>()
                                       .SetTags(TagsUtil.TagMask(EntityTags.NatureQuery, EntityTags.HasIterations, EntityTags.Harvestables, EntityTags.EntityRequirements))
                                       .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                       .Finish();
            //Ore
            query2requirementType[13] = new CoarseQueryBuilder(vegWorld)
                                       .IncComponent<TransformComponent>()
                                       .IncComponent<IterationsComponent>()
                                       .SetTags(TagsUtil.TagMask(EntityTags.NatureQuery, EntityTags.HasIterations, EntityTags.Ore, EntityTags.EntityRequirements))
                                       .SetTagsNotSet(TagsUtil.TagMask(EntityTags.RequirementDead))
                                       .Finish();

        }

        public override void Init(EcsSystems systems)
        {
        }

        public override void Run(EcsSystems systems, float deltaTime = 0f)
        {
            HandleRequirementsWithTarget();
            HandleRequirementsWITHOUTTarget();
        }

        /// <summary>
        /// Places a sphere of scale 2 at the entity's position, keyed by building, so each building
        /// gets at most one sphere, which later calls just move.
        /// </summary>
        void DEBUG_SetDebugSphere(int entity, int buildingEntity)
        {
            var targetTransform = MWAGlobal.GetTransformComponent(entity);

            if (debugObjects.TryGetValue(buildingEntity, out var go))
            {
                go.transform.position = targetTransform._position;
                return;
            }

            GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            sphere.transform.localScale = new Vector3(2, 2, 2);
            sphere.transform.position = targetTransform._position;
            debugObjects[buildingEntity] = sphere;
        }

        /// <summary>
        /// For each building that already has a target, tries to take one iteration from it. If
        /// that fails (target invalid, no iterations component, or none left), the target link is
        /// dropped and, if the target entity is still valid, its entity group is removed through
        /// the building service.
        /// </summary>
        public void HandleRequirementsWithTarget()
        {
            foreach (var filterEntity in filterEntityRequirementsWithDestination)
            {
                int buildingEntity = filterEntity.Item1;
                // The filter already requires a TargetComponent; this lookup is what hands over
                // its targetEntity.
                if (world.HasTargetComponent(buildingEntity,out var targetComponent))
                {
                    if (!DecreaseIterationComponent(buildingEntity,targetComponent.targetEntity))
                    {
                        world.DelTargetComponent(buildingEntity);
                        if (MWAGlobal.IsEntityValid(targetComponent.targetEntity))
                            buildingService.RemoveTargetEntitygroup(targetComponent.targetEntity);
                    }

                    // Cleared whether or not an iteration was taken, so the building leaves this
                    // filter until something sets the tag again.
                    world.RemoveTag(buildingEntity, EntityTags.NeedsRecipeElementInitialization);
                }
            }
        }

        /// <summary>
        /// Counts entities matching the building's requirement inside its field of influence,
        /// decides pass or fail from the check type, and on a pass may bind the first result as the
        /// building's target.
        /// </summary>
        public void HandleRequirementsWITHOUTTarget()
        {
            foreach (var filterEntity in filterEntityRequirementsWithoutDestination)
            {
                int buildingEntity = filterEntity.Item1;
                FilterEntityRequirements filterSet = filterEntity.Item2;
                var entityRequirment = filterSet.GetEntityRequirementsComponent();
                var foi              = filterSet.GetFieldOfInfluenceComponent();

                bool hasRequirement = false;
                // The enum value doubles as the table index: a type whose value is 5 uses
                // query2requirementType[5].
                int queryTypeIdx = (int)entityRequirment.entityType;
                var query = query2requirementType[queryTypeIdx];
                // Types listed among the vegetation query types are searched in the vegetation
                // world's grid, all others in this zone's own world.
                int targetWorldIdx = Query.__QUERYTYPE_VEGETATION_QUERIES.Contains((uint)entityRequirment.entityType) ? vegWorld.WorldArrayIdx : world.WorldArrayIdx;
                // Asks for dataValue + 1 random entities, one more than the threshold, so the
                // checks below can tell a count above dataValue from one equal to it; results go
                // into the shared queryResults list.
                coarseGridService.QueryRandomEntitiesInRadius(targetWorldIdx, foi.center, foi.radius, entityRequirment.dataValue+1, query, queryResults);

                // Standing-trees requirements fall back to the growing-trees query only when the
                // first search found nothing.
                if (entityRequirment.entityType == QueryType.Vegetation_Standing_Trees && queryResults.Count == 0)
                {
                    coarseGridService.QueryRandomEntitiesInRadius(targetWorldIdx, foi.center, foi.radius, entityRequirment.dataValue + 1, queryTreeGrowing, queryResults);
                }

                // Worked numbers with dataValue 2: LessThan passes for 0 or 1 results,
                // MoreThanEqual needs 3, Equal needs exactly 2.
                if (entityRequirment.checkType == CheckType.LessThan)
                {
                    hasRequirement = queryResults.Count < entityRequirment.dataValue;
                }
                else if (entityRequirment.checkType == CheckType.MoreThanEqual)
                {
                    // Passes only when the count exceeds dataValue, that is, reaches the full
                    // dataValue + 1 that was requested.
                    hasRequirement = queryResults.Count >= entityRequirment.dataValue + 1;
                }
                else if (entityRequirment.checkType == CheckType.Equal)
                {
                    // When the query returns dataValue + 1 entries there are more matches than
                    // dataValue, and this check fails.
                    hasRequirement = queryResults.Count == entityRequirment.dataValue;
                }
                else
                {
                    // Any other check type stops the run with an exception naming the building.
                    throw new Exception($"EntityRequirementsSystem:[{buildingEntity}] Unknown CheckType:{entityRequirment.checkType}");
                }

                // On failure the building is flagged as not meeting its entity requirement and its
                // initialisation tag is cleared, so it is not rechecked until that tag is set
                // again.
                if (!hasRequirement)
                {
                    world.AddRequirementTag( buildingEntity, EntityTags.EntityRequirementsNotDone);
                    //Set ResetExtraTime only if building already produced something
                    //this way we allow authentic production times from the beginning
                    if (world.HasTagAll(buildingEntity, EntityTags.NewProduction))
                    {
                        world.GetTimerComponent(buildingEntity).ResetExtraTime();
                    }
                    // Without this the building would stay in the filter and be recounted every
                    // run.
                    world.RemoveTag(buildingEntity, EntityTags.NeedsRecipeElementInitialization);
                    continue;
                }

                // Requirement met: the not-done flag is lifted before any target is chosen.
                world.RemoveRequirementTag( buildingEntity, EntityTags.EntityRequirementsNotDone);
                // Only requirements that ask for an iteration source bind a target, and only when
                // the search returned at least one entity; a LessThan pass with zero results binds
                // nothing.
                if (entityRequirment.selectIterationComponent && queryResults.Count > 0)
                {
                    // The first of the random results is taken as the target.
                    int targetEntity = queryResults[0].entity;
                    // An iteration-bearing result whose parent holds an IterationsComponent is
                    // swapped for that parent, so iterations are drawn from the parent entity.
                    if (MWAGlobal.HasTagAll(targetEntity, EntityTags.HasIterations) && MWAGlobal.HasParentComponent(targetEntity, out var parentComponent) && MWAGlobal.HasIterationsComponent(parentComponent.parentEntity, out var iterations))
                    {
                        targetEntity = parentComponent.parentEntity;
                        // An exhausted parent fails the requirement again. The continue skips the
                        // tag removal at the end of the loop, so NeedsRecipeElementInitialization
                        // stays set and the building is counted again next run.
                        if (iterations.iterationsLeft == 0)
                        {
                            world.AddRequirementTag( buildingEntity, EntityTags.EntityRequirementsNotDone);
                            continue;
                        }
                    }

                    // Links the building to its target and adds it to the target's entity group.
                    // HandleRequirementsWithTarget later asks the building service to remove that
                    // group once the target can no longer give iterations.
                    world.AddTargetComponent(buildingEntity).targetEntity = targetEntity;
                    MWAGlobal.GetOrAddEntityGroupComponent(targetEntity).AddEntity(buildingEntity);

                    // The first iteration is taken at bind time; the bool result is not used here.
                    DecreaseIterationComponent(buildingEntity, targetEntity);
                }

                world.RemoveTag(buildingEntity, EntityTags.NeedsRecipeElementInitialization);
            }
        }

        /// <summary>
        /// Returns true only when the destination is valid in its own world, has an
        /// IterationsComponent and has at least one iteration left, in which case the building
        /// service consumes one. With zero left it returns false, and if the destination has an
        /// entity group it first clears NeedsIterationCheck on it.
        /// </summary>
        bool DecreaseIterationComponent(int buildingEntity, int newDestinationEntity)
        {
            // The destination can come from the vegetation world as well as this one, so its world
            // is looked up from the entity id instead of using this system's world.
            var globalEcsWorld = EcsUtils.GetGlobalEcsWorld(newDestinationEntity);

            if (!globalEcsWorld.IsEntityValid(newDestinationEntity))
            {
                return false;
            }
            if (globalEcsWorld.HasIterationsComponent(newDestinationEntity))
            {
                if (globalEcsWorld.GetIterationsComponent(newDestinationEntity).iterationsLeft == 0)
                {
                    if (globalEcsWorld.HasEntityGroupComponent(newDestinationEntity, out var entityGroupComponent))
                    {
                        globalEcsWorld.RemoveTag(newDestinationEntity, EntityTags.NeedsIterationCheck);
                        // For resource ruins the tag is also cleared on each child entity,
                        // skipping invalid ones and tolerating a null child list.
                        if (EcsEntityType.IsResourceRuin((EcsWorld)globalEcsWorld, newDestinationEntity) && globalEcsWorld.HasChildrenComponent(newDestinationEntity, out var childrenComponent) && childrenComponent.childEntities != null)
                        {
                            foreach (int childEntity in childrenComponent.childEntities)
                            {
                                if (globalEcsWorld.IsEntityValid(childEntity))
                                    globalEcsWorld.RemoveTag(childEntity, EntityTags.NeedsIterationCheck);
                            }
                        }
                    }

                    return false;
                }
                buildingService.ConsumeIterationOnEntity(newDestinationEntity, globalEcsWorld);
                return true;
            }
            return false;
        }

        public override void Destroy(EcsSystems systems)
        {
        }

        Dictionary<int, GameObject> debugObjects = new Dictionary<int, GameObject>();
        /// <summary>
        /// Shared result buffer reused by every query in HandleRequirementsWITHOUTTarget, so its
        /// contents belong to the most recent query call.
        /// </summary>
        List<CoarseQueryResult> queryResults = new List<CoarseQueryResult>();
    }
}
