/*
 * Gives entity-level access to a set of component pools owned by this world, with one block of
 * near-identical members per component type. Most blocks follow one pattern: a ref getter,
 * get-or-add, two Has overloads (a plain one and one that takes a packed value and copies the
 * component out), add, delete, delete-if-present, a dirty marker, and a constant (word index, bit
 * mask) pair given both as a method and as a property. Each component gets one bit in word 0, in
 * ascending powers of two from 1<<17 up to 1<<27. MarkDirty passes that same pair, plus this
 * world, to em. Get and Add assume the caller already knows whether the component is present,
 * while the GetOrAdd and IfPresent variants test Has first.
 */
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;

namespace Components
{
    public partial class EZInterWorld : EcsWorld, IGlobalEcsWorld
    {
        // 1. CoarseGridComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelCoarseGridComponentIfPresent(int entity)
        {
            // The pool is read into a local once so the same instance serves both the Has test and
            // the Del call.
            var pool = pCoarseGridComponent;
            // Del is reached only when the entity holds the component, so calling this twice in a
            // row is harmless: the second call sees Has as false and does nothing.
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        /// <summary>
        /// Flags this entity's CoarseGridComponent as changed through em, using the same index and
        /// mask that the two members below expose.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyCoarseGridComponent(int entity)
        {
            // 131072 is 1<<17, so this sets bit 17 of word 0. If the mask changes here, it must
            // change in GetBitmaskInfoCoarseGridComponent and BitmaskCoarseGridComponent too, or
            // dirty flags and mask lookups will stop agreeing.
            em._MarkComponentDirty(entity, 0, 131072UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int index, ulong mask) GetBitmaskInfoCoarseGridComponent()
        {
            // Returns a constant that does not depend on any entity, so the mask can be read
            // before any entity exists.
            return (0, 131072UL);
        }

        /// <summary>
        /// Property form of the same (0, 131072) pair. Keep it identical to the method above.
        /// </summary>
        public (int index, ulong mask) BitmaskCoarseGridComponent
        {
            get { return (0, 131072UL); }
        }

        // 2. StopPathfinderComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref StopPathfinderComponent GetStopPathfinderComponent(int entity)
        {
            // Returns a reference into the pool's storage, so writes through it change the stored
            // component directly. This method does not call MarkDirtyStopPathfinderComponent
            // itself, so callers that depend on dirty tracking must call it after writing.
            return ref pStopPathfinderComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref StopPathfinderComponent GetOrAddStopPathfinderComponent(int entity)
        {
            // Caching the pool keeps both branches of the ref conditional bound to the same pool
            // instance.
            var pool = pStopPathfinderComponent;
            // Both arms of the conditional must be refs so the caller gets storage and not a copy.
            // Add runs only when Has is false, so an existing value is never replaced. For
            // example, an entity that already holds the component gets its current value back,
            // while an entity without it gets a newly added one.
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        /// <summary>
        /// Resolves a world from packedEntity through GetPackedWorld and then queries that world's
        /// pool, passing the same int as the entity. Because the lookup goes through the resolved
        /// world, it can differ from this instance.
        /// </summary>
        public bool HasStopPathfinderComponent(int packedEntity, out StopPathfinderComponent result)
        {
            var world = GetPackedWorld<EZInterWorld>(packedEntity);
            // This call has no out argument, so it binds to the single-int overload on the
            // resolved world rather than recursing into this method.
            if (world.HasStopPathfinderComponent(packedEntity))
            {
                // Reads through the ref getter and assigns the value to result. This happens only
                // after the Has test passes.
                result = world.GetStopPathfinderComponent(packedEntity);
                return true;
            }
            // On a miss, result is set to default, so callers must check the returned bool before
            // using result.
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasStopPathfinderComponent(int entity)
        {
            // A plain pool membership test on this world. Unlike the overload above, it does no
            // packed-world resolution.
            return pStopPathfinderComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref StopPathfinderComponent AddStopPathfinderComponent(int entity)
        {
            // Adds with no Has check first, so the caller must know the entity lacks the
            // component. Use GetOrAddStopPathfinderComponent when that is not certain.
            return ref pStopPathfinderComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelStopPathfinderComponent(int entity)
        {
            // An unguarded delete. DelStopPathfinderComponentIfPresent is the variant that tests
            // Has first.
            pStopPathfinderComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelStopPathfinderComponentIfPresent(int entity)
        {
            var pool = pStopPathfinderComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyStopPathfinderComponent(int entity)
        {
            // 262144 is 1<<18, the bit just above CoarseGridComponent's, so the two flags never
            // overlap within word 0.
            em._MarkComponentDirty(entity, 0, 262144UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int index, ulong mask) GetBitmaskInfoStopPathfinderComponent()
        {
            // Must stay equal to the property below and to the mask passed in
            // MarkDirtyStopPathfinderComponent.
            return (0, 262144UL);
        }

        public (int index, ulong mask) BitmaskStopPathfinderComponent
        {
            get { return (0, 262144UL); }
        }

        // 3. PatrolComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref PatrolComponent GetPatrolComponent(int entity)
        {
            // Same ref contract as the other getters: writes go straight to the pool and do not
            // mark the component dirty.
            return ref pPatrolComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref PatrolComponent GetOrAddPatrolComponent(int entity)
        {
            var pool = pPatrolComponent;
            // Has decides the branch: Get keeps an existing PatrolComponent untouched, and Add
            // creates one only for entities that lack it.
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasPatrolComponent(int packedEntity, out PatrolComponent result)
        {
            // The world used for the check and the read is the one GetPackedWorld resolves from
            // packedEntity, not necessarily this.
            var world = GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasPatrolComponent(packedEntity))
            {
                result = world.GetPatrolComponent(packedEntity);
                return true;
            }
            // A default value paired with false means "absent", whatever the default contents look
            // like.
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasPatrolComponent(int entity)
        {
            // Overload resolution picks this method for one-argument calls and the packed variant
            // for calls with an out argument.
            return pPatrolComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref PatrolComponent AddPatrolComponent(int entity)
        {
            // Add without a presence check. Pair it with HasPatrolComponent, or use the GetOrAdd
            // form.
            return ref pPatrolComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelPatrolComponent(int entity)
        {
            pPatrolComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelPatrolComponentIfPresent(int entity)
        {
            // Same guard pattern as the other IfPresent deletes: one pool read, then Del only when
            // Has is true.
            var pool = pPatrolComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyPatrolComponent(int entity)
        {
            // 524288 is 1<<19, the third consecutive bit in word 0 after 1<<17 and 1<<18.
            em._MarkComponentDirty(entity, 0, 524288UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int index, ulong mask) GetBitmaskInfoPatrolComponent()
        {
            // Constant pair used for mask lookups. Changing it here without changing
            // MarkDirtyPatrolComponent would split the two.
            return (0, 524288UL);
        }

        public (int index, ulong mask) BitmaskPatrolComponent
        {
            get { return (0, 524288UL); }
        }

        // 4. EntityInfoComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityInfoComponent GetEntityInfoComponent(int entity)
        {
            // A direct ref into EntityInfoComponent storage. Callers that need a change recorded
            // must follow a write with MarkDirtyEntityInfoComponent.
            return ref pEntityInfoComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityInfoComponent GetOrAddEntityInfoComponent(int entity)
        {
            var pool = pEntityInfoComponent;
            // Returns a ref to either the existing component or a freshly added one. Which of the
            // two the caller got cannot be told from the result alone.
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasEntityInfoComponent(int packedEntity, out EntityInfoComponent result)
        {
            // Resolves the target world first, so the following Has and Get both run against that
            // world's pool.
            var world = GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasEntityInfoComponent(packedEntity))
            {
                result = world.GetEntityInfoComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasEntityInfoComponent(int entity)
        {
            // The cheapest presence test here: one pool lookup with no world resolution and no
            // copy.
            return pEntityInfoComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityInfoComponent AddEntityInfoComponent(int entity)
        {
            return ref pEntityInfoComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelEntityInfoComponent(int entity)
        {
            // Unguarded. DelEntityInfoComponentIfPresent checks Has before deleting.
            pEntityInfoComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelEntityInfoComponentIfPresent(int entity)
        {
            var pool = pEntityInfoComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyEntityInfoComponent(int entity)
        {
            // 1048576 is 1<<20. With the three bits before it, word 0 now carries 1<<17 through
            // 1<<20 for the four components so far.
            em._MarkComponentDirty(entity, 0, 1048576UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int index, ulong mask) GetBitmaskInfoEntityInfoComponent()
        {
            // The word index is 0 for every component in this block, so only the mask tells them
            // apart.
            return (0, 1048576UL);
        }

        public (int index, ulong mask) BitmaskEntityInfoComponent
        {
            get { return (0, 1048576UL); }
        }

        // 5. AudioAmbientComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref AudioAmbientComponent GetAudioAmbientComponent(int entity)
        {
            // Returns storage by reference, so assigning through it updates the pool in place.
            return ref pAudioAmbientComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref AudioAmbientComponent GetOrAddAudioAmbientComponent(int entity)
        {
            var pool = pAudioAmbientComponent;
            // A single Has test picks between Get and Add, so at most one component is ever
            // created per call.
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasAudioAmbientComponent(int packedEntity, out AudioAmbientComponent result)
        {
            // The packed lookup reads from the resolved world, and result receives the value read
            // from that world's pool.
            var world = GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasAudioAmbientComponent(packedEntity))
            {
                result = world.GetAudioAmbientComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasAudioAmbientComponent(int entity)
        {
            // Tests this world's AudioAmbientComponent pool only.
            return pAudioAmbientComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref AudioAmbientComponent AddAudioAmbientComponent(int entity)
        {
            return ref pAudioAmbientComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelAudioAmbientComponent(int entity)
        {
            pAudioAmbientComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelAudioAmbientComponentIfPresent(int entity)
        {
            var pool = pAudioAmbientComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyAudioAmbientComponent(int entity)
        {
            // 2097152 is 1<<21. Because every mask here is a single distinct bit, masks can be
            // OR-ed together. For example, 2097152 | 4194304 = 6291456 stands for both audio
            // components at once.
            em._MarkComponentDirty(entity, 0, 2097152UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int index, ulong mask) GetBitmaskInfoAudioAmbientComponent()
        {
            // Keep in step with MarkDirtyAudioAmbientComponent and BitmaskAudioAmbientComponent.
            return (0, 2097152UL);
        }

        public (int index, ulong mask) BitmaskAudioAmbientComponent
        {
            get { return (0, 2097152UL); }
        }

        // 6. AudioOnClickComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref AudioOnClickComponent GetAudioOnClickComponent(int entity)
        {
            // A ref getter. Writing through it does not mark AudioOnClickComponent dirty.
            return ref pAudioOnClickComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref AudioOnClickComponent GetOrAddAudioOnClickComponent(int entity)
        {
            var pool = pAudioOnClickComponent;
            // Existing values are returned as they are. Add runs only for entities without the
            // component.
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasAudioOnClickComponent(int packedEntity, out AudioOnClickComponent result)
        {
            // The resolved world, not this one, answers both the Has and the Get.
            var world = GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasAudioOnClickComponent(packedEntity))
            {
                result = world.GetAudioOnClickComponent(packedEntity);
                return true;
            }
            // The false path leaves result as default, so check the returned bool first.
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasAudioOnClickComponent(int entity)
        {
            return pAudioOnClickComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref AudioOnClickComponent AddAudioOnClickComponent(int entity)
        {
            // Requires the entity to lack the component beforehand, because nothing here tests for
            // it.
            return ref pAudioOnClickComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelAudioOnClickComponent(int entity)
        {
            pAudioOnClickComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelAudioOnClickComponentIfPresent(int entity)
        {
            // Reads the pool once and deletes only when present, so repeated calls are harmless.
            var pool = pAudioOnClickComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyAudioOnClickComponent(int entity)
        {
            // 4194304 is 1<<22, the next bit after AudioAmbientComponent's 1<<21.
            em._MarkComponentDirty(entity, 0, 4194304UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int index, ulong mask) GetBitmaskInfoAudioOnClickComponent()
        {
            return (0, 4194304UL);
        }

        public (int index, ulong mask) BitmaskAudioOnClickComponent
        {
            get { return (0, 4194304UL); }
        }

        // 7. ChildrenComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ChildrenComponent GetChildrenComponent(int entity)
        {
            // Returns ChildrenComponent storage by reference for in-place edits.
            return ref pChildrenComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ChildrenComponent GetOrAddChildrenComponent(int entity)
        {
            var pool = pChildrenComponent;
            // Either the existing ChildrenComponent or a new one. Has alone picks the branch.
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasChildrenComponent(int packedEntity, out ChildrenComponent result)
        {
            // Pool lookups happen on the world resolved from packedEntity, using packedEntity as
            // the entity.
            var world = GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasChildrenComponent(packedEntity))
            {
                result = world.GetChildrenComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasChildrenComponent(int entity)
        {
            // A plain membership test on this world's ChildrenComponent pool.
            return pChildrenComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ChildrenComponent AddChildrenComponent(int entity)
        {
            return ref pChildrenComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelChildrenComponent(int entity)
        {
            pChildrenComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelChildrenComponentIfPresent(int entity)
        {
            var pool = pChildrenComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyChildrenComponent(int entity)
        {
            // 8388608 is 1<<23. Keep it distinct from every other mask in word 0 so that dirty
            // bits do not alias.
            em._MarkComponentDirty(entity, 0, 8388608UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int index, ulong mask) GetBitmaskInfoChildrenComponent()
        {
            // Same constant as the property below and the MarkDirty call above.
            return (0, 8388608UL);
        }

        public (int index, ulong mask) BitmaskChildrenComponent
        {
            get { return (0, 8388608UL); }
        }

        // 8. ChangeGroundTypeComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ChangeGroundTypeComponent GetChangeGroundTypeComponent(int entity)
        {
            // A ref getter. A write through it needs a separate MarkDirtyChangeGroundTypeComponent
            // call to be flagged.
            return ref pChangeGroundTypeComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ChangeGroundTypeComponent GetOrAddChangeGroundTypeComponent(int entity)
        {
            var pool = pChangeGroundTypeComponent;
            // Get on the present branch, Add on the absent one, so existing data survives.
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasChangeGroundTypeComponent(int packedEntity, out ChangeGroundTypeComponent result)
        {
            // Resolves the world from the packed value before testing and reading.
            var world = GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasChangeGroundTypeComponent(packedEntity))
            {
                result = world.GetChangeGroundTypeComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasChangeGroundTypeComponent(int entity)
        {
            // Queries only this world's ChangeGroundTypeComponent pool.
            return pChangeGroundTypeComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ChangeGroundTypeComponent AddChangeGroundTypeComponent(int entity)
        {
            return ref pChangeGroundTypeComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelChangeGroundTypeComponent(int entity)
        {
            pChangeGroundTypeComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelChangeGroundTypeComponentIfPresent(int entity)
        {
            // Guarded delete: Del runs only after Has confirms the component is present.
            var pool = pChangeGroundTypeComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyChangeGroundTypeComponent(int entity)
        {
            // 16777216 is 1<<24.
            em._MarkComponentDirty(entity, 0, 16777216UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int index, ulong mask) GetBitmaskInfoChangeGroundTypeComponent()
        {
            return (0, 16777216UL);
        }

        public (int index, ulong mask) BitmaskChangeGroundTypeComponent
        {
            // Property counterpart of GetBitmaskInfoChangeGroundTypeComponent. The two must match.
            get { return (0, 16777216UL); }
        }

        // 9. HighlightingComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref HighlightingComponent GetHighlightingComponent(int entity)
        {
            // Returns HighlightingComponent storage by reference.
            return ref pHighlightingComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref HighlightingComponent GetOrAddHighlightingComponent(int entity)
        {
            var pool = pHighlightingComponent;
            // Only an absent component triggers Add. A present one is returned unchanged.
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasHighlightingComponent(int packedEntity, out HighlightingComponent result)
        {
            // The lookup world comes from GetPackedWorld, so the result reflects that world's
            // pool.
            var world = GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasHighlightingComponent(packedEntity))
            {
                result = world.GetHighlightingComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasHighlightingComponent(int entity)
        {
            return pHighlightingComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref HighlightingComponent AddHighlightingComponent(int entity)
        {
            // Adds with no presence test. Check with HasHighlightingComponent first, or use
            // GetOrAdd.
            return ref pHighlightingComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelHighlightingComponent(int entity)
        {
            pHighlightingComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelHighlightingComponentIfPresent(int entity)
        {
            var pool = pHighlightingComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyHighlightingComponent(int entity)
        {
            // 33554432 is 1<<25.
            em._MarkComponentDirty(entity, 0, 33554432UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int index, ulong mask) GetBitmaskInfoHighlightingComponent()
        {
            // Constant pair. Editing it requires the same edit in MarkDirtyHighlightingComponent
            // and the property.
            return (0, 33554432UL);
        }

        public (int index, ulong mask) BitmaskHighlightingComponent
        {
            get { return (0, 33554432UL); }
        }

        // 10. ChangedComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ChangedComponent GetChangedComponent(int entity)
        {
            // A ref into ChangedComponent storage. It does not itself set the dirty bit.
            return ref pChangedComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ChangedComponent GetOrAddChangedComponent(int entity)
        {
            var pool = pChangedComponent;
            // A single Has test chooses Get or Add, so the component is never added twice by this
            // call.
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasChangedComponent(int packedEntity, out ChangedComponent result)
        {
            // Resolves the world, then reads that world's ChangedComponent into result when
            // present.
            var world = GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasChangedComponent(packedEntity))
            {
                result = world.GetChangedComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasChangedComponent(int entity)
        {
            // A plain presence test in this world's pool.
            return pChangedComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ChangedComponent AddChangedComponent(int entity)
        {
            return ref pChangedComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelChangedComponent(int entity)
        {
            // Unguarded. DelChangedComponentIfPresent tolerates entities that lack the component.
            pChangedComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelChangedComponentIfPresent(int entity)
        {
            var pool = pChangedComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyChangedComponent(int entity)
        {
            // 67108864 is 1<<26.
            em._MarkComponentDirty(entity, 0, 67108864UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int index, ulong mask) GetBitmaskInfoChangedComponent()
        {
            return (0, 67108864UL);
        }

        public (int index, ulong mask) BitmaskChangedComponent
        {
            get { return (0, 67108864UL); }
        }

        // 11. LockedEntityComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref LockedEntityComponent GetLockedEntityComponent(int entity)
        {
            // Returns LockedEntityComponent storage by reference for in-place updates.
            return ref pLockedEntityComponent.Get(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref LockedEntityComponent GetOrAddLockedEntityComponent(int entity)
        {
            var pool = pLockedEntityComponent;
            // Keeps an existing component and adds one only when Has reports it is absent.
            return ref pool.Has(entity) ? ref pool.Get(entity) : ref pool.Add(entity);
        }

        public bool HasLockedEntityComponent(int packedEntity, out LockedEntityComponent result)
        {
            // Both the presence check and the read go through the world GetPackedWorld returns.
            var world = GetPackedWorld<EZInterWorld>(packedEntity);
            if (world.HasLockedEntityComponent(packedEntity))
            {
                result = world.GetLockedEntityComponent(packedEntity);
                return true;
            }
            // A default result means nothing by itself. Only the false return signals absence.
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasLockedEntityComponent(int entity)
        {
            return pLockedEntityComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref LockedEntityComponent AddLockedEntityComponent(int entity)
        {
            // Requires the entity to lack LockedEntityComponent, because nothing is checked first.
            return ref pLockedEntityComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelLockedEntityComponent(int entity)
        {
            pLockedEntityComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelLockedEntityComponentIfPresent(int entity)
        {
            // Guard pattern: one pool read, then Del only for entities that hold the component.
            var pool = pLockedEntityComponent;
            if (pool.Has(entity))
            {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyLockedEntityComponent(int entity)
        {
            // 134217728 is 1<<27, the highest bit used here. OR-ing all eleven masks from 1<<17 to
            // 1<<27 gives 268304384, which is 2^28 - 2^17.
            em._MarkComponentDirty(entity, 0, 134217728UL, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int index, ulong mask) GetBitmaskInfoLockedEntityComponent()
        {
            // Must equal BitmaskLockedEntityComponent and the mask passed in
            // MarkDirtyLockedEntityComponent.
            return (0, 134217728UL);
        }

        public (int index, ulong mask) BitmaskLockedEntityComponent
        {
            get { return (0, 134217728UL); }
        }

        // 12. ChangeAnimationComponent
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ChangeAnimationComponent GetChangeAnimationComponent(int entity)
        {
            // Returns a reference into ChangeAnimationComponent storage. The entity must already
            // hold the component, since nothing here checks for it.
            return ref pChangeAnimationComponent.Get(entity);
        }
    }
}
