/*
 * Gives EZEcsWorld typed shortcuts for a run of component kinds. Each kind is backed by a pool
 * field named p plus the component name, and its reference access, get-or-add, presence check,
 * add, delete and guarded delete all forward to that pool. Each kind also owns one fixed
 * power-of-two bit, always paired with 0, from 65536 (2^16) for the OnPathReady entries up to
 * 67108864 (2^26) for ChangedComponent. Its MarkDirty method hands that pair, the entity and this
 * world to em._MarkComponentDirty, and its GetBitmaskInfo method and Bitmask property return the
 * same pair. The out-parameter Has overloads resolve a world through GetPackedWorld and then read
 * from that world.
 */
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;

namespace Components {
    // Proxy for simplify code generation, maintenance and use from another libraries.
    public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {

        #region OnPathReadyComponentDirects
        /// <summary>
        /// Checks Has before Del, so calling this on an entity without the component does nothing
        /// instead of reaching the pool's Del. The pool field is read once into a local and that
        /// local serves both calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public void DelOnPathReadyComponentIfPresent(int entity) {
            var pool = pOnPathReadyComponent;
            if (pool.Has(entity)) { pool.Del(entity); }
        }
        /// <summary>
        /// Sends the entity together with the pair (0, 65536UL) and this world to em. The same pair
        /// is hard-coded in the two members below, so a change to the bit must be made in all three
        /// places.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public void MarkDirtyOnPathReadyComponent(int entity) { 
            em._MarkComponentDirty(entity, 0, 65536UL, this); }
        /// <summary>
        /// Returns exactly the pair MarkDirtyOnPathReadyComponent sends. OR-ing its second value
        /// with CoarseGrid's 131072 gives 196608, which holds two distinct bits because every kind
        /// in this file uses its own power of two.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public (int, ulong) GetBitmaskInfoOnPathReadyComponent() { 
            return (0, 65536UL); }
        /// <summary>
        /// Property form of the same constant pair; the ValueTuple is a value type built fresh on
        /// each read, so nothing is shared between reads.
        /// </summary>
        public (int, ulong) BitmaskOnPathReadyComponent => (0, 65536UL);

        #endregion
        
        #region ref CoarseGridComponent
        
        /// <summary>
        /// Returns a reference into the pool's storage, so writes through it change the stored
        /// component directly. It performs no presence check, so callers unsure whether the
        /// component exists should call HasCoarseGridComponent first or use
        /// GetOrAddCoarseGridComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref CoarseGridComponent GetCoarseGridComponent(int entity) { return ref pCoarseGridComponent.Get(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref CoarseGridComponent GetOrAddCoarseGridComponent(int entity) { 
            var pool = pCoarseGridComponent;
            // Both branches of the conditional yield a ref, so the caller always gets a writable
            // reference: the existing component when Has is true, otherwise a freshly added one.
            // Add runs only on the false branch, so repeated calls never add the component twice.
            return ref pool.Has(entity)? ref pool.Get(entity) : ref pool.Add(entity); 
        }
 
        /// <summary>
        /// Resolves a world from packedEntity through GetPackedWorld and asks that world, not this
        /// one, whether the same int carries the component. On success result receives the value
        /// read through that world's Get and true is returned.
        /// </summary>
        public bool HasCoarseGridComponent(int packedEntity, out CoarseGridComponent result) {
            var evcsWorld = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (evcsWorld.HasCoarseGridComponent(packedEntity)) {
                result = evcsWorld.GetCoarseGridComponent(packedEntity);
                return true;
            }
            // Assigning default satisfies the rule that every out parameter is set on each return
            // path; result carries no meaning on this path, so callers must test the bool before
            // using it.
            result = default;
            return false;
        }
        
        /// <summary>
        /// Plain presence check against this world's own pool, with no packed-world resolution
        /// unlike the out overload above.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public bool HasCoarseGridComponent(int entity) { return pCoarseGridComponent.Has(entity); }
 
        /// <summary>
        /// Adds with no Has check first; for an entity that may already carry the component,
        /// GetOrAddCoarseGridComponent is the form that checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref CoarseGridComponent AddCoarseGridComponent(int entity) { 
            return ref pCoarseGridComponent.Add(entity); 
        }
 
        /// <summary>
        /// Deletes unconditionally; DelCoarseGridComponentIfPresent below is the variant that first
        /// confirms the component is there.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelCoarseGridComponent(int entity) { 
            pCoarseGridComponent.Del(entity); 
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelCoarseGridComponentIfPresent(int entity) {
            // Same guarded pattern as every IfPresent method here: one read of the pool field,
            // then Del only when Has returns true.
            var pool = pCoarseGridComponent;
            if (pool.Has(entity)) { pool.Del(entity); }
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void MarkDirtyCoarseGridComponent(int entity) { 
            // Bit 131072 is 2^17, the next power of two after OnPathReady's 65536, so dirty flags
            // for these two kinds never share a bit.
            em._MarkComponentDirty(entity, 0, 131072UL, this);
         }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public (int, ulong) GetBitmaskInfoCoarseGridComponent() { return (0, 131072UL); }
        
        public (int, ulong) BitmaskCoarseGridComponent => (0, 131072UL);
        #endregion
        
        #region ref StopPathfinderComponent
        
        /// <summary>
        /// Reference into pStopPathfinderComponent with no presence check, same contract as the
        /// other Get methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref StopPathfinderComponent GetStopPathfinderComponent(int entity) { return ref pStopPathfinderComponent.Get(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref StopPathfinderComponent GetOrAddStopPathfinderComponent(int entity) { 
            var pool = pStopPathfinderComponent;
            // Yields the existing component when present, otherwise adds one and returns a
            // reference to it, so the result is always writable.
            return ref pool.Has(entity)? ref pool.Get(entity) : ref pool.Add(entity); 
        }
 
        /// <summary>
        /// Looks up the world for packedEntity, then checks and reads the component there with the
        /// same int, leaving result default and returning false on a miss.
        /// </summary>
        public bool HasStopPathfinderComponent(int packedEntity, out StopPathfinderComponent result) {
            var evcsWorld = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (evcsWorld.HasStopPathfinderComponent(packedEntity)) {
                result = evcsWorld.GetStopPathfinderComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public bool HasStopPathfinderComponent(int entity) { return pStopPathfinderComponent.Has(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref StopPathfinderComponent AddStopPathfinderComponent(int entity) { 
            // Unchecked add; pair it with HasStopPathfinderComponent or use
            // GetOrAddStopPathfinderComponent when the entity may already have it.
            return ref pStopPathfinderComponent.Add(entity); 
        }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelStopPathfinderComponent(int entity) { 
            pStopPathfinderComponent.Del(entity); 
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelStopPathfinderComponentIfPresent(int entity) {
            var pool = pStopPathfinderComponent;
            // Del is reached only after Has confirms the component, so the call is harmless for
            // entities that never had it.
            if (pool.Has(entity)) { pool.Del(entity); }
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void MarkDirtyStopPathfinderComponent(int entity) { 
            // Uses bit 262144, which is 2^18, one position above CoarseGrid's 2^17.
            em._MarkComponentDirty(entity, 0, 262144UL, this);
         }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public (int, ulong) GetBitmaskInfoStopPathfinderComponent() { return (0, 262144UL); }
        
        /// <summary>
        /// Same (0, 262144UL) pair as the MarkDirty call and GetBitmaskInfo method in this region.
        /// </summary>
        public (int, ulong) BitmaskStopPathfinderComponent => (0, 262144UL);
        #endregion
        
        #region ref PatrolComponent
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref PatrolComponent GetPatrolComponent(int entity) { return ref pPatrolComponent.Get(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref PatrolComponent GetOrAddPatrolComponent(int entity) { 
            var pool = pPatrolComponent;
            // Has decides which branch runs, so pool.Add is reached only for entities lacking a
            // PatrolComponent.
            return ref pool.Has(entity)? ref pool.Get(entity) : ref pool.Add(entity); 
        }
 
        /// <summary>
        /// The Patrol lookup follows the same two-step path: GetPackedWorld picks the world, then
        /// that world's Has and Get run with packedEntity.
        /// </summary>
        public bool HasPatrolComponent(int packedEntity, out PatrolComponent result) {
            var evcsWorld = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (evcsWorld.HasPatrolComponent(packedEntity)) {
                result = evcsWorld.GetPatrolComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public bool HasPatrolComponent(int entity) { return pPatrolComponent.Has(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref PatrolComponent AddPatrolComponent(int entity) { 
            // Adds without checking presence, unlike GetOrAddPatrolComponent above.
            return ref pPatrolComponent.Add(entity); 
        }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelPatrolComponent(int entity) { 
            pPatrolComponent.Del(entity); 
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelPatrolComponentIfPresent(int entity) {
            var pool = pPatrolComponent;
            // Guarded delete: a no-op for entities without a PatrolComponent.
            if (pool.Has(entity)) { pool.Del(entity); }
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void MarkDirtyPatrolComponent(int entity) { 
            // Bit 524288 is 2^19, continuing the sequence of one distinct power of two per kind.
            em._MarkComponentDirty(entity, 0, 524288UL, this);
         }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public (int, ulong) GetBitmaskInfoPatrolComponent() { return (0, 524288UL); }
        
        /// <summary>
        /// Same (0, 524288UL) pair as the MarkDirty call and GetBitmaskInfo method for Patrol.
        /// </summary>
        public (int, ulong) BitmaskPatrolComponent => (0, 524288UL);
        #endregion
        
        #region ref EntityInfoComponent
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref EntityInfoComponent GetEntityInfoComponent(int entity) { return ref pEntityInfoComponent.Get(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref EntityInfoComponent GetOrAddEntityInfoComponent(int entity) { 
            var pool = pEntityInfoComponent;
            // Returns the stored EntityInfoComponent when present, or a newly added one otherwise;
            // either way the reference is writable.
            return ref pool.Has(entity)? ref pool.Get(entity) : ref pool.Add(entity); 
        }
 
        public bool HasEntityInfoComponent(int packedEntity, out EntityInfoComponent result) {
            // The world used here comes from GetPackedWorld, so it need not be this instance.
            var evcsWorld = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (evcsWorld.HasEntityInfoComponent(packedEntity)) {
                result = evcsWorld.GetEntityInfoComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public bool HasEntityInfoComponent(int entity) { return pEntityInfoComponent.Has(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref EntityInfoComponent AddEntityInfoComponent(int entity) { 
            // Adds directly to the pool with no Has check.
            return ref pEntityInfoComponent.Add(entity); 
        }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelEntityInfoComponent(int entity) { 
            pEntityInfoComponent.Del(entity); 
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelEntityInfoComponentIfPresent(int entity) {
            var pool = pEntityInfoComponent;
            // Del runs only when Has reports the component, making this variant safe to repeat on
            // the same entity.
            if (pool.Has(entity)) { pool.Del(entity); }
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void MarkDirtyEntityInfoComponent(int entity) { 
            // Bit 1048576 is 2^20.
            em._MarkComponentDirty(entity, 0, 1048576UL, this);
         }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public (int, ulong) GetBitmaskInfoEntityInfoComponent() { return (0, 1048576UL); }
        
        /// <summary>
        /// Same (0, 1048576UL) pair as the MarkDirty call and GetBitmaskInfo method for EntityInfo.
        /// </summary>
        public (int, ulong) BitmaskEntityInfoComponent => (0, 1048576UL);
        #endregion
        
        #region ref AudioAmbientComponent
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref AudioAmbientComponent GetAudioAmbientComponent(int entity) { return ref pAudioAmbientComponent.Get(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref AudioAmbientComponent GetOrAddAudioAmbientComponent(int entity) { 
            var pool = pAudioAmbientComponent;
            // Add happens only on the branch where Has is false; otherwise the existing component
            // is returned.
            return ref pool.Has(entity)? ref pool.Get(entity) : ref pool.Add(entity); 
        }
 
        public bool HasAudioAmbientComponent(int packedEntity, out AudioAmbientComponent result) {
            // Checks and reads through the world that GetPackedWorld resolves, setting result to
            // default and returning false when the component is absent.
            var evcsWorld = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (evcsWorld.HasAudioAmbientComponent(packedEntity)) {
                result = evcsWorld.GetAudioAmbientComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public bool HasAudioAmbientComponent(int entity) { return pAudioAmbientComponent.Has(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref AudioAmbientComponent AddAudioAmbientComponent(int entity) { 
            // Unchecked add.
            return ref pAudioAmbientComponent.Add(entity); 
        }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelAudioAmbientComponent(int entity) { 
            pAudioAmbientComponent.Del(entity); 
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelAudioAmbientComponentIfPresent(int entity) {
            var pool = pAudioAmbientComponent;
            // Guarded delete, a no-op when the component is absent.
            if (pool.Has(entity)) { pool.Del(entity); }
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void MarkDirtyAudioAmbientComponent(int entity) { 
            // Bit 2097152 is 2^21.
            em._MarkComponentDirty(entity, 0, 2097152UL, this);
         }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public (int, ulong) GetBitmaskInfoAudioAmbientComponent() { return (0, 2097152UL); }
        
        /// <summary>
        /// Same (0, 2097152UL) pair as the MarkDirty call for AudioAmbient.
        /// </summary>
        public (int, ulong) BitmaskAudioAmbientComponent => (0, 2097152UL);
        #endregion
        
        #region ref AudioOnClickComponent
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref AudioOnClickComponent GetAudioOnClickComponent(int entity) { return ref pAudioOnClickComponent.Get(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref AudioOnClickComponent GetOrAddAudioOnClickComponent(int entity) { 
            var pool = pAudioOnClickComponent;
            // Returns the existing component or adds one, so the caller always receives a usable
            // reference.
            return ref pool.Has(entity)? ref pool.Get(entity) : ref pool.Add(entity); 
        }
 
        public bool HasAudioOnClickComponent(int packedEntity, out AudioOnClickComponent result) {
            // The AudioOnClick lookup also runs in the world GetPackedWorld returns, with
            // packedEntity passed through unchanged.
            var evcsWorld = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (evcsWorld.HasAudioOnClickComponent(packedEntity)) {
                result = evcsWorld.GetAudioOnClickComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public bool HasAudioOnClickComponent(int entity) { return pAudioOnClickComponent.Has(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref AudioOnClickComponent AddAudioOnClickComponent(int entity) { 
            // Unchecked add.
            return ref pAudioOnClickComponent.Add(entity); 
        }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelAudioOnClickComponent(int entity) { 
            pAudioOnClickComponent.Del(entity); 
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelAudioOnClickComponentIfPresent(int entity) {
            var pool = pAudioOnClickComponent;
            // Deletes only after Has confirms presence.
            if (pool.Has(entity)) { pool.Del(entity); }
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void MarkDirtyAudioOnClickComponent(int entity) { 
            // Bit 4194304 is 2^22.
            em._MarkComponentDirty(entity, 0, 4194304UL, this);
         }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public (int, ulong) GetBitmaskInfoAudioOnClickComponent() { return (0, 4194304UL); }
        
        /// <summary>
        /// Same (0, 4194304UL) pair as the MarkDirty call for AudioOnClick.
        /// </summary>
        public (int, ulong) BitmaskAudioOnClickComponent => (0, 4194304UL);
        #endregion
        
        #region ref ChildrenComponent
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref ChildrenComponent GetChildrenComponent(int entity) { return ref pChildrenComponent.Get(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref ChildrenComponent GetOrAddChildrenComponent(int entity) { 
            var pool = pChildrenComponent;
            // Has chooses between Get and Add, so a ChildrenComponent is never added twice through
            // this method.
            return ref pool.Has(entity)? ref pool.Get(entity) : ref pool.Add(entity); 
        }
 
        public bool HasChildrenComponent(int packedEntity, out ChildrenComponent result) {
            // GetPackedWorld picks the world; the Has and Get calls that follow run in that world.
            var evcsWorld = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (evcsWorld.HasChildrenComponent(packedEntity)) {
                result = evcsWorld.GetChildrenComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public bool HasChildrenComponent(int entity) { return pChildrenComponent.Has(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref ChildrenComponent AddChildrenComponent(int entity) { 
            // Unchecked add.
            return ref pChildrenComponent.Add(entity); 
        }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelChildrenComponent(int entity) { 
            pChildrenComponent.Del(entity); 
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelChildrenComponentIfPresent(int entity) {
            var pool = pChildrenComponent;
            // Guarded delete for ChildrenComponent.
            if (pool.Has(entity)) { pool.Del(entity); }
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void MarkDirtyChildrenComponent(int entity) { 
            // Bit 8388608 is 2^23.
            em._MarkComponentDirty(entity, 0, 8388608UL, this);
         }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public (int, ulong) GetBitmaskInfoChildrenComponent() { return (0, 8388608UL); }
        
        /// <summary>
        /// Same (0, 8388608UL) pair as the MarkDirty call for Children.
        /// </summary>
        public (int, ulong) BitmaskChildrenComponent => (0, 8388608UL);
        #endregion
        
        #region ref ChangeGroundTypeComponent
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref ChangeGroundTypeComponent GetChangeGroundTypeComponent(int entity) { return ref pChangeGroundTypeComponent.Get(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref ChangeGroundTypeComponent GetOrAddChangeGroundTypeComponent(int entity) { 
            var pool = pChangeGroundTypeComponent;
            // Returns the existing ChangeGroundTypeComponent or a freshly added one.
            return ref pool.Has(entity)? ref pool.Get(entity) : ref pool.Add(entity); 
        }
 
        public bool HasChangeGroundTypeComponent(int packedEntity, out ChangeGroundTypeComponent result) {
            // Resolves the owning world first, then checks and reads there; a miss returns false
            // with result left at default.
            var evcsWorld = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (evcsWorld.HasChangeGroundTypeComponent(packedEntity)) {
                result = evcsWorld.GetChangeGroundTypeComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public bool HasChangeGroundTypeComponent(int entity) { return pChangeGroundTypeComponent.Has(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref ChangeGroundTypeComponent AddChangeGroundTypeComponent(int entity) { 
            // Unchecked add.
            return ref pChangeGroundTypeComponent.Add(entity); 
        }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelChangeGroundTypeComponent(int entity) { 
            pChangeGroundTypeComponent.Del(entity); 
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelChangeGroundTypeComponentIfPresent(int entity) {
            var pool = pChangeGroundTypeComponent;
            // Del runs only when the component is present.
            if (pool.Has(entity)) { pool.Del(entity); }
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void MarkDirtyChangeGroundTypeComponent(int entity) { 
            // Bit 16777216 is 2^24.
            em._MarkComponentDirty(entity, 0, 16777216UL, this);
         }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public (int, ulong) GetBitmaskInfoChangeGroundTypeComponent() { return (0, 16777216UL); }
        
        /// <summary>
        /// Same (0, 16777216UL) pair as the MarkDirty call for ChangeGroundType.
        /// </summary>
        public (int, ulong) BitmaskChangeGroundTypeComponent => (0, 16777216UL);
        #endregion
        
        #region ref HighlightingComponent
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref HighlightingComponent GetHighlightingComponent(int entity) { return ref pHighlightingComponent.Get(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref HighlightingComponent GetOrAddHighlightingComponent(int entity) { 
            var pool = pHighlightingComponent;
            // Get when Has is true, Add otherwise, yielding a writable reference in both cases.
            return ref pool.Has(entity)? ref pool.Get(entity) : ref pool.Add(entity); 
        }
 
        public bool HasHighlightingComponent(int packedEntity, out HighlightingComponent result) {
            // Checks and reads the component through the world GetPackedWorld resolves for
            // packedEntity.
            var evcsWorld = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (evcsWorld.HasHighlightingComponent(packedEntity)) {
                result = evcsWorld.GetHighlightingComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public bool HasHighlightingComponent(int entity) { return pHighlightingComponent.Has(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref HighlightingComponent AddHighlightingComponent(int entity) { 
            // Unchecked add.
            return ref pHighlightingComponent.Add(entity); 
        }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelHighlightingComponent(int entity) { 
            pHighlightingComponent.Del(entity); 
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelHighlightingComponentIfPresent(int entity) {
            var pool = pHighlightingComponent;
            // Guarded delete, a no-op when the component is absent.
            if (pool.Has(entity)) { pool.Del(entity); }
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void MarkDirtyHighlightingComponent(int entity) { 
            // Bit 33554432 is 2^25.
            em._MarkComponentDirty(entity, 0, 33554432UL, this);
         }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public (int, ulong) GetBitmaskInfoHighlightingComponent() { return (0, 33554432UL); }
        
        /// <summary>
        /// Same (0, 33554432UL) pair as the MarkDirty call for Highlighting.
        /// </summary>
        public (int, ulong) BitmaskHighlightingComponent => (0, 33554432UL);
        #endregion
        
        #region ref ChangedComponent
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref ChangedComponent GetChangedComponent(int entity) { return ref pChangedComponent.Get(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref ChangedComponent GetOrAddChangedComponent(int entity) { 
            var pool = pChangedComponent;
            // Adds a ChangedComponent only when Has is false; otherwise the stored one comes back.
            return ref pool.Has(entity)? ref pool.Get(entity) : ref pool.Add(entity); 
        }
 
        public bool HasChangedComponent(int packedEntity, out ChangedComponent result) {
            // Looks in the world resolved from packedEntity, returning the value and true, or
            // default and false.
            var evcsWorld = GetPackedWorld<EZEcsWorld>(packedEntity);
            if (evcsWorld.HasChangedComponent(packedEntity)) {
                result = evcsWorld.GetChangedComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public bool HasChangedComponent(int entity) { return pChangedComponent.Has(entity); }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref ChangedComponent AddChangedComponent(int entity) { 
            // Unchecked add.
            return ref pChangedComponent.Add(entity); 
        }
 
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelChangedComponent(int entity) { 
            pChangedComponent.Del(entity); 
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void DelChangedComponentIfPresent(int entity) {
            var pool = pChangedComponent;
            // Del is skipped for entities without a ChangedComponent.
            if (pool.Has(entity)) { pool.Del(entity); }
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public void MarkDirtyChangedComponent(int entity) { 
            // Bit 67108864 is 2^26, the highest bit used in this file; a ulong has 64 bit
            // positions, so every pair here stays within range.
            em._MarkComponentDirty(entity, 0, 67108864UL, this);
         }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public (int, ulong) GetBitmaskInfoChangedComponent() { return (0, 67108864UL); }
        
        /// <summary>
        /// Same (0, 67108864UL) pair as the MarkDirty call for Changed.
        /// </summary>
        public (int, ulong) BitmaskChangedComponent => (0, 67108864UL);
        #endregion
        
        #region ref LockedEntityComponent
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        public ref LockedEntityComponent GetLockedEntityComponent(int entity) { return ref pLockedEntityComponent.Get(entity); }
        #endregion
    }
}
