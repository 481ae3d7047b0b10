/*
 * Gives systems typed access to a set of EcsLite component pools held by the world, mostly through
 * methods that return refs into pool storage. For most component types there is a group of
 * methods. Get, Add and Del forward straight to the pool. GetOrAdd and DelIfPresent check Has
 * first, so the pool is only asked to add an absent component or delete a present one. A
 * packed-entity Has overload resolves a world through GetPackedWorld before reading. Each type
 * with a mask also has a fixed (bitIndex, mask) pair, which MarkDirty passes to
 * ComponentBitmaskUtility and which both bitmask accessors return, so those literals must stay
 * identical.
 */
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;

namespace Components
{
    /// <summary>
    /// EcsLite world with components pools inline (struct) getters and setters methods.
    /// </summary>
    public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld
    {
        /// <summary>
        /// Returns a ref to the entity's existing ResourceSlotRequirementComponent, or adds one and
        /// returns a ref to the new one. Example: the first call for entity 7 finds no component
        /// and takes the Add branch. A second call finds it and takes Get, so writes through either
        /// ref reach the same pool slot. The Has check is what keeps Add from being called for an
        /// entity that already holds the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ResourceSlotRequirementComponent GetOrAddResourceSlotRequirementComponent(int entity)
        {
            // The pool is read once into a local, and the Has, Get and Add calls below all use
            // that same pool.
            var pool = pResourceSlotRequirementComponent;
            if (pool.Has(entity))
                return ref pool.Get(entity);

            return ref pool.Add(entity);
        }

        /// <summary>
        /// Try-style read. On a miss, result is set to default and false is returned. On a hit,
        /// result holds the component value read from the world that GetPackedWorld returns. The
        /// same packedEntity value is handed unchanged to GetPackedWorld and then to that world's
        /// int-entity Has and Get overloads.
        /// </summary>
        public bool HasResourceSlotRequirementComponent(int packedEntity, out ResourceSlotRequirementComponent result)
        {
            EZEcsWorld world = GetPackedWorld<EZEcsWorld>(packedEntity);
            // Checking Has first means Get is reached only for an entity that holds the component.
            if (world.HasResourceSlotRequirementComponent(packedEntity) == false)
            {
                // An out parameter must be assigned on every path, so the miss branch sets default
                // before returning false.
                result = default;
                return false;
            }

            result = world.GetResourceSlotRequirementComponent(packedEntity);
            return true;
        }

        /// <summary>
        /// Membership test on this world's pool only. Unlike the overload above, it does not
        /// resolve any world from its argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasResourceSlotRequirementComponent(int entity) => pResourceSlotRequirementComponent.Has(entity);

        /// <summary>
        /// Adds to this world's pool and returns a ref so the caller can fill the new component in
        /// place. When the component may already exist, GetOrAdd above chooses between Get and Add.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ResourceSlotRequirementComponent AddResourceSlotRequirementComponent(int entity) => ref pResourceSlotRequirementComponent.Add(entity);

        /// <summary>
        /// Plain delete forwarded to the pool. DelIfPresent below wraps the same call in a Has
        /// check.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelResourceSlotRequirementComponent(int entity) => pResourceSlotRequirementComponent.Del(entity);

        /// <summary>
        /// Deletes only when Has reports the component. A call for an entity without one leaves the
        /// pool untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelResourceSlotRequirementComponentIfPresent(int entity)
        {
            EcsPool<ResourceSlotRequirementComponent> pool = pResourceSlotRequirementComponent;
            if (pool.Has(entity) == true)
                pool.Del(entity);
        }

        /// <summary>
        /// Hands this world, the entity and this component's pair (bitIndex 1 and its mask) to
        /// ComponentBitmaskUtility._MarkComponentDirty. GetBitmaskInfo and Bitmask below return the
        /// same pair, so changing one literal without the others makes them disagree.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyResourceSlotRequirementComponent(int entity) => ComponentBitmaskUtility._MarkComponentDirty(entity, 1, 4398046511104UL, this);

        /// <summary>
        /// Returns the literals that MarkDirty passes, with no pool access, so callers can read
        /// this component's bit position directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitIndex, ulong mask) GetBitmaskInfoResourceSlotRequirementComponent() => (1, 4398046511104UL);

        /// <summary>
        /// Property form of the same pair; each read builds a new tuple from the constants. Every
        /// component given a mask in this file uses bitIndex 1 with a mask of its own, so within
        /// that index the mask alone tells the components apart.
        /// </summary>
        public (int bitIndex, ulong mask) BitmaskResourceSlotRequirementComponent => (1, 4398046511104UL);
        /// <summary>
        /// Reads through the pool with no presence check, so the entity must already hold a
        /// ZoneSpecializationComponent. Has or GetOrAdd cover entities that may lack it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ZoneSpecializationComponent GetZoneSpecializationComponent(int entity) => ref pZoneSpecializationComponent.Get(entity);

        /// <summary>
        /// Get-or-add for zone specialization: an entity that has the component yields a ref to it,
        /// otherwise one is added first. Repeated calls never add twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ZoneSpecializationComponent GetOrAddZoneSpecializationComponent(int entity)
        {
            var pool = pZoneSpecializationComponent;
            if (pool.Has(entity))
                return ref pool.Get(entity);

            return ref pool.Add(entity);
        }

        /// <summary>
        /// Packed-entity lookup for zone specialization. It returns true with the stored value when
        /// the resolved world's pool has the component, and false with default when it does not.
        /// </summary>
        public bool HasZoneSpecializationComponent(int packedEntity, out ZoneSpecializationComponent result)
        {
            EZEcsWorld world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (world.HasZoneSpecializationComponent(packedEntity) == false)
            {
                result = default;
                return false;
            }

            result = world.GetZoneSpecializationComponent(packedEntity);
            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasZoneSpecializationComponent(int entity) => pZoneSpecializationComponent.Has(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ZoneSpecializationComponent AddZoneSpecializationComponent(int entity) => ref pZoneSpecializationComponent.Add(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelZoneSpecializationComponent(int entity) => pZoneSpecializationComponent.Del(entity);

        /// <summary>
        /// Safe to call on an entity whether or not it holds the component: with the component, Has
        /// is true and Del removes it; a second call sees Has false and does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelZoneSpecializationComponentIfPresent(int entity)
        {
            EcsPool<ZoneSpecializationComponent> pool = pZoneSpecializationComponent;
            if (pool.Has(entity) == true)
                pool.Del(entity);
        }

        /// <summary>
        /// Marks zone specialization dirty through the shared utility with bitIndex 1 and this
        /// type's own mask, which is the same value the two accessors below return.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyZoneSpecializationComponent(int entity) => ComponentBitmaskUtility._MarkComponentDirty(entity, 1, 8796093022208UL, this);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitIndex, ulong mask) GetBitmaskInfoZoneSpecializationComponent() => (1, 8796093022208UL);

        public (int bitIndex, ulong mask) BitmaskZoneSpecializationComponent => (1, 8796093022208UL);
        /// <summary>
        /// Ref read from the zone state influence pool. Writes through the returned ref change the
        /// stored component, and the entity must already have it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ZoneStateInfluenceComponent GetZoneStateInfluenceComponent(int entity) => ref pZoneStateInfluenceComponent.Get(entity);

        /// <summary>
        /// Chooses between Get and Add by the pool's Has result, so callers that only know the
        /// entity may need the component can use this without checking first.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ZoneStateInfluenceComponent GetOrAddZoneStateInfluenceComponent(int entity)
        {
            var pool = pZoneStateInfluenceComponent;
            if (pool.Has(entity))
                return ref pool.Get(entity);

            return ref pool.Add(entity);
        }

        /// <summary>
        /// Resolves the world for packedEntity, then reads zone state influence from that world's
        /// pool rather than from this instance.
        /// </summary>
        public bool HasZoneStateInfluenceComponent(int packedEntity, out ZoneStateInfluenceComponent result)
        {
            EZEcsWorld world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (world.HasZoneStateInfluenceComponent(packedEntity) == false)
            {
                result = default;
                return false;
            }

            result = world.GetZoneStateInfluenceComponent(packedEntity);
            return true;
        }

        /// <summary>
        /// Direct pool membership for zone state influence, taking an entity id with no
        /// packed-world resolution.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasZoneStateInfluenceComponent(int entity) => pZoneStateInfluenceComponent.Has(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ZoneStateInfluenceComponent AddZoneStateInfluenceComponent(int entity) => ref pZoneStateInfluenceComponent.Add(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelZoneStateInfluenceComponent(int entity) => pZoneStateInfluenceComponent.Del(entity);

        /// <summary>
        /// Guarded delete: the Has check skips Del for entities without zone state influence.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelZoneStateInfluenceComponentIfPresent(int entity)
        {
            EcsPool<ZoneStateInfluenceComponent> pool = pZoneStateInfluenceComponent;
            if (pool.Has(entity) == true)
                pool.Del(entity);
        }

        /// <summary>
        /// Same dirty-marking call shape as the other components, differing only in the mask
        /// literal, which must match GetBitmaskInfo and Bitmask for this type.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyZoneStateInfluenceComponent(int entity) => ComponentBitmaskUtility._MarkComponentDirty(entity, 1, 17592186044416UL, this);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitIndex, ulong mask) GetBitmaskInfoZoneStateInfluenceComponent() => (1, 17592186044416UL);

        public (int bitIndex, ulong mask) BitmaskZoneStateInfluenceComponent => (1, 17592186044416UL);
        /// <summary>
        /// Returns a ref into the road connection pool with no Has check, so it relies on the
        /// caller knowing the component is present.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref RoadConnectionToTownCenterComponent GetRoadConnectionToTownCenterComponent(int entity) => ref pRoadConnectionToTownCenterComponent.Get(entity);

        /// <summary>
        /// Adds a road connection component only when the entity lacks one, then returns a ref into
        /// the pool in either case.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref RoadConnectionToTownCenterComponent GetOrAddRoadConnectionToTownCenterComponent(int entity)
        {
            var pool = pRoadConnectionToTownCenterComponent;
            if (pool.Has(entity))
                return ref pool.Get(entity);

            return ref pool.Add(entity);
        }

        /// <summary>
        /// Reports whether the resolved world holds a road connection component for packedEntity,
        /// and outputs its value or default.
        /// </summary>
        public bool HasRoadConnectionToTownCenterComponent(int packedEntity, out RoadConnectionToTownCenterComponent result)
        {
            EZEcsWorld world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (world.HasRoadConnectionToTownCenterComponent(packedEntity) == false)
            {
                result = default;
                return false;
            }

            result = world.GetRoadConnectionToTownCenterComponent(packedEntity);
            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasRoadConnectionToTownCenterComponent(int entity) => pRoadConnectionToTownCenterComponent.Has(entity);

        /// <summary>
        /// Plain add for road connection; the caller must know the entity has none yet, otherwise
        /// GetOrAdd is the matching call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref RoadConnectionToTownCenterComponent AddRoadConnectionToTownCenterComponent(int entity) => ref pRoadConnectionToTownCenterComponent.Add(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelRoadConnectionToTownCenterComponent(int entity) => pRoadConnectionToTownCenterComponent.Del(entity);

        /// <summary>
        /// Removes road connection only after Has confirms it, so repeated calls are harmless.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelRoadConnectionToTownCenterComponentIfPresent(int entity)
        {
            EcsPool<RoadConnectionToTownCenterComponent> pool = pRoadConnectionToTownCenterComponent;
            if (pool.Has(entity) == true)
                pool.Del(entity);
        }

        /// <summary>
        /// Passes bitIndex 1 and this component's mask to the dirty-marking utility along with this
        /// world, keeping the pair aligned with the accessors below.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyRoadConnectionToTownCenterComponent(int entity) => ComponentBitmaskUtility._MarkComponentDirty(entity, 1, 35184372088832UL, this);

        /// <summary>
        /// Method form of the road connection pair; it matches the property on the next member.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitIndex, ulong mask) GetBitmaskInfoRoadConnectionToTownCenterComponent() => (1, 35184372088832UL);

        public (int bitIndex, ulong mask) BitmaskRoadConnectionToTownCenterComponent => (1, 35184372088832UL);
        /// <summary>
        /// Ref access to grid size for an entity that is already known to carry it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref GridSizeComponent GetGridSizeComponent(int entity) => ref pGridSizeComponent.Get(entity);

        /// <summary>
        /// Grid size get-or-add. For an entity seen for the first time, this adds the component and
        /// returns its ref, and later calls return that same slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref GridSizeComponent GetOrAddGridSizeComponent(int entity)
        {
            var pool = pGridSizeComponent;
            if (pool.Has(entity))
                return ref pool.Get(entity);

            return ref pool.Add(entity);
        }

        /// <summary>
        /// Try-style grid size read through the world that GetPackedWorld resolves, returning false
        /// and default when the component is absent.
        /// </summary>
        public bool HasGridSizeComponent(int packedEntity, out GridSizeComponent result)
        {
            EZEcsWorld world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (world.HasGridSizeComponent(packedEntity) == false)
            {
                result = default;
                return false;
            }

            result = world.GetGridSizeComponent(packedEntity);
            return true;
        }

        /// <summary>
        /// Checks the grid size pool of this world for the raw entity id.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasGridSizeComponent(int entity) => pGridSizeComponent.Has(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref GridSizeComponent AddGridSizeComponent(int entity) => ref pGridSizeComponent.Add(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelGridSizeComponent(int entity) => pGridSizeComponent.Del(entity);

        /// <summary>
        /// Deletes grid size only if present, using the same pool reference for both the check and
        /// the delete.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelGridSizeComponentIfPresent(int entity)
        {
            EcsPool<GridSizeComponent> pool = pGridSizeComponent;
            if (pool.Has(entity) == true)
                pool.Del(entity);
        }

        /// <summary>
        /// Dirty-marks grid size with its own mask under bitIndex 1, matching the tuple returned by
        /// the two members below.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyGridSizeComponent(int entity) => ComponentBitmaskUtility._MarkComponentDirty(entity, 1, 70368744177664UL, this);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitIndex, ulong mask) GetBitmaskInfoGridSizeComponent() => (1, 70368744177664UL);

        /// <summary>
        /// Read-only property returning the grid size pair, built from the same constants that
        /// MarkDirty uses.
        /// </summary>
        public (int bitIndex, ulong mask) BitmaskGridSizeComponent => (1, 70368744177664UL);
        /// <summary>
        /// Bone attachment read with no presence check, so the entity must already have the
        /// component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BoneAttachmentComponent GetBoneAttachmentComponent(int entity) => ref pBoneAttachmentComponent.Get(entity);

        /// <summary>
        /// Looks up bone attachment and adds it on a miss, so the returned ref is valid whether or
        /// not the entity had one before.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BoneAttachmentComponent GetOrAddBoneAttachmentComponent(int entity)
        {
            var pool = pBoneAttachmentComponent;
            if (pool.Has(entity))
                return ref pool.Get(entity);

            return ref pool.Add(entity);
        }

        /// <summary>
        /// Packed-entity try-read for bone attachment; on success result holds the stored value and
        /// the method returns true.
        /// </summary>
        public bool HasBoneAttachmentComponent(int packedEntity, out BoneAttachmentComponent result)
        {
            EZEcsWorld world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (world.HasBoneAttachmentComponent(packedEntity) == false)
            {
                result = default;
                return false;
            }

            result = world.GetBoneAttachmentComponent(packedEntity);
            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasBoneAttachmentComponent(int entity) => pBoneAttachmentComponent.Has(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BoneAttachmentComponent AddBoneAttachmentComponent(int entity) => ref pBoneAttachmentComponent.Add(entity);

        /// <summary>
        /// Direct delete for bone attachment. DelBoneAttachmentComponentIfPresent adds a Has check
        /// in front of the same call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBoneAttachmentComponent(int entity) => pBoneAttachmentComponent.Del(entity);

        /// <summary>
        /// Guarded removal of bone attachment that does nothing when the entity lacks it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBoneAttachmentComponentIfPresent(int entity)
        {
            EcsPool<BoneAttachmentComponent> pool = pBoneAttachmentComponent;
            if (pool.Has(entity) == true)
                pool.Del(entity);
        }

        /// <summary>
        /// Marks bone attachment dirty with bitIndex 1 and its mask, the same pair the accessors
        /// expose.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyBoneAttachmentComponent(int entity) => ComponentBitmaskUtility._MarkComponentDirty(entity, 1, 140737488355328UL, this);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitIndex, ulong mask) GetBitmaskInfoBoneAttachmentComponent() => (1, 140737488355328UL);

        public (int bitIndex, ulong mask) BitmaskBoneAttachmentComponent => (1, 140737488355328UL);
        /// <summary>
        /// Returns a ref to the processing fluff component and expects the entity to hold it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ProcessingFluffComponent GetProcessingFluffComponent(int entity) => ref pProcessingFluffComponent.Get(entity);

        /// <summary>
        /// Get-or-add for processing fluff: Has decides the branch, and both branches return a ref
        /// into the same pool.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ProcessingFluffComponent GetOrAddProcessingFluffComponent(int entity)
        {
            var pool = pProcessingFluffComponent;
            if (pool.Has(entity))
                return ref pool.Get(entity);

            return ref pool.Add(entity);
        }

        /// <summary>
        /// Reads processing fluff through the packed-entity path and reports presence, setting
        /// result to default when it is absent.
        /// </summary>
        public bool HasProcessingFluffComponent(int packedEntity, out ProcessingFluffComponent result)
        {
            EZEcsWorld world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (world.HasProcessingFluffComponent(packedEntity) == false)
            {
                result = default;
                return false;
            }

            result = world.GetProcessingFluffComponent(packedEntity);
            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasProcessingFluffComponent(int entity) => pProcessingFluffComponent.Has(entity);

        /// <summary>
        /// Adds processing fluff and returns a ref for in-place setup; it is meant only for
        /// entities without the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ProcessingFluffComponent AddProcessingFluffComponent(int entity) => ref pProcessingFluffComponent.Add(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelProcessingFluffComponent(int entity) => pProcessingFluffComponent.Del(entity);

        /// <summary>
        /// Removes processing fluff only when present.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelProcessingFluffComponentIfPresent(int entity)
        {
            EcsPool<ProcessingFluffComponent> pool = pProcessingFluffComponent;
            if (pool.Has(entity) == true)
                pool.Del(entity);
        }

        /// <summary>
        /// Dirty-marking for processing fluff; its mask literal must match the one in
        /// GetBitmaskInfo and Bitmask for this type.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyProcessingFluffComponent(int entity) => ComponentBitmaskUtility._MarkComponentDirty(entity, 1, 281474976710656UL, this);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitIndex, ulong mask) GetBitmaskInfoProcessingFluffComponent() => (1, 281474976710656UL);

        public (int bitIndex, ulong mask) BitmaskProcessingFluffComponent => (1, 281474976710656UL);
        /// <summary>
        /// Ref read of cancel fluff with no Has guard.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref CancelFluffComponent GetCancelFluffComponent(int entity) => ref pCancelFluffComponent.Get(entity);

        /// <summary>
        /// Returns the existing cancel fluff component or adds one, so no second add happens for
        /// the same entity.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref CancelFluffComponent GetOrAddCancelFluffComponent(int entity)
        {
            var pool = pCancelFluffComponent;
            if (pool.Has(entity))
                return ref pool.Get(entity);

            return ref pool.Add(entity);
        }

        /// <summary>
        /// Packed-entity try-read for cancel fluff: false and default when the resolved world lacks
        /// it, true and the value otherwise.
        /// </summary>
        public bool HasCancelFluffComponent(int packedEntity, out CancelFluffComponent result)
        {
            EZEcsWorld world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (world.HasCancelFluffComponent(packedEntity) == false)
            {
                result = default;
                return false;
            }

            result = world.GetCancelFluffComponent(packedEntity);
            return true;
        }

        /// <summary>
        /// Tests the cancel fluff pool of this world for the raw entity id.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasCancelFluffComponent(int entity) => pCancelFluffComponent.Has(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref CancelFluffComponent AddCancelFluffComponent(int entity) => ref pCancelFluffComponent.Add(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelCancelFluffComponent(int entity) => pCancelFluffComponent.Del(entity);

        /// <summary>
        /// Deletes cancel fluff only if Has reports it, so calling it on an entity that never had
        /// the component does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelCancelFluffComponentIfPresent(int entity)
        {
            EcsPool<CancelFluffComponent> pool = pCancelFluffComponent;
            if (pool.Has(entity) == true)
                pool.Del(entity);
        }

        /// <summary>
        /// Marks cancel fluff dirty with bitIndex 1 and this type's mask.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyCancelFluffComponent(int entity) => ComponentBitmaskUtility._MarkComponentDirty(entity, 1, 562949953421312UL, this);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitIndex, ulong mask) GetBitmaskInfoCancelFluffComponent() => (1, 562949953421312UL);

        /// <summary>
        /// Property returning the cancel fluff pair, identical to
        /// GetBitmaskInfoCancelFluffComponent.
        /// </summary>
        public (int bitIndex, ulong mask) BitmaskCancelFluffComponent => (1, 562949953421312UL);
        /// <summary>
        /// Ref read of the fluff request component; the entity must already carry one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FluffRequestComponent GetFluffRequestComponent(int entity) => ref pFluffRequestComponent.Get(entity);

        /// <summary>
        /// Get-or-add for fluff request, branching on Has so an existing request is returned rather
        /// than added again.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FluffRequestComponent GetOrAddFluffRequestComponent(int entity)
        {
            var pool = pFluffRequestComponent;
            if (pool.Has(entity))
                return ref pool.Get(entity);

            return ref pool.Add(entity);
        }

        /// <summary>
        /// Reads a fluff request through the packed-entity path and reports whether it exists.
        /// </summary>
        public bool HasFluffRequestComponent(int packedEntity, out FluffRequestComponent result)
        {
            EZEcsWorld world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (world.HasFluffRequestComponent(packedEntity) == false)
            {
                result = default;
                return false;
            }

            result = world.GetFluffRequestComponent(packedEntity);
            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasFluffRequestComponent(int entity) => pFluffRequestComponent.Has(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref FluffRequestComponent AddFluffRequestComponent(int entity) => ref pFluffRequestComponent.Add(entity);

        /// <summary>
        /// Unconditional delete for fluff request. DelIfPresent below is the Has-guarded form.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelFluffRequestComponent(int entity) => pFluffRequestComponent.Del(entity);

        /// <summary>
        /// Removes a fluff request only when one exists, so calling it twice in a row deletes at
        /// most once.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelFluffRequestComponentIfPresent(int entity)
        {
            EcsPool<FluffRequestComponent> pool = pFluffRequestComponent;
            if (pool.Has(entity) == true)
                pool.Del(entity);
        }

        /// <summary>
        /// Dirty-marks fluff request with its own mask under bitIndex 1, the pair returned by the
        /// next two members.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyFluffRequestComponent(int entity) => ComponentBitmaskUtility._MarkComponentDirty(entity, 1, 1125899906842624UL, this);

        /// <summary>
        /// Returns the fluff request pair without touching any pool.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitIndex, ulong mask) GetBitmaskInfoFluffRequestComponent() => (1, 1125899906842624UL);

        public (int bitIndex, ulong mask) BitmaskFluffRequestComponent => (1, 1125899906842624UL);
        /// <summary>
        /// Ref access to storage for an entity already known to have it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref StorageComponent GetStorageComponent(int entity) => ref pStorageComponent.Get(entity);

        /// <summary>
        /// Storage get-or-add: an absent component is added first, and the returned ref points into
        /// the storage pool either way.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref StorageComponent GetOrAddStorageComponent(int entity)
        {
            var pool = pStorageComponent;
            if (pool.Has(entity))
                return ref pool.Get(entity);

            return ref pool.Add(entity);
        }

        /// <summary>
        /// Packed-entity try-read for storage, outputting the stored value or default.
        /// </summary>
        public bool HasStorageComponent(int packedEntity, out StorageComponent result)
        {
            EZEcsWorld world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (world.HasStorageComponent(packedEntity) == false)
            {
                result = default;
                return false;
            }

            result = world.GetStorageComponent(packedEntity);
            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasStorageComponent(int entity) => pStorageComponent.Has(entity);

        /// <summary>
        /// Adds storage and returns a ref; use it only when the entity has no storage component
        /// yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref StorageComponent AddStorageComponent(int entity) => ref pStorageComponent.Add(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelStorageComponent(int entity) => pStorageComponent.Del(entity);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelStorageComponentIfPresent(int entity)
        {
            // The same pool reference serves both the Has check and the Del below, so the delete
            // happens only after the check succeeds.
            EcsPool<StorageComponent> pool = pStorageComponent;
            if (pool.Has(entity) == true)
                pool.Del(entity);
        }

        /// <summary>
        /// Marks storage dirty through the shared utility with bitIndex 1 and the storage mask.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyStorageComponent(int entity) => ComponentBitmaskUtility._MarkComponentDirty(entity, 1, 2251799813685248UL, this);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (int bitIndex, ulong mask) GetBitmaskInfoStorageComponent() => (1, 2251799813685248UL);

        /// <summary>
        /// Property form of the storage pair, matching GetBitmaskInfoStorageComponent.
        /// </summary>
        public (int bitIndex, ulong mask) BitmaskStorageComponent => (1, 2251799813685248UL);
        /// <summary>
        /// Ref read of the target component; the entity must already hold one, since there is no
        /// Has check.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TargetComponent GetTargetComponent(int entity) => ref pTargetComponent.Get(entity);

        /// <summary>
        /// Get-or-add for target. The Has branch returns the existing component, and otherwise a
        /// new one is added and its ref returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref TargetComponent GetOrAddTargetComponent(int entity)
        {
            var pool = pTargetComponent;
            if (pool.Has(entity))
                return ref pool.Get(entity);

            return ref pool.Add(entity);
        }

    }
}
