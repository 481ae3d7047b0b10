/*
 * Gives typed access to this world's EcsLite component pools. Each component kind has wrappers
 * around one pool field: get, get-or-add, has, add, delete and delete-if-present. Most kinds also
 * carry a fixed (word index, bit mask) pair that names them in a change-tracking bitmask. That
 * pair shows up three times per kind: passed to em._MarkComponentDirty, returned by
 * GetBitmaskInfo…, and exposed by a Bitmask… property. The three copies always hold the same
 * values. Every mask here is in word 0, one bit per kind from 128 (bit 7) up to 65536 (bit 16), so
 * masks of several kinds can be OR'ed without overlap.
 */
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;
using Components;

namespace Components
{
    public partial class EZInterWorld : EcsWorld, IGlobalEcsWorld
    {
        /// <summary>
        /// Returns a reference into the pool slot, so writes through it change the stored component
        /// directly. The Has check lets callers use this whether or not the entity already carries
        /// the component. If it does, they get the existing values through Get. If it does not,
        /// they get a newly added component through Add, which is never reached for an entity that
        /// already has one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TimerSetFlagAfterFinishComponent GetOrAddTimerSetFlagAfterFinishComponent(int entity)
        {
            var pool = pTimerSetFlagAfterFinishComponent; 
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }

        /// <summary>
        /// Reads a component for an entity given in packed form. GetPackedWorld&lt;EZInterWorld&gt;
        /// chooses a world from the packed value, and both the Has check and the read are made on
        /// the world it returns, not on this. The packed value itself is passed on as the entity
        /// argument to those calls.
        /// </summary>
        public bool HasTimerSetFlagAfterFinishComponent(int packedEntity, out TimerSetFlagAfterFinishComponent result)
        {
            var targetWorld = GetPackedWorld<Components.EZInterWorld>(packedEntity);
            if ( targetWorld.HasTimerSetFlagAfterFinishComponent(packedEntity) )
            {
                result = targetWorld.GetTimerSetFlagAfterFinishComponent(packedEntity);
                return true;
            }
            // An out parameter must be assigned on every path, so a miss writes default. Callers
            // should tell a hit from a miss by the bool, not by the contents of result.
            result = default;
            return false;
        }

        /// <summary>
        /// Takes an entity id local to this world, unlike the packed overload above, and answers
        /// from this world's pool alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasTimerSetFlagAfterFinishComponent(int entity)
        {
            return pTimerSetFlagAfterFinishComponent.Has(entity);
        }

        /// <summary>
        /// Adds with no check for an existing component. Use
        /// GetOrAddTimerSetFlagAfterFinishComponent when the entity may already have one. The
        /// returned reference lets the caller fill the new component's fields in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TimerSetFlagAfterFinishComponent AddTimerSetFlagAfterFinishComponent(int entity)
        {
            return ref pTimerSetFlagAfterFinishComponent.Add(entity);
        }

        /// <summary>
        /// Removes unconditionally from this world's pool.
        /// DelTimerSetFlagAfterFinishComponentIfPresent below is the guarded form.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelTimerSetFlagAfterFinishComponent(int entity)
        {
            pTimerSetFlagAfterFinishComponent.Del(entity);
        }

        /// <summary>
        /// Reaches Del only for entities that carry the component, so it is the form to use when
        /// the caller does not know.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelTimerSetFlagAfterFinishComponentIfPresent(int entity)
        {
            var pool = pTimerSetFlagAfterFinishComponent;
            if ( pool.Has(entity) ) {
                pool.Del(entity);
            }
        }

        /// <summary>
        /// Reports a change of this component to em with word index 0, mask 128 and this world as
        /// the owner. 128 is 1 &lt;&lt; 7, so the change lands on bit 7 of word 0.
        /// GetBitmaskInfoTimerSetFlagAfterFinishComponent and
        /// BitmaskTimerSetFlagAfterFinishComponent return the same pair, so all three must change
        /// together if the bit is moved.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyTimerSetFlagAfterFinishComponent(int entity)
        {
            em._MarkComponentDirty(entity, 0, 128U, this);
        }

