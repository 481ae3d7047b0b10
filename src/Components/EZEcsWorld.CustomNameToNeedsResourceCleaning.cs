/*
 * Gives EZEcsWorld typed shortcuts over its per-component EcsPool fields (pTownCenterComponent,
 * pZoneBuffComponent and so on), so callers can read, add and remove components by entity index
 * without fetching pools themselves. Most components get the same set of members. Get and Add
 * return refs straight into pool storage. GetOrAdd and DelIfPresent test Has first. An overload of
 * Has takes a packed entity, resolves its world through EcsWorld.GetPackedWorld and copies the
 * component out. Each component with a MarkDirty method also has a fixed (int, ulong) pair,
 * exposed by a GetBitmaskInfo method and a Bitmask property; MarkDirty passes that same pair to
 * em._MarkComponentDirty together with this world.
 */
using System.Runtime.CompilerServices;
using Components;

namespace Components
{
    public partial class EZEcsWorld : Leopotam.EcsLite.EcsWorld, IGlobalEcsWorld
    {
        #region CustomNameComponent
        /// <summary>
        /// Tests Has before Del, so the call does nothing for an entity that lacks the component.
        /// The pool field is read once into a local, so the test and the removal act on the same
        /// pool reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelCustomNameComponentIfPresent(int entity)
        {
            Leopotam.EcsLite.EcsPool<CustomNameComponent> iCustomNameComponentPool = this.pCustomNameComponent;
            if (iCustomNameComponentPool.Has(entity))
                iCustomNameComponentPool.Del(entity);
        }

        /// <summary>
        /// Passes the entity, this component's pair (0, 137438953472) and this world to
        /// em._MarkComponentDirty. The pair must stay identical to the one returned by
        /// GetBitmaskInfoCustomNameComponent and BitmaskCustomNameComponent; otherwise dirty marks
        /// and mask lookups for this component would disagree.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyCustomNameComponent(int entity)
        {
            em._MarkComponentDirty(entity, 0, 137438953472ul, this);
        }

        /// <summary>
        /// 137438953472 is 2^37, a single set bit. It is paired with 0, which makes this the only
        /// pair in this file whose first value is 0; every other pair here uses 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int, ulong) GetBitmaskInfoCustomNameComponent()
        {
            return (0, 137438953472ul);
        }

        /// <summary>
        /// Property form of the same constant pair. Because ValueTuple is a struct, each read
        /// returns a fresh value without allocating.
        /// </summary>
        public (int, ulong) BitmaskCustomNameComponent
        {
            get {
                return (0, 137438953472ul);
            }
        }
        #endregion

        #region TownCenterComponent
        /// <summary>
        /// Returns a ref into the pool's storage, so writes through it change the stored component
        /// directly. The entity is expected to already have the component; when that is uncertain,
        /// use HasTownCenterComponent or GetOrAddTownCenterComponent instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TownCenterComponent GetTownCenterComponent(int entity)
        {
            return ref pTownCenterComponent.Get(entity);
        }

        /// <summary>
        /// Returns the existing component when there is one; otherwise it adds a default one and
        /// returns that. Testing Has first means repeated calls on one entity never add twice,
        /// whereas Add expects the component to be absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TownCenterComponent GetOrAddTownCenterComponent(int entity)
        {
            Leopotam.EcsLite.EcsPool<TownCenterComponent> iTownCenterComponentPool = this.pTownCenterComponent;
            if (iTownCenterComponentPool.Has(entity))
                return ref iTownCenterComponentPool.Get(entity);

            return ref iTownCenterComponentPool.Add(entity);
        }

