/*
 * Describes a filter applied to entities found by coarse grid lookups. It can skip one entity,
 * match the type bits of an entity's tag mask, require a component and tag mask tied to one ECS
 * world type, and run a delegate with user data. CoarseQueryBuilder assembles a query from a world
 * and creates an EcsWorld.Mask only when a component or tag rule is added. Finish copies that
 * mask's bitmask into the query and recycles the mask. CheckEntity runs the tests in order and
 * returns false at the first one that fails.
 */
using BITS.Serialization;
using Framework;
using Leopotam.EcsLite;
using Service.Backtrace;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Service.CoarseGrid
{
    [Serializable]
    public struct CoarseQuery
    {
        /// <summary>
        /// Consulted only when the bitmask check is on; the builder sets it from its world.
        /// </summary>
        public Type worldType;
        /// <summary>
        /// Default false; Finish and both factory methods set it to true.
        /// </summary>
        public bool active;
        public float acceptableRadius;
        public bool forceRadiusCheck;
        [Tooltip("Ignore this specific entity")]
        public int ignoreEntity;
        public bool usingEntityTypeCheck;
        [Tooltip("The entity type to check for")]
        public ulong entityType;
        [Tooltip("this query is using a bitmask on components and tags for a more specific entity-grouping")]
        public bool usingBitmaskCheck;
        [Tooltip("the bitmask to check")]
        [ViewOnlySerialize] public EcsWorld.Mask.BitMaskData bitmask;
        /// <summary>
        /// When true, the bitmask check accepts entities from worlds of any type.
        /// </summary>
        public bool containsOnlyGlobalComponents;

        /// <summary>
        /// Receives the world, the entity and userData; returning false rejects the entity.
        /// </summary>
        public Func<EcsWorld, int, object, bool> functionFilter;
        public object userData;

        /// <summary>
        /// Created on first error. The query is a struct, so a copy made before that keeps its own
        /// null field.
        /// </summary>
        BacktraceInjector backtraceInject;

        public void SetUserData(object userData)
        {
            this.userData = userData;
        }

        /// <summary>
        /// Failures inside ReportData are caught and logged as a warning instead of propagating.
        /// </summary>
        public void SendErrorToBacktrace(string errorMsg){
            if(backtraceInject == null){
                backtraceInject = new BacktraceInjector();
            }

            try
            {
                backtraceInject.backtrace.ReportData(errorMsg);

            }
            catch (Exception e)
            {
                Debug.LogWarning("Something went wrong using backtrace! " + e.Message + "\n " + e.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool CheckEntity(EcsWorld world, int entity, bool includeFunctionCheck = true)
        {
            // The ignore test comes before any world lookup, so the ignored entity is rejected
            // even if invalid.
            if (entity == ignoreEntity)
            {
                return false;
            }
            if (world == null)
            {
                // A null world is looked up from the packed entity value.
                world = EcsWorld.GetPackedWorld(entity);
            }
            // Invalid entities log a warning and fail the check.
            if (!world.IsEntityValid(entity))
            {
                Framework.Logger.Warning($"Invalid entity in coarse query ({entity}).!");
                return false;
            }

            EcsWorld.EntityData entityData = world.GetEntityData(entity);
            ulong tagEntityType = entityData.bitmask.tagBitMask & EcsWorld.EntityTypeBitsMask;
            if (usingEntityTypeCheck && tagEntityType != entityType)
            {
                return false;
            }
            if(usingBitmaskCheck)
            {
                // Entities from another world type fail unless the mask uses only global
                // components.
                if (world.GetType() != worldType && !containsOnlyGlobalComponents)
                {
                    return false;
                }
                if (!EcsWorld.IsMaskCompatible(ref bitmask, ref entityData.bitmask, entityData.bitmask.tagBitMask))
                {
                    return false;
                }
            }

            // Callers pass false to run only the cheap structural tests and skip the delegate.
            if (includeFunctionCheck)
            {
                if (functionFilter != null && !functionFilter(world, entity, userData))
                {
                    return false;
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static CoarseQuery QueryIgnoreEntity(int ignoreEntity)
        {
            // Matches every entity except ignoreEntity, as long as no other check is switched on.
            return new CoarseQuery(){active = true, ignoreEntity = ignoreEntity};
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static CoarseQuery QueryEntityType(ulong entityType, int ignoreEntity = 0)
        {
            // ignoreEntity defaults to 0, so entity 0 is excluded unless another value is passed.
            return new CoarseQuery(){active = true, entityType = entityType, usingEntityTypeCheck = true, ignoreEntity = ignoreEntity};
        }

        public override bool Equals(object obj)
        {
            if(obj is CoarseQuery ay)
            {
                // Compares the type, mask, ignore, radius, world type and active settings. The
                // delegate is compared only by whether one is set, and userData and
                // forceRadiusCheck are not compared.
                return entityType == ay.entityType &&
                    usingEntityTypeCheck == ay.usingEntityTypeCheck &&
                    usingBitmaskCheck == ay.usingBitmaskCheck &&
                    bitmask.componentMasks[0] == ay.bitmask.componentMasks[0] &&
                    bitmask.componentMasks[1] == ay.bitmask.componentMasks[1] &&
                    bitmask.componentMasks[2] == ay.bitmask.componentMasks[2] &&
                    bitmask.componentMasks[3] == ay.bitmask.componentMasks[3] &&
                    bitmask.TagMaskNotSet == ay.bitmask.TagMaskNotSet && 
                    bitmask.TagMaskSet == ay.bitmask.TagMaskSet &&
                    ignoreEntity == ay.ignoreEntity &&
                    acceptableRadius == ay.acceptableRadius &&
                    worldType == ay.worldType &&
                    containsOnlyGlobalComponents == ay.containsOnlyGlobalComponents &&
                    (functionFilter != null) == (ay.functionFilter != null) &&
                    active == ay.active;
            }
            
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The query is a struct, so calling this on a copy changes only that copy.
        /// </summary>
        public void SetIgnoreEntity(int ignoreEntity)
        {
            this.ignoreEntity = ignoreEntity;
        }
    }
    
    public struct CoarseQueryBuilder
    {
        /// <summary>
        /// Source of the mask; cleared by Finish.
        /// </summary>
        EcsWorld world;
        CoarseQuery query;
        /// <summary>
        /// Null until the first component or tag rule is added.
        /// </summary>
        EcsWorld.Mask mask;

        CoarseQueryBuilder(int entity){
            query = new CoarseQuery();
            world = null;
            mask = null;
            query.ignoreEntity = entity;
        }
        /// <summary>
        /// Going through the EntityType property also turns on the entity-type check.
        /// </summary>
        CoarseQueryBuilder(ulong entityType, int ignoreEntity = 0){
            query = new CoarseQuery();
            world = null;
            mask = null;
            query.ignoreEntity = ignoreEntity;
            EntityType = entityType;
        }

        public CoarseQueryBuilder(EcsWorld world){
            query = new CoarseQuery();
            this.world = world;
            // Recording the world type makes the bitmask check reject entities from other world
            // types.
            query.worldType = world.GetType();
            mask = null;
        }

        public CoarseQueryBuilder(int ignoreEntity, EcsWorld world) : this(world)
        {
            SetIgnoreEntity(ignoreEntity);
        }

        public int IgnoreEntity { get => query.ignoreEntity; set => query.ignoreEntity = value; }
        
        /// <summary>
        /// Setting a type always switches the entity-type check on; there is no setter that
        /// switches it off.
        /// </summary>
        public ulong EntityType { get => query.entityType; set { query.usingEntityTypeCheck = true; query.entityType = value;} }
        public float AcceptableRadius { get => query.acceptableRadius; set => query.acceptableRadius = value; }

        /// <summary>
        /// Returns a copy of the struct builder; chained calls keep working on the returned value.
        /// </summary>
        public CoarseQueryBuilder SetEntityType(ulong entityType){
            EntityType = entityType;
            return this;
        }
        public CoarseQueryBuilder SetIgnoreEntity(int ignoreEntity){
            IgnoreEntity = ignoreEntity;
            return this;
        }

        /// <summary>
        /// The first call creates the mask from the world with T already included, so the builder
        /// must have been created with a world.
        /// </summary>
        public CoarseQueryBuilder IncComponent<T>() where T : struct
        {
            if(mask == null)
            {
                mask = world.Filter<T>();
                return this;
            }
            mask.Inc<T>();
            return this;
        }

        public CoarseQueryBuilder ForceRadiusCheck()
        {
            query.forceRadiusCheck = true;
            return this;
        }

        public CoarseQueryBuilder ExcComponent<T>() where T : struct
        {
            if(mask == null)
            {
                // Starts the mask from Filter(0), the overload SetTags calls with its tag set,
                // before adding the exclusion.
                mask = world.Filter(0);
            }
            mask.Exc<T>();
            return this;
        }

        public CoarseQueryBuilder SetTags(ulong tagsSet)
        {
            if(mask == null)
            {
                // The first tag rule creates the mask from this tag set.
                mask = world.Filter(tagsSet);
                return this;
            }
            mask.TagsSet(tagsSet);
            return this;
        }

        public CoarseQueryBuilder TagsSomeSet(ulong someTagsSet)
        {
            if(mask == null)
            {
                mask = world.Filter(0);
            }
            mask.TagsSomeSet(someTagsSet);
            return this;
        }

        public CoarseQueryBuilder SetTagsNotSet(ulong tagsNotSet)
        {
            if(mask == null)
            {
                mask = world.Filter(0);
            }
            mask.TagsNotSet(tagsNotSet);
            return this;
        }

        public CoarseQueryBuilder SetFunctionFilter(Func<EcsWorld, int, object, bool> functionFilter)
        {
            query.functionFilter = functionFilter;
            return this;
        }

        public CoarseQuery Finish()
        {
            if(mask != null)
            {
                // Cloned before recycling so the query keeps its own copy of the bitmask.
                query.bitmask = mask.GetBitmask().Clone();
                query.usingBitmaskCheck = true;
                mask.Recycle();
                mask = null;
                world = null;

                // Decides whether CheckEntity may accept entities from other world types.
                query.containsOnlyGlobalComponents = EcsUtils.UsingGlobalOnlyComponents(query.bitmask);
            }
            // A query without mask rules is still marked active, with only the type and ignore
            // settings in use.
            query.active = true;
            return query;
        }
    }
}