        /// <summary>
        /// Gives the (word index, mask) pair without marking anything dirty, so callers can build
        /// or test masks themselves. Here i = 0 picks the first ulong, and 128 sets bit 7 within
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int i, ulong mask) GetBitmaskInfoTimerSetFlagAfterFinishComponent()
        {
            return (0, 128U);
        }

        /// <summary>
        /// Property form of the same (0, 128) pair. Because the mask is a ulong, one word can hold
        /// up to 64 component bits.
        /// </summary>
        public (int i, ulong mask) BitmaskTimerSetFlagAfterFinishComponent { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (0, 128U); } }

        // ------------------------
        //  DeBuffComponent
        // ------------------------

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref DeBuffComponent GetDeBuffComponent(int entity)
        {
            // Returns a reference into the pool and assumes the entity already has the component.
            // When that is not certain, check HasDeBuffComponent first or use
            // GetOrAddDeBuffComponent.
            return ref pDeBuffComponent.Get(entity);
        }

        /// <summary>
        /// Same branch as the other get-or-add wrappers: an existing component is returned through
        /// Get, and a missing one is created through Add. Either way the caller receives a writable
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref DeBuffComponent GetOrAddDeBuffComponent(int entity)
        {
            var pool = pDeBuffComponent; 
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }

        /// <summary>
        /// Resolves the world from the packed value through GetPackedWorld, then runs
        /// HasDeBuffComponent and GetDeBuffComponent on that world. On a miss, result is set to
        /// default and false is returned.
        /// </summary>
        public bool HasDeBuffComponent(int packedEntity, out DeBuffComponent result)
        {
            var targetWorld = GetPackedWorld<Components.EZInterWorld>(packedEntity);
            if ( targetWorld.HasDeBuffComponent(packedEntity) )
            {
                result = targetWorld.GetDeBuffComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasDeBuffComponent(int entity)
        {
            return pDeBuffComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref DeBuffComponent AddDeBuffComponent(int entity)
        {
            // Unchecked add. Calling it for an entity that already has the component skips the Has
            // guard that GetOrAddDeBuffComponent applies.
            return ref pDeBuffComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelDeBuffComponent(int entity)
        {
            pDeBuffComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelDeBuffComponentIfPresent(int entity)
        {
            // Holds the pool in a local so the Has check and the Del act on the same pool object.
            var pool = pDeBuffComponent;
            if ( pool.Has(entity) ) {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyDeBuffComponent(int entity)
        {
            // Marks bit 8 of word 0, since 256 is 1 << 8. That is one bit above the timer
            // component's 128, so a word with both marked holds 128 | 256 = 384.
            em._MarkComponentDirty(entity, 0, 256U, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int i, ulong mask) GetBitmaskInfoDeBuffComponent()
        {
            // Must stay equal to the pair passed in MarkDirtyDeBuffComponent, (0, 256), or code
            // that reads the mask and code that sets it would disagree.
            return (0, 256U);
        }

        public (int i, ulong mask) BitmaskDeBuffComponent { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (0, 256U); } }

        // ------------------------
        //  TransformChangedComponent
        // ------------------------

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TransformChangedComponent GetTransformChangedComponent(int entity)
        {
            // Reference return: edits through it go straight into the pool. The entity must
            // already carry the component.
            return ref pTransformChangedComponent.Get(entity);
        }

        /// <summary>
        /// Use when a transform-change entry may already exist, for example when several changes to
        /// the same entity in one pass should share one component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TransformChangedComponent GetOrAddTransformChangedComponent(int entity)
        {
            var pool = pTransformChangedComponent; 
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }

        /// <summary>
        /// Packed lookup. The world is chosen by GetPackedWorld, and both calls go to that world
        /// rather than to this.
        /// </summary>
        public bool HasTransformChangedComponent(int packedEntity, out TransformChangedComponent result)
        {
            var targetWorld = GetPackedWorld<Components.EZInterWorld>(packedEntity);
            if ( targetWorld.HasTransformChangedComponent(packedEntity) )
            {
                result = targetWorld.GetTransformChangedComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasTransformChangedComponent(int entity)
        {
            return pTransformChangedComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TransformChangedComponent AddTransformChangedComponent(int entity)
        {
            // Returns the new slot by reference so its fields can be set right after adding.
            return ref pTransformChangedComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelTransformChangedComponent(int entity)
        {
            pTransformChangedComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelTransformChangedComponentIfPresent(int entity)
        {
            var pool = pTransformChangedComponent;
            if ( pool.Has(entity) ) {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyTransformChangedComponent(int entity)
        {
            // 512 is 1 << 9, so this kind occupies bit 9 of word 0, next to the debuff bit.
            em._MarkComponentDirty(entity, 0, 512U, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int i, ulong mask) GetBitmaskInfoTransformChangedComponent()
        {
            // Same (0, 512) pair as MarkDirtyTransformChangedComponent. Keep both in step.
            return (0, 512U);
        }

        public (int i, ulong mask) BitmaskTransformChangedComponent { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (0, 512U); } }

        // ------------------------
        //  ColliderComponent
        // ------------------------

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ColliderComponent GetColliderComponent(int entity)
        {
            // Returns a reference, so a large component is not passed back by value. The entity is
            // expected to have a collider entry.
            return ref pColliderComponent.Get(entity);
        }

        /// <summary>
        /// Returns the existing collider when present and adds one otherwise, so repeated calls on
        /// one entity never try to add twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ColliderComponent GetOrAddColliderComponent(int entity)
        {
            var pool = pColliderComponent; 
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }

        /// <summary>
        /// On a hit, result gets the value read through the resolved world's GetColliderComponent.
        /// On a miss it gets default and the method returns false.
        /// </summary>
        public bool HasColliderComponent(int packedEntity, out ColliderComponent result)
        {
            var targetWorld = GetPackedWorld<Components.EZInterWorld>(packedEntity);
            if ( targetWorld.HasColliderComponent(packedEntity) )
            {
                result = targetWorld.GetColliderComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasColliderComponent(int entity)
        {
            return pColliderComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ColliderComponent AddColliderComponent(int entity)
        {
            return ref pColliderComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelColliderComponent(int entity)
        {
            pColliderComponent.Del(entity);
        }

        /// <summary>
        /// Safe-order form of DelColliderComponent: Has is checked first, so nothing is deleted
        /// from an entity without a collider.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelColliderComponentIfPresent(int entity)
        {
            var pool = pColliderComponent;
            if ( pool.Has(entity) ) {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyColliderComponent(int entity)
        {
            // 1024 is 1 << 10, putting the collider kind on bit 10 of word 0. Together with the
            // transform bit that is 512 | 1024 = 1536.
            em._MarkComponentDirty(entity, 0, 1024U, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int i, ulong mask) GetBitmaskInfoColliderComponent()
        {
            // Returns the pair used by MarkDirtyColliderComponent, so callers can test bit 10 of
            // word 0 in a mask they hold.
            return (0, 1024U);
        }

        public (int i, ulong mask) BitmaskColliderComponent { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (0, 1024U); } }

        // ------------------------
        //  IterationsComponent
        // ------------------------

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref IterationsComponent GetIterationsComponent(int entity)
        {
            // Assumes an existing component. Use HasIterationsComponent or
            // GetOrAddIterationsComponent when the entity may not have one.
            return ref pIterationsComponent.Get(entity);
        }

        /// <summary>
        /// The Has check chooses between Get and Add, so the returned reference is always valid for
        /// writing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref IterationsComponent GetOrAddIterationsComponent(int entity)
        {
            var pool = pIterationsComponent; 
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }

        /// <summary>
        /// Packed-form read: the out value is filled from the world picked by GetPackedWorld, and
        /// is default when that world reports no component.
        /// </summary>
        public bool HasIterationsComponent(int packedEntity, out IterationsComponent result)
        {
            var targetWorld = GetPackedWorld<Components.EZInterWorld>(packedEntity);
            if ( targetWorld.HasIterationsComponent(packedEntity) )
            {
                result = targetWorld.GetIterationsComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasIterationsComponent(int entity)
        {
            return pIterationsComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref IterationsComponent AddIterationsComponent(int entity)
        {
            return ref pIterationsComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelIterationsComponent(int entity)
        {
            pIterationsComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelIterationsComponentIfPresent(int entity)
        {
            var pool = pIterationsComponent;
            if ( pool.Has(entity) ) {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyIterationsComponent(int entity)
        {
            // 2048 is 1 << 11, so this kind is bit 11 of word 0.
            em._MarkComponentDirty(entity, 0, 2048U, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int i, ulong mask) GetBitmaskInfoIterationsComponent()
        {
            // Same (0, 2048) pair as MarkDirtyIterationsComponent and BitmaskIterationsComponent.
            return (0, 2048U);
        }

        public (int i, ulong mask) BitmaskIterationsComponent { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (0, 2048U); } }

        // ------------------------
        //  EntityDefinitionComponent
        // ------------------------

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityDefinitionComponent GetEntityDefinitionComponent(int entity)
        {
            // Reference into the pool, so changes are written in place. The entity must already
            // have the component.
            return ref pEntityDefinitionComponent.Get(entity);
        }

        /// <summary>
        /// Returns a usable reference whether or not the entity has this component yet. A component
        /// created this way starts with the pool's initial values.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityDefinitionComponent GetOrAddEntityDefinitionComponent(int entity)
        {
            var pool = pEntityDefinitionComponent; 
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }

        /// <summary>
        /// The world comes from GetPackedWorld, and the packed value is forwarded unchanged as the
        /// entity argument to that world's Has and Get.
        /// </summary>
        public bool HasEntityDefinitionComponent(int packedEntity, out EntityDefinitionComponent result)
        {
            var targetWorld = GetPackedWorld<Components.EZInterWorld>(packedEntity);
            if ( targetWorld.HasEntityDefinitionComponent(packedEntity) )
            {
                result = targetWorld.GetEntityDefinitionComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasEntityDefinitionComponent(int entity)
        {
            return pEntityDefinitionComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityDefinitionComponent AddEntityDefinitionComponent(int entity)
        {
            return ref pEntityDefinitionComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelEntityDefinitionComponent(int entity)
        {
            pEntityDefinitionComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelEntityDefinitionComponentIfPresent(int entity)
        {
            var pool = pEntityDefinitionComponent;
            if ( pool.Has(entity) ) {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyEntityDefinitionComponent(int entity)
        {
            // 4096 is 1 << 12, bit 12 of word 0.
            em._MarkComponentDirty(entity, 0, 4096U, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int i, ulong mask) GetBitmaskInfoEntityDefinitionComponent()
        {
            // Returns (0, 4096), the same pair passed to em in MarkDirtyEntityDefinitionComponent.
            return (0, 4096U);
        }

        public (int i, ulong mask) BitmaskEntityDefinitionComponent { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (0, 4096U); } }

        // ------------------------
        //  PathComponent
        // ------------------------

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref PathComponent GetPathComponent(int entity)
        {
            // Reference return into the pool. Call only for entities that have a path component.
            return ref pPathComponent.Get(entity);
        }

        /// <summary>
        /// Avoids a second Add on an entity that already holds a path by returning the existing one
        /// through Get.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref PathComponent GetOrAddPathComponent(int entity)
        {
            var pool = pPathComponent; 
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }

        /// <summary>
        /// Lookup through the world chosen from the packed value. A miss returns false and a
        /// default result.
        /// </summary>
        public bool HasPathComponent(int packedEntity, out PathComponent result)
        {
            var targetWorld = GetPackedWorld<Components.EZInterWorld>(packedEntity);
            if ( targetWorld.HasPathComponent(packedEntity) )
            {
                result = targetWorld.GetPathComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasPathComponent(int entity)
        {
            return pPathComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref PathComponent AddPathComponent(int entity)
        {
            return ref pPathComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelPathComponent(int entity)
        {
            pPathComponent.Del(entity);
        }

        /// <summary>
        /// Deletes only after Has confirms the component, so callers need no check of their own.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelPathComponentIfPresent(int entity)
        {
            var pool = pPathComponent;
            if ( pool.Has(entity) ) {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyPathComponent(int entity)
        {
            // 8192 is 1 << 13, putting this kind on bit 13 of word 0.
            em._MarkComponentDirty(entity, 0, 8192U, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int i, ulong mask) GetBitmaskInfoPathComponent()
        {
            // Same (0, 8192) pair as MarkDirtyPathComponent.
            return (0, 8192U);
        }

        public (int i, ulong mask) BitmaskPathComponent { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (0, 8192U); } }

        // ------------------------
        //  PathfinderComponent
        // ------------------------

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref PathfinderComponent GetPathfinderComponent(int entity)
        {
            // Reference into the pool; the entity must already carry the component.
            return ref pPathfinderComponent.Get(entity);
        }

        /// <summary>
        /// Returns the present component or adds a new one, so callers can fill pathfinder data
        /// without checking first.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref PathfinderComponent GetOrAddPathfinderComponent(int entity)
        {
            var pool = pPathfinderComponent; 
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }

        /// <summary>
        /// Both Has and Get go to the world that GetPackedWorld returns for the packed value.
        /// result is default on a miss.
        /// </summary>
        public bool HasPathfinderComponent(int packedEntity, out PathfinderComponent result)
        {
            var targetWorld = GetPackedWorld<Components.EZInterWorld>(packedEntity);
            if ( targetWorld.HasPathfinderComponent(packedEntity) )
            {
                result = targetWorld.GetPathfinderComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasPathfinderComponent(int entity)
        {
            return pPathfinderComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref PathfinderComponent AddPathfinderComponent(int entity)
        {
            return ref pPathfinderComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelPathfinderComponent(int entity)
        {
            pPathfinderComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelPathfinderComponentIfPresent(int entity)
        {
            var pool = pPathfinderComponent;
            if ( pool.Has(entity) ) {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyPathfinderComponent(int entity)
        {
            // 16384 is 1 << 14, bit 14 of word 0.
            em._MarkComponentDirty(entity, 0, 16384U, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int i, ulong mask) GetBitmaskInfoPathfinderComponent()
        {
            // Matches the pair in MarkDirtyPathfinderComponent, (0, 16384).
            return (0, 16384U);
        }

        public (int i, ulong mask) BitmaskPathfinderComponent { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (0, 16384U); } }

        // ------------------------
        //  RequestPathComponent
        // ------------------------

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref RequestPathComponent GetRequestPathComponent(int entity)
        {
            // Reference return; use only when HasRequestPathComponent holds for this entity.
            return ref pRequestPathComponent.Get(entity);
        }

        /// <summary>
        /// With the Has check, a repeated call for the same entity returns the one existing request
        /// component instead of adding a second.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref RequestPathComponent GetOrAddRequestPathComponent(int entity)
        {
            var pool = pRequestPathComponent; 
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }

        /// <summary>
        /// Packed-form check: the world is picked by GetPackedWorld, and a miss leaves result at
        /// default with a false return.
        /// </summary>
        public bool HasRequestPathComponent(int packedEntity, out RequestPathComponent result)
        {
            var targetWorld = GetPackedWorld<Components.EZInterWorld>(packedEntity);
            if ( targetWorld.HasRequestPathComponent(packedEntity) )
            {
                result = targetWorld.GetRequestPathComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasRequestPathComponent(int entity)
        {
            return pRequestPathComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref RequestPathComponent AddRequestPathComponent(int entity)
        {
            return ref pRequestPathComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelRequestPathComponent(int entity)
        {
            pRequestPathComponent.Del(entity);
        }

        /// <summary>
        /// Guarded delete, useful when a request may already have been removed earlier.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelRequestPathComponentIfPresent(int entity)
        {
            var pool = pRequestPathComponent;
            if ( pool.Has(entity) ) {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyRequestPathComponent(int entity)
        {
            // 32768 is 1 << 15, bit 15 of word 0.
            em._MarkComponentDirty(entity, 0, 32768U, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int i, ulong mask) GetBitmaskInfoRequestPathComponent()
        {
            // Same (0, 32768) pair as MarkDirtyRequestPathComponent.
            return (0, 32768U);
        }

        public (int i, ulong mask) BitmaskRequestPathComponent { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (0, 32768U); } }

        // ------------------------
        //  OnPathReadyComponent
        // ------------------------

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref OnPathReadyComponent GetOnPathReadyComponent(int entity)
        {
            // Reference into the pool; the entity must have the component already.
            return ref pOnPathReadyComponent.Get(entity);
        }

        /// <summary>
        /// Gives a writable reference in both cases: Get when present, Add when absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref OnPathReadyComponent GetOrAddOnPathReadyComponent(int entity)
        {
            var pool = pOnPathReadyComponent; 
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }

        /// <summary>
        /// Reads through the world resolved from the packed value. A false return means result is
        /// default and holds no data from the pool.
        /// </summary>
        public bool HasOnPathReadyComponent(int packedEntity, out OnPathReadyComponent result)
        {
            var targetWorld = GetPackedWorld<Components.EZInterWorld>(packedEntity);
            if ( targetWorld.HasOnPathReadyComponent(packedEntity) )
            {
                result = targetWorld.GetOnPathReadyComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasOnPathReadyComponent(int entity)
        {
            return pOnPathReadyComponent.Has(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref OnPathReadyComponent AddOnPathReadyComponent(int entity)
        {
            return ref pOnPathReadyComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelOnPathReadyComponent(int entity)
        {
            pOnPathReadyComponent.Del(entity);
        }

        /// <summary>
        /// Checks Has before Del, so calling it on an entity without the component does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelOnPathReadyComponentIfPresent(int entity)
        {
            var pool = pOnPathReadyComponent;
            if ( pool.Has(entity) ) {
                pool.Del(entity);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyOnPathReadyComponent(int entity)
        {
            // 65536 is 1 << 16, bit 16 of word 0. This is the highest bit used in this file and
            // needs at least 17 bits, which the ulong mask holds.
            em._MarkComponentDirty(entity, 0, 65536U, this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int i, ulong mask) GetBitmaskInfoOnPathReadyComponent()
        {
            // Returns (0, 65536), matching MarkDirtyOnPathReadyComponent and
            // BitmaskOnPathReadyComponent.
            return (0, 65536U);
        }

        public (int i, ulong mask) BitmaskOnPathReadyComponent { [MethodImpl(MethodImplOptions.AggressiveInlining)] get { return (0, 65536U); } }

        // ------------------------
        //  CoarseGridComponent
        // ------------------------

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref CoarseGridComponent GetCoarseGridComponent(int entity)
        {
            // Reference into the coarse-grid pool. The entity must already carry the component, or
            // a prior HasCoarseGridComponent check is needed.
            return ref pCoarseGridComponent.Get(entity);
        }

        /// <summary>
        /// Uses Has to choose Get or Add, so the returned reference always points at a stored
        /// component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref CoarseGridComponent GetOrAddCoarseGridComponent(int entity)
        {
            var pool = pCoarseGridComponent; 
            if (pool.Has(entity))
            {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }

        /// <summary>
        /// Checks and reads on the world that GetPackedWorld returns for the packed value. On a
        /// miss it sets result to default and returns false.
        /// </summary>
        public bool HasCoarseGridComponent(int packedEntity, out CoarseGridComponent result)
        {
            var targetWorld = GetPackedWorld<Components.EZInterWorld>(packedEntity);
            if ( targetWorld.HasCoarseGridComponent(packedEntity) )
            {
                result = targetWorld.GetCoarseGridComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }

        /// <summary>
        /// Plain-id check against this world's pool only. No packed-world lookup is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasCoarseGridComponent(int entity)
        {
            return pCoarseGridComponent.Has(entity);
        }

        /// <summary>
        /// No existence check; use GetOrAddCoarseGridComponent when the entity may already have
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref CoarseGridComponent AddCoarseGridComponent(int entity)
        {
            return ref pCoarseGridComponent.Add(entity);
        }

        /// <summary>
        /// Unconditional delete from this world's coarse-grid pool. Call it only for entities known
        /// to carry the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelCoarseGridComponent(int entity)
        {
            pCoarseGridComponent.Del(entity);
        }
    }
}