        /// <summary>
        /// Resolves the owning world from packedEntity with
        /// EcsWorld.GetPackedWorld&lt;EZEcsWorld&gt; and queries that world, not this instance, so
        /// the answer does not depend on which world the method is called on. The same packedEntity
        /// value is then passed as the entity argument to the resolved world's Has and Get.
        /// </summary>
        public bool HasTownCenterComponent(int packedEntity, out TownCenterComponent result)
        {
            var unpackWorld = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (unpackWorld.HasTownCenterComponent(packedEntity))
            {
                // Assigning the ref returned by Get to a non-ref out parameter copies the struct.
                // Edits the caller makes to result do not reach the pool.
                result = unpackWorld.GetTownCenterComponent(packedEntity);
                return true;
            }

            // On a miss, result is a zero-initialised component, so callers must check the
            // returned bool before reading result.
            result = default;
            return false;
        }

        /// <summary>
        /// Plain membership test on this world's own pool. Here entity is used directly, unlike the
        /// overload above, which first resolves a world from the packed value.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasTownCenterComponent(int entity)
        {
            return pTownCenterComponent.Has(entity);
        }

        /// <summary>
        /// Adds a new component and returns a ref to it for filling in. There is no Has test, so
        /// the entity must not already own one; GetOrAddTownCenterComponent covers the case where
        /// it might.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TownCenterComponent AddTownCenterComponent(int entity)
        {
            return ref pTownCenterComponent.Add(entity);
        }

        /// <summary>
        /// Removes without a Has test. DelTownCenterComponentIfPresent wraps the same call with
        /// that test for entities that may not have the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelTownCenterComponent(int entity)
        {
            pTownCenterComponent.Del(entity);

        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelTownCenterComponentIfPresent(int entity)
        {
            Leopotam.EcsLite.EcsPool<TownCenterComponent> iTownCenterComponentPool = this.pTownCenterComponent;
            if (iTownCenterComponentPool.Has(entity))
                iTownCenterComponentPool.Del(entity);
        }

        /// <summary>
        /// Marks TownCenterComponent dirty with the pair (1, 4194304), where 4194304 is 2^22. The
        /// index-1 masks in this file use bits 22 through 30, one bit per component, so no two of
        /// them overlap.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyTownCenterComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 4194304ul, this);
        }

        /// <summary>
        /// This constant must stay equal to the pair used in MarkDirtyTownCenterComponent and
        /// BitmaskTownCenterComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int, ulong) GetBitmaskInfoTownCenterComponent()
        {
            return (1, 4194304ul);
        }

        public (int, ulong) BitmaskTownCenterComponent
        {
            get {
                return (1, 4194304ul);
            }
        }
        #endregion

        #region BuildingProximityComponent
        /// <summary>
        /// The returned ref aliases pool storage. Capturing it with var instead of ref var makes a
        /// detached copy, and later writes to that copy are lost.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingProximityComponent GetBuildingProximityComponent(int entity)
        {
            return ref pBuildingProximityComponent.Get(entity);
        }

        /// <summary>
        /// Both branches return a ref into the same pool, so the caller fills the component the
        /// same way whether it was just created or already existed.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingProximityComponent GetOrAddBuildingProximityComponent(int entity)
        {
            Leopotam.EcsLite.EcsPool<BuildingProximityComponent> iBuildingProximityComponentPool = this.pBuildingProximityComponent;
            if (iBuildingProximityComponentPool.Has(entity))
                return ref iBuildingProximityComponentPool.Get(entity);

            return ref iBuildingProximityComponentPool.Add(entity);
        }

        /// <summary>
        /// Same lookup as the other packed overloads: the world comes from GetPackedWorld. If that
        /// world lacks the component, false is returned with a default result.
        /// </summary>
        public bool HasBuildingProximityComponent(int packedEntity, out BuildingProximityComponent result)
        {
            var unpackWorld = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (unpackWorld.HasBuildingProximityComponent(packedEntity))
            {
                result = unpackWorld.GetBuildingProximityComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Direct Has test on pBuildingProximityComponent in this world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasBuildingProximityComponent(int entity)
        {
            return pBuildingProximityComponent.Has(entity);
        }

        /// <summary>
        /// Unchecked add. Calling it on an entity that already has the component goes against the
        /// pool's expectation, so pair it with a Has test or use GetOrAdd.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingProximityComponent AddBuildingProximityComponent(int entity)
        {
            return ref pBuildingProximityComponent.Add(entity);
        }

        /// <summary>
        /// Unchecked removal. Call it only when HasBuildingProximityComponent is true, or use the
        /// IfPresent variant.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingProximityComponent(int entity)
        {
            pBuildingProximityComponent.Del(entity);

        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingProximityComponentIfPresent(int entity)
        {
            Leopotam.EcsLite.EcsPool<BuildingProximityComponent> iBuildingProximityComponentPool = this.pBuildingProximityComponent;
            if (iBuildingProximityComponentPool.Has(entity))
                iBuildingProximityComponentPool.Del(entity);
        }

        /// <summary>
        /// Uses bit 23 (8388608) under first value 1, one above TownCenterComponent's bit 22.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyBuildingProximityComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 8388608ul, this);
        }

        /// <summary>
        /// Worked example: ORing this mask with TownCenterComponent's gives 4194304 | 8388608 =
        /// 12582912. ANDing 12582912 with either mask is nonzero, because the two bits are
        /// distinct.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int, ulong) GetBitmaskInfoBuildingProximityComponent()
        {
            return (1, 8388608ul);
        }

        public (int, ulong) BitmaskBuildingProximityComponent
        {
            get {
                return (1, 8388608ul);
            }
        }
        #endregion

        #region FluffPathComponent
        /// <summary>
        /// The ref stays tied to this world's pool. HasFluffPathComponent(packedEntity, out)
        /// instead returns a copy taken from whichever world GetPackedWorld resolves.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FluffPathComponent GetFluffPathComponent(int entity)
        {
            return ref pFluffPathComponent.Get(entity);
        }

        /// <summary>
        /// Reads pFluffPathComponent into a local once, so the Has test and the following Get or
        /// Add use one pool reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FluffPathComponent GetOrAddFluffPathComponent(int entity)
        {
            Leopotam.EcsLite.EcsPool<FluffPathComponent> iFluffPathComponentPool = this.pFluffPathComponent;
            if (iFluffPathComponentPool.Has(entity))
                return ref iFluffPathComponentPool.Get(entity);

            return ref iFluffPathComponentPool.Add(entity);
        }

        /// <summary>
        /// Returns true and a copy of the component when the resolved world has it; otherwise it
        /// returns false and default.
        /// </summary>
        public bool HasFluffPathComponent(int packedEntity, out FluffPathComponent result)
        {
            var unpackWorld = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (unpackWorld.HasFluffPathComponent(packedEntity))
            {
                result = unpackWorld.GetFluffPathComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasFluffPathComponent(int entity)
        {
            return pFluffPathComponent.Has(entity);
        }

        /// <summary>
        /// Unchecked add; test HasFluffPathComponent first if the entity may already have one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FluffPathComponent AddFluffPathComponent(int entity)
        {
            return ref pFluffPathComponent.Add(entity);
        }

        /// <summary>
        /// Unchecked removal; DelFluffPathComponentIfPresent adds the Has guard.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelFluffPathComponent(int entity)
        {
            pFluffPathComponent.Del(entity);

        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelFluffPathComponentIfPresent(int entity)
        {
            Leopotam.EcsLite.EcsPool<FluffPathComponent> iFluffPathComponentPool = this.pFluffPathComponent;
            if (iFluffPathComponentPool.Has(entity))
                iFluffPathComponentPool.Del(entity);
        }

        /// <summary>
        /// Passes (1, 16777216), which is bit 24, together with the entity and this world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyFluffPathComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 16777216ul, this);
        }

        /// <summary>
        /// Must match the arguments of MarkDirtyFluffPathComponent and the value of
        /// BitmaskFluffPathComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int, ulong) GetBitmaskInfoFluffPathComponent()
        {
            return (1, 16777216ul);
        }

        public (int, ulong) BitmaskFluffPathComponent
        {
            get {
                return (1, 16777216ul);
            }
        }
        #endregion

        #region AnimationBuildingComponent
        /// <summary>
        /// Reads or writes the stored AnimationBuildingComponent in place through the returned ref.
        /// The component must already be present.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref AnimationBuildingComponent GetAnimationBuildingComponent(int entity)
        {
            return ref pAnimationBuildingComponent.Get(entity);
        }

        /// <summary>
        /// The Has test routes existing components to Get and missing ones to Add, so the returned
        /// ref is always backed by a stored component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref AnimationBuildingComponent GetOrAddAnimationBuildingComponent(int entity)
        {
            Leopotam.EcsLite.EcsPool<AnimationBuildingComponent> iAnimationBuildingComponentPool = this.pAnimationBuildingComponent;
            if (iAnimationBuildingComponentPool.Has(entity))
                return ref iAnimationBuildingComponentPool.Get(entity);

            return ref iAnimationBuildingComponentPool.Add(entity);
        }

        /// <summary>
        /// Resolves the world from packedEntity. A true result carries a copy; to write back, use
        /// GetAnimationBuildingComponent on the resolved world.
        /// </summary>
        public bool HasAnimationBuildingComponent(int packedEntity, out AnimationBuildingComponent result)
        {
            var unpackWorld = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (unpackWorld.HasAnimationBuildingComponent(packedEntity))
            {
                result = unpackWorld.GetAnimationBuildingComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasAnimationBuildingComponent(int entity)
        {
            return pAnimationBuildingComponent.Has(entity);
        }

        /// <summary>
        /// Adds and returns a ref to the new component without testing Has first.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref AnimationBuildingComponent AddAnimationBuildingComponent(int entity)
        {
            return ref pAnimationBuildingComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelAnimationBuildingComponent(int entity)
        {
            pAnimationBuildingComponent.Del(entity);

        }

        /// <summary>
        /// Guarded removal: absent components are skipped instead of being passed to Del.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelAnimationBuildingComponentIfPresent(int entity)
        {
            Leopotam.EcsLite.EcsPool<AnimationBuildingComponent> iAnimationBuildingComponentPool = this.pAnimationBuildingComponent;
            if (iAnimationBuildingComponentPool.Has(entity))
                iAnimationBuildingComponentPool.Del(entity);
        }

        /// <summary>
        /// Passes (1, 33554432), which is bit 25, one above FluffPathComponent's bit.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyAnimationBuildingComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 33554432ul, this);
        }

        /// <summary>
        /// Same constant as in MarkDirtyAnimationBuildingComponent; the two must change together.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int, ulong) GetBitmaskInfoAnimationBuildingComponent()
        {
            return (1, 33554432ul);
        }

        public (int, ulong) BitmaskAnimationBuildingComponent
        {
            get {
                return (1, 33554432ul);
            }
        }
        #endregion

        #region BuildingInhabitantsComponent
        /// <summary>
        /// Ref into pBuildingInhabitantsComponent's storage; it requires that the component exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingInhabitantsComponent GetBuildingInhabitantsComponent(int entity)
        {
            return ref pBuildingInhabitantsComponent.Get(entity);
        }

        /// <summary>
        /// Safe to call whether or not the entity has the component; the result is always a ref
        /// into the pool.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingInhabitantsComponent GetOrAddBuildingInhabitantsComponent(int entity)
        {
            Leopotam.EcsLite.EcsPool<BuildingInhabitantsComponent> iBuildingInhabitantsComponentPool = this.pBuildingInhabitantsComponent;
            if (iBuildingInhabitantsComponentPool.Has(entity))
                return ref iBuildingInhabitantsComponentPool.Get(entity);

            return ref iBuildingInhabitantsComponentPool.Add(entity);
        }

        /// <summary>
        /// The out value is a copy taken from the world resolved from packedEntity, not necessarily
        /// from this instance.
        /// </summary>
        public bool HasBuildingInhabitantsComponent(int packedEntity, out BuildingInhabitantsComponent result)
        {
            var unpackWorld = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (unpackWorld.HasBuildingInhabitantsComponent(packedEntity))
            {
                result = unpackWorld.GetBuildingInhabitantsComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasBuildingInhabitantsComponent(int entity)
        {
            return pBuildingInhabitantsComponent.Has(entity);
        }

        /// <summary>
        /// Unchecked add; use GetOrAddBuildingInhabitantsComponent when the component may already
        /// be present.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingInhabitantsComponent AddBuildingInhabitantsComponent(int entity)
        {
            return ref pBuildingInhabitantsComponent.Add(entity);
        }

        /// <summary>
        /// Unchecked removal of BuildingInhabitantsComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingInhabitantsComponent(int entity)
        {
            pBuildingInhabitantsComponent.Del(entity);

        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingInhabitantsComponentIfPresent(int entity)
        {
            Leopotam.EcsLite.EcsPool<BuildingInhabitantsComponent> iBuildingInhabitantsComponentPool = this.pBuildingInhabitantsComponent;
            if (iBuildingInhabitantsComponentPool.Has(entity))
                iBuildingInhabitantsComponentPool.Del(entity);
        }

        /// <summary>
        /// Passes (1, 67108864), which is bit 26, to em._MarkComponentDirty along with this world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyBuildingInhabitantsComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 67108864ul, this);
        }

        /// <summary>
        /// 67108864 is 2^26. With bits 22 through 25 below it, ORing the index-1 masks from
        /// TownCenterComponent up to this one gives 130023424, that is bits 22 to 26 all set.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int, ulong) GetBitmaskInfoBuildingInhabitantsComponent()
        {
            return (1, 67108864ul);
        }

        public (int, ulong) BitmaskBuildingInhabitantsComponent
        {
            get {
                return (1, 67108864ul);
            }
        }
        #endregion

        #region FieldOfInfluenceMalusComponent
        /// <summary>
        /// Returns a ref to the stored FieldOfInfluenceMalusComponent; the entity must already have
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FieldOfInfluenceMalusComponent GetFieldOfInfluenceMalusComponent(int entity)
        {
            return ref pFieldOfInfluenceMalusComponent.Get(entity);
        }

        /// <summary>
        /// Checks Has before choosing Get or Add, so a second call on the same entity returns the
        /// existing component instead of adding another.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FieldOfInfluenceMalusComponent GetOrAddFieldOfInfluenceMalusComponent(int entity)
        {
            Leopotam.EcsLite.EcsPool<FieldOfInfluenceMalusComponent> iFieldOfInfluenceMalusComponentPool = this.pFieldOfInfluenceMalusComponent;
            if (iFieldOfInfluenceMalusComponentPool.Has(entity))
                return ref iFieldOfInfluenceMalusComponentPool.Get(entity);

            return ref iFieldOfInfluenceMalusComponentPool.Add(entity);
        }

        /// <summary>
        /// World lookup, Has test and copy, as in the other packed overloads; on false the result
        /// is default.
        /// </summary>
        public bool HasFieldOfInfluenceMalusComponent(int packedEntity, out FieldOfInfluenceMalusComponent result)
        {
            var unpackWorld = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (unpackWorld.HasFieldOfInfluenceMalusComponent(packedEntity))
            {
                result = unpackWorld.GetFieldOfInfluenceMalusComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasFieldOfInfluenceMalusComponent(int entity)
        {
            return pFieldOfInfluenceMalusComponent.Has(entity);
        }

        /// <summary>
        /// Unchecked add of a default component, returned by ref for filling in.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FieldOfInfluenceMalusComponent AddFieldOfInfluenceMalusComponent(int entity)
        {
            return ref pFieldOfInfluenceMalusComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelFieldOfInfluenceMalusComponent(int entity)
        {
            pFieldOfInfluenceMalusComponent.Del(entity);

        }

        /// <summary>
        /// Removes only if present; the pool is read once into a local for both steps.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelFieldOfInfluenceMalusComponentIfPresent(int entity)
        {
            Leopotam.EcsLite.EcsPool<FieldOfInfluenceMalusComponent> iFieldOfInfluenceMalusComponentPool = this.pFieldOfInfluenceMalusComponent;
            if (iFieldOfInfluenceMalusComponentPool.Has(entity))
                iFieldOfInfluenceMalusComponentPool.Del(entity);
        }

        /// <summary>
        /// Passes (1, 134217728), which is bit 27.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyFieldOfInfluenceMalusComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 134217728ul, this);
        }

        /// <summary>
        /// 134217728 is 2^27. Keep this constant equal to the pair in
        /// MarkDirtyFieldOfInfluenceMalusComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int, ulong) GetBitmaskInfoFieldOfInfluenceMalusComponent()
        {
            return (1, 134217728ul);
        }

        public (int, ulong) BitmaskFieldOfInfluenceMalusComponent
        {
            get {
                return (1, 134217728ul);
            }
        }
        #endregion

        #region BuffTriggerComponent
        /// <summary>
        /// Ref into pBuffTriggerComponent; writes through it update the stored component at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuffTriggerComponent GetBuffTriggerComponent(int entity)
        {
            return ref pBuffTriggerComponent.Get(entity);
        }

        /// <summary>
        /// Returns the existing component, or a newly added default one if the entity had none.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuffTriggerComponent GetOrAddBuffTriggerComponent(int entity)
        {
            Leopotam.EcsLite.EcsPool<BuffTriggerComponent> iBuffTriggerComponentPool = this.pBuffTriggerComponent;
            if (iBuffTriggerComponentPool.Has(entity))
                return ref iBuffTriggerComponentPool.Get(entity);

            return ref iBuffTriggerComponentPool.Add(entity);
        }

        /// <summary>
        /// On a hit, copies the component out of the resolved world; changes to result are not
        /// stored.
        /// </summary>
        public bool HasBuffTriggerComponent(int packedEntity, out BuffTriggerComponent result)
        {
            var unpackWorld = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (unpackWorld.HasBuffTriggerComponent(packedEntity))
            {
                result = unpackWorld.GetBuffTriggerComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasBuffTriggerComponent(int entity)
        {
            return pBuffTriggerComponent.Has(entity);
        }

        /// <summary>
        /// Unchecked add; the entity must not already have the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuffTriggerComponent AddBuffTriggerComponent(int entity)
        {
            return ref pBuffTriggerComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuffTriggerComponent(int entity)
        {
            pBuffTriggerComponent.Del(entity);

        }

        /// <summary>
        /// Guarded removal for entities that may lack the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuffTriggerComponentIfPresent(int entity)
        {
            Leopotam.EcsLite.EcsPool<BuffTriggerComponent> iBuffTriggerComponentPool = this.pBuffTriggerComponent;
            if (iBuffTriggerComponentPool.Has(entity))
                iBuffTriggerComponentPool.Del(entity);
        }

        /// <summary>
        /// Passes (1, 268435456), which is bit 28.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyBuffTriggerComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 268435456ul, this);
        }

        /// <summary>
        /// 268435456 is 2^28. It must match MarkDirtyBuffTriggerComponent and
        /// BitmaskBuffTriggerComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int, ulong) GetBitmaskInfoBuffTriggerComponent()
        {
            return (1, 268435456ul);
        }

        public (int, ulong) BitmaskBuffTriggerComponent
        {
            get {
                return (1, 268435456ul);
            }
        }
        #endregion

        #region ZoneBuffComponent
        /// <summary>
        /// Ref to the stored ZoneBuffComponent; it requires that the component is present.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ZoneBuffComponent GetZoneBuffComponent(int entity)
        {
            return ref pZoneBuffComponent.Get(entity);
        }

        /// <summary>
        /// Either branch returns a ref into pZoneBuffComponent, so callers can write fields
        /// immediately.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ZoneBuffComponent GetOrAddZoneBuffComponent(int entity)
        {
            Leopotam.EcsLite.EcsPool<ZoneBuffComponent> iZoneBuffComponentPool = this.pZoneBuffComponent;
            if (iZoneBuffComponentPool.Has(entity))
                return ref iZoneBuffComponentPool.Get(entity);

            return ref iZoneBuffComponentPool.Add(entity);
        }

        /// <summary>
        /// Resolves the world from packedEntity and copies the component out on success; otherwise
        /// it returns false and default.
        /// </summary>
        public bool HasZoneBuffComponent(int packedEntity, out ZoneBuffComponent result)
        {
            var unpackWorld = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (unpackWorld.HasZoneBuffComponent(packedEntity))
            {
                result = unpackWorld.GetZoneBuffComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasZoneBuffComponent(int entity)
        {
            return pZoneBuffComponent.Has(entity);
        }

        /// <summary>
        /// Unchecked add returning a ref to the new component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ZoneBuffComponent AddZoneBuffComponent(int entity)
        {
            return ref pZoneBuffComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelZoneBuffComponent(int entity)
        {
            pZoneBuffComponent.Del(entity);

        }

        /// <summary>
        /// Has test first, so absent components are not passed to Del.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelZoneBuffComponentIfPresent(int entity)
        {
            Leopotam.EcsLite.EcsPool<ZoneBuffComponent> iZoneBuffComponentPool = this.pZoneBuffComponent;
            if (iZoneBuffComponentPool.Has(entity))
                iZoneBuffComponentPool.Del(entity);
        }

        /// <summary>
        /// Passes (1, 536870912), which is bit 29.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyZoneBuffComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 536870912ul, this);
        }

        /// <summary>
        /// 536870912 is 2^29. It must stay equal to the pair in MarkDirtyZoneBuffComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int, ulong) GetBitmaskInfoZoneBuffComponent()
        {
            return (1, 536870912ul);
        }

        public (int, ulong) BitmaskZoneBuffComponent
        {
            get {
                return (1, 536870912ul);
            }
        }
        #endregion

        #region ResourceCleanerComponent
        /// <summary>
        /// Ref into pResourceCleanerComponent; the entity must already have the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ResourceCleanerComponent GetResourceCleanerComponent(int entity)
        {
            return ref pResourceCleanerComponent.Get(entity);
        }

        /// <summary>
        /// Looks up once through the local pool reference, then returns the existing component or
        /// adds one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ResourceCleanerComponent GetOrAddResourceCleanerComponent(int entity)
        {
            Leopotam.EcsLite.EcsPool<ResourceCleanerComponent> iResourceCleanerComponentPool = this.pResourceCleanerComponent;
            if (iResourceCleanerComponentPool.Has(entity))
                return ref iResourceCleanerComponentPool.Get(entity);

            return ref iResourceCleanerComponentPool.Add(entity);
        }

        /// <summary>
        /// The copy in result comes from the world resolved via GetPackedWorld; to change the
        /// stored value, write through GetResourceCleanerComponent on that world.
        /// </summary>
        public bool HasResourceCleanerComponent(int packedEntity, out ResourceCleanerComponent result)
        {
            var unpackWorld = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (unpackWorld.HasResourceCleanerComponent(packedEntity))
            {
                result = unpackWorld.GetResourceCleanerComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasResourceCleanerComponent(int entity)
        {
            return pResourceCleanerComponent.Has(entity);
        }

        /// <summary>
        /// Unchecked add; pair it with HasResourceCleanerComponent when presence is unknown.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ResourceCleanerComponent AddResourceCleanerComponent(int entity)
        {
            return ref pResourceCleanerComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelResourceCleanerComponent(int entity)
        {
            pResourceCleanerComponent.Del(entity);

        }

        /// <summary>
        /// Guarded removal of ResourceCleanerComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelResourceCleanerComponentIfPresent(int entity)
        {
            Leopotam.EcsLite.EcsPool<ResourceCleanerComponent> iResourceCleanerComponentPool = this.pResourceCleanerComponent;
            if (iResourceCleanerComponentPool.Has(entity))
                iResourceCleanerComponentPool.Del(entity);
        }

        /// <summary>
        /// Passes (1, 1073741824), which is bit 30, the highest bit used by any mask in this file.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyResourceCleanerComponent(int entity)
        {
            em._MarkComponentDirty(entity, 1, 1073741824ul, this);
        }

        /// <summary>
        /// 1073741824 is 2^30. Together with bits 22 to 29, the index-1 masks here OR to
        /// 2143289344, that is bits 22 to 30 all set.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int, ulong) GetBitmaskInfoResourceCleanerComponent()
        {
            return (1, 1073741824ul);
        }

        public (int, ulong) BitmaskResourceCleanerComponent
        {
            get {
                return (1, 1073741824ul);
            }
        }
        #endregion

        #region NeedsResourceCleaningComponent
        /// <summary>
        /// Ref to the stored NeedsResourceCleaningComponent; it requires that the component exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref NeedsResourceCleaningComponent GetNeedsResourceCleaningComponent(int entity)
        {
            return ref pNeedsResourceCleaningComponent.Get(entity);
        }

        /// <summary>
        /// Returns the current component, or adds a default one first when the entity has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref NeedsResourceCleaningComponent GetOrAddNeedsResourceCleaningComponent(int entity)
        {
            Leopotam.EcsLite.EcsPool<NeedsResourceCleaningComponent> iNeedsResourceCleaningComponentPool = this.pNeedsResourceCleaningComponent;
            if (iNeedsResourceCleaningComponentPool.Has(entity))
                return ref iNeedsResourceCleaningComponentPool.Get(entity);

            return ref iNeedsResourceCleaningComponentPool.Add(entity);
        }

        /// <summary>
        /// Resolves the world from packedEntity, then tests and copies from that world; on false,
        /// result is default.
        /// </summary>
        public bool HasNeedsResourceCleaningComponent(int packedEntity, out NeedsResourceCleaningComponent result)
        {
            var unpackWorld = Leopotam.EcsLite.EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
            if (unpackWorld.HasNeedsResourceCleaningComponent(packedEntity))
            {
                result = unpackWorld.GetNeedsResourceCleaningComponent(packedEntity);
                return true;
            }

            result = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasNeedsResourceCleaningComponent(int entity)
        {
            return pNeedsResourceCleaningComponent.Has(entity);
        }

        /// <summary>
        /// Unchecked add; the entity must not already own this component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref NeedsResourceCleaningComponent AddNeedsResourceCleaningComponent(int entity)
        {
            return ref pNeedsResourceCleaningComponent.Add(entity);
        }

        /// <summary>
        /// Unchecked removal; use the IfPresent variant when the component may be absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelNeedsResourceCleaningComponent(int entity)
        {
            pNeedsResourceCleaningComponent.Del(entity);

        }

        /// <summary>
        /// Removes NeedsResourceCleaningComponent only when the pool reports it present, so the
        /// call is harmless on entities without it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelNeedsResourceCleaningComponentIfPresent(int entity)
        {
            Leopotam.EcsLite.EcsPool<NeedsResourceCleaningComponent> iNeedsResourceCleaningComponentPool = this.pNeedsResourceCleaningComponent;
            if (iNeedsResourceCleaningComponentPool.Has(entity))
                iNeedsResourceCleaningComponentPool.Del(entity);
        }
        #endregion

    }
}
