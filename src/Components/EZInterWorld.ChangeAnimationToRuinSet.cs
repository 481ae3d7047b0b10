/*
 * Gives the partial EZInterWorld typed shortcuts over eleven Leopotam.EcsLite component pools, so
 * callers pass an entity id instead of fetching an EcsPool<T> themselves. Each component gets the
 * same block: Has, Add and Del forward straight to its pool field, GetOrAdd and DelIfPresent test
 * Has first, and an overload of Has with an out parameter resolves a world from a packed id and
 * copies the value out. For ten of the components a MarkDirty method passes a fixed (0, mask) pair
 * and this world to em._MarkComponentDirty. Two read-only members return that same pair. Each mask
 * has a single bit set, one position higher than the block before it.
 */
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;
using Utils;

namespace Components {
  public partial class EZInterWorld : EcsWorld, IGlobalEcsWorld {

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref ChangeAnimationComponent GetOrAddChangeAnimationComponent (int entity) {
      // Reading the pool field once into a local lets the Has test and whichever branch follows
      // share it. The conditional is a ref expression, so the result points into the pool's
      // storage either way and writes through it change the stored component. On an entity without
      // the component, Add yields a fresh default value. On a second call the Has check sends it
      // to Get, so the component is never added twice.
      EcsPool<ChangeAnimationComponent> pool = pChangeAnimationComponent;
      return ref (pool.Has (entity) ? ref pool.Get (entity) : ref pool.Add (entity));
    }

    /// <summary>
    /// Resolves a world with EcsWorld.GetPackedWorld&lt;EZInterWorld&gt;(packedEntity) and runs the
    /// Has and Get on that world rather than on this instance, passing packedEntity unchanged as
    /// the entity id. EcsLite pools hold structs, so result receives a copy and editing it does not
    /// change the stored component; use the ref-returning Get or GetOrAdd for that.
    /// </summary>
    public bool HasChangeAnimationComponent (int packedEntity, out ChangeAnimationComponent result) {
      EZInterWorld unpackedWorld = EcsWorld.GetPackedWorld<EZInterWorld> (packedEntity);
      if (unpackedWorld.HasChangeAnimationComponent (packedEntity)) {
        result = unpackedWorld.GetChangeAnimationComponent (packedEntity);
        return true;
      }
      // The false path must still assign the out parameter, so result becomes default. Callers
      // should test the returned bool before trusting any field of result.
      result = default;
      return false;
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public bool HasChangeAnimationComponent (int entity) {
      return pChangeAnimationComponent.Has (entity);
    }

    /// <summary>
    /// Adds without checking Has first. Use GetOrAddChangeAnimationComponent when the entity may
    /// already carry the component.
    /// </summary>
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref ChangeAnimationComponent AddChangeAnimationComponent (int entity) {
      return ref pChangeAnimationComponent.Add (entity);
    }

    /// <summary>
    /// Removes without a Has test. DelChangeAnimationComponentIfPresent below is the guarded form
    /// for entities that may not have it.
    /// </summary>
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelChangeAnimationComponent (int entity) {
      pChangeAnimationComponent.Del (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelChangeAnimationComponentIfPresent (int entity) {
      // The pool is cached in a local so the Has check and the Del act on the same pool. On an
      // entity without the component this method simply does nothing.
      EcsPool<ChangeAnimationComponent> pool = pChangeAnimationComponent;
      if (pool.Has (entity)) {
        pool.Del (entity);
      }
    }
    
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyChangeAnimationComponent (int entity) {
      // Only reports the change; the component data is not read or written here. The mask
      // 268435456 equals 1UL << 28 and the first value is 0. This is the same pair that
      // GetBitmaskInfoChangeAnimationComponent and BitmaskChangeAnimationComponent return, and
      // this world is passed along with it.
      em._MarkComponentDirty (entity, 0, 268435456UL, this);
    }

    /// <summary>
    /// These literals are separate copies of the pair used in MarkDirtyChangeAnimationComponent. If
    /// the bit for this component ever changes, all three places must change together or lookups by
    /// mask stop matching the dirty reports.
    /// </summary>
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public (int, ulong) GetBitmaskInfoChangeAnimationComponent () {
      return (0, 268435456UL);
    }

    /// <summary>
    /// Same pair as the method above, offered as a property; both build the tuple from literals on
    /// each read.
    /// </summary>
    public (int, ulong) BitmaskChangeAnimationComponent {
      get {
        return (0, 268435456UL);
      }
    }

    /// <summary>
    /// Returns a ref without a Has check, so call it only for an entity known to carry the
    /// component. Otherwise use GetOrAdd, or the out overload of Has, which tests first.
    /// </summary>
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref AnimationPathfinderComponent GetAnimationPathfinderComponent (int entity) {
      return ref pAnimationPathfinderComponent.Get (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref AnimationPathfinderComponent GetOrAddAnimationPathfinderComponent (int entity) {
      EcsPool<AnimationPathfinderComponent> pool = pAnimationPathfinderComponent;
      // Same get-or-add pattern as for ChangeAnimationComponent. The returned ref stays tied to
      // this pool's storage, so later writes through it update the entity's component.
      return ref (pool.Has (entity) ? ref pool.Get (entity) : ref pool.Add (entity));
    }

    /// <summary>
    /// Looks up the world from the packed id, then tests and copies from that world's pool.
    /// Example: if the entity lacks the component, result is a default AnimationPathfinderComponent
    /// and the call returns false.
    /// </summary>
    public bool HasAnimationPathfinderComponent (int packedEntity, out AnimationPathfinderComponent result) {
      EZInterWorld unpackedWorld = EcsWorld.GetPackedWorld<EZInterWorld> (packedEntity);
      if (unpackedWorld.HasAnimationPathfinderComponent (packedEntity)) {
        result = unpackedWorld.GetAnimationPathfinderComponent (packedEntity);
        return true;
      }
      result = default;
      return false;
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public bool HasAnimationPathfinderComponent (int entity) {
      return pAnimationPathfinderComponent.Has (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref AnimationPathfinderComponent AddAnimationPathfinderComponent (int entity) {
      return ref pAnimationPathfinderComponent.Add (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelAnimationPathfinderComponent (int entity) {
      pAnimationPathfinderComponent.Del (entity);
    }

    /// <summary>
    /// Guarded delete: Has runs first, so calling this on an entity that never had the component
    /// leaves the pool unchanged.
    /// </summary>
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelAnimationPathfinderComponentIfPresent (int entity) {
      EcsPool<AnimationPathfinderComponent> pool = pAnimationPathfinderComponent;
      if (pool.Has (entity)) {
        pool.Del (entity);
      }
    }
    
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyAnimationPathfinderComponent (int entity) {
      // 536870912 is 1UL << 29, one bit above ChangeAnimationComponent's mask, with the same first
      // value 0. From here down, each component in this file moves up by one bit.
      em._MarkComponentDirty (entity, 0, 536870912UL, this);
    }

    /// <summary>
    /// Kept equal to the pair passed in MarkDirtyAnimationPathfinderComponent so mask lookups match
    /// what was reported dirty.
    /// </summary>
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public (int, ulong) GetBitmaskInfoAnimationPathfinderComponent () {
      return (0, 536870912UL);
    }

    public (int, ulong) BitmaskAnimationPathfinderComponent {
      get {
        return (0, 536870912UL);
      }
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref UnitRelevantComponent GetUnitRelevantComponent (int entity) {
      return ref pUnitRelevantComponent.Get (entity);
    }

    /// <summary>
    /// Returns a ref whether the component existed or was just added. The Has test keeps this safe
    /// to call repeatedly on the same entity.
    /// </summary>
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref UnitRelevantComponent GetOrAddUnitRelevantComponent (int entity) {
      EcsPool<UnitRelevantComponent> pool = pUnitRelevantComponent;
      return ref (pool.Has (entity) ? ref pool.Get (entity) : ref pool.Add (entity));
    }

    /// <summary>
    /// Reads through the world that GetPackedWorld returns for packedEntity, not necessarily this
    /// instance. The out value is a struct copy, so changing it leaves the pool alone.
    /// </summary>
    public bool HasUnitRelevantComponent (int packedEntity, out UnitRelevantComponent result) {
      EZInterWorld unpackedWorld = EcsWorld.GetPackedWorld<EZInterWorld> (packedEntity);
      if (unpackedWorld.HasUnitRelevantComponent (packedEntity)) {
        result = unpackedWorld.GetUnitRelevantComponent (packedEntity);
        return true;
      }
      result = default;
      return false;
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public bool HasUnitRelevantComponent (int entity) {
      return pUnitRelevantComponent.Has (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref UnitRelevantComponent AddUnitRelevantComponent (int entity) {
      return ref pUnitRelevantComponent.Add (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelUnitRelevantComponent (int entity) {
      pUnitRelevantComponent.Del (entity);
    }

    /// <summary>
    /// Safe to call on any entity id this pool knows, whether or not the component is present,
    /// because Del only runs after Has confirms it.
    /// </summary>
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelUnitRelevantComponentIfPresent (int entity) {
      EcsPool<UnitRelevantComponent> pool = pUnitRelevantComponent;
      if (pool.Has (entity)) {
        pool.Del (entity);
      }
    }
    
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyUnitRelevantComponent (int entity) {
      // 1073741824 is 1UL << 30, the next bit after AnimationPathfinderComponent's mask; the first
      // value stays 0.
      em._MarkComponentDirty (entity, 0, 1073741824UL, this);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public (int, ulong) GetBitmaskInfoUnitRelevantComponent () {
      // Same constant pair as the MarkDirty call above. Three literal copies must stay in step.
      return (0, 1073741824UL);
    }

    public (int, ulong) BitmaskUnitRelevantComponent {
      get {
        return (0, 1073741824UL);
      }
    }

    /// <summary>
    /// No Has check: use this only when the entity is known to carry ParentComponent.
    /// </summary>
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref ParentComponent GetParentComponent (int entity) {
      return ref pParentComponent.Get (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref ParentComponent GetOrAddParentComponent (int entity) {
      EcsPool<ParentComponent> pool = pParentComponent;
      return ref (pool.Has (entity) ? ref pool.Get (entity) : ref pool.Add (entity));
    }

    /// <summary>
    /// Two-step lookup: resolve the world from the packed id, then Has followed by Get on it. The
    /// value is copied into result only when Has is true; otherwise result is default and false is
    /// returned.
    /// </summary>
    public bool HasParentComponent (int packedEntity, out ParentComponent result) {
      EZInterWorld unpackedWorld = EcsWorld.GetPackedWorld<EZInterWorld> (packedEntity);
      if (unpackedWorld.HasParentComponent (packedEntity)) {
        result = unpackedWorld.GetParentComponent (packedEntity);
        return true;
      }
      result = default;
      return false;
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public bool HasParentComponent (int entity) {
      return pParentComponent.Has (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref ParentComponent AddParentComponent (int entity) {
      return ref pParentComponent.Add (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelParentComponent (int entity) {
      pParentComponent.Del (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelParentComponentIfPresent (int entity) {
      // Has guards the Del, so repeated calls after the first removal have no effect.
      EcsPool<ParentComponent> pool = pParentComponent;
      if (pool.Has (entity)) {
        pool.Del (entity);
      }
    }
    
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyParentComponent (int entity) {
      // 2147483648 is 1UL << 31, already beyond int.MaxValue, so the ulong type is needed here and
      // for every higher mask in this file.
      em._MarkComponentDirty (entity, 0, 2147483648UL, this);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public (int, ulong) GetBitmaskInfoParentComponent () {
      return (0, 2147483648UL);
    }

    /// <summary>
    /// Returns the same (0, 2147483648) pair that MarkDirtyParentComponent reports.
    /// </summary>
    public (int, ulong) BitmaskParentComponent {
      get {
        return (0, 2147483648UL);
      }
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref NavGraphCutComponent GetNavGraphCutComponent (int entity) {
      return ref pNavGraphCutComponent.Get (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref NavGraphCutComponent GetOrAddNavGraphCutComponent (int entity) {
      EcsPool<NavGraphCutComponent> pool = pNavGraphCutComponent;
      // Get-or-add over the NavGraphCutComponent pool. A fresh entity gets a default-initialised
      // component that the caller fills in through the returned ref.
      return ref (pool.Has (entity) ? ref pool.Get (entity) : ref pool.Add (entity));
    }

    /// <summary>
    /// Resolves the world from the packed id before testing, so the result depends on that world's
    /// pool, not this instance's. result holds a copy of the stored struct when true and default
    /// when false.
    /// </summary>
    public bool HasNavGraphCutComponent (int packedEntity, out NavGraphCutComponent result) {
      EZInterWorld unpackedWorld = EcsWorld.GetPackedWorld<EZInterWorld> (packedEntity);
      if (unpackedWorld.HasNavGraphCutComponent (packedEntity)) {
        result = unpackedWorld.GetNavGraphCutComponent (packedEntity);
        return true;
      }
      result = default;
      return false;
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public bool HasNavGraphCutComponent (int entity) {
      return pNavGraphCutComponent.Has (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref NavGraphCutComponent AddNavGraphCutComponent (int entity) {
      return ref pNavGraphCutComponent.Add (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelNavGraphCutComponent (int entity) {
      pNavGraphCutComponent.Del (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelNavGraphCutComponentIfPresent (int entity) {
      EcsPool<NavGraphCutComponent> pool = pNavGraphCutComponent;
      if (pool.Has (entity)) {
        pool.Del (entity);
      }
    }
    
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyNavGraphCutComponent (int entity) {
      // 4294967296 is 1UL << 32, the first mask past the 32-bit range. The first value is still 0,
      // so this bit sits in the same ulong as the earlier ones.
      em._MarkComponentDirty (entity, 0, 4294967296UL, this);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public (int, ulong) GetBitmaskInfoNavGraphCutComponent () {
      return (0, 4294967296UL);
    }

    /// <summary>
    /// Same pair as the method above and the MarkDirty call; change all three together.
    /// </summary>
    public (int, ulong) BitmaskNavGraphCutComponent {
      get {
        return (0, 4294967296UL);
      }
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref LightsComponent GetLightsComponent (int entity) {
      // Returns a ref without checking presence; pair it with HasLightsComponent when the entity
      // may not carry one.
      return ref pLightsComponent.Get (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref LightsComponent GetOrAddLightsComponent (int entity) {
      EcsPool<LightsComponent> pool = pLightsComponent;
      return ref (pool.Has (entity) ? ref pool.Get (entity) : ref pool.Add (entity));
    }

    /// <summary>
    /// Copies the stored LightsComponent into result only after Has succeeds on the world resolved
    /// from packedEntity. On a miss, result is default.
    /// </summary>
    public bool HasLightsComponent (int packedEntity, out LightsComponent result) {
      EZInterWorld unpackedWorld = EcsWorld.GetPackedWorld<EZInterWorld> (packedEntity);
      if (unpackedWorld.HasLightsComponent (packedEntity)) {
        result = unpackedWorld.GetLightsComponent (packedEntity);
        return true;
      }
      result = default;
      return false;
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public bool HasLightsComponent (int entity) {
      return pLightsComponent.Has (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref LightsComponent AddLightsComponent (int entity) {
      return ref pLightsComponent.Add (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelLightsComponent (int entity) {
      pLightsComponent.Del (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelLightsComponentIfPresent (int entity) {
      EcsPool<LightsComponent> pool = pLightsComponent;
      if (pool.Has (entity)) {
        pool.Del (entity);
      }
    }
    
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyLightsComponent (int entity) {
      // 8589934592 is 1UL << 33, one bit above NavGraphCutComponent's mask.
      em._MarkComponentDirty (entity, 0, 8589934592UL, this);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public (int, ulong) GetBitmaskInfoLightsComponent () {
      return (0, 8589934592UL);
    }

    public (int, ulong) BitmaskLightsComponent {
      get {
        return (0, 8589934592UL);
      }
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref AudioVehicleComponent GetAudioVehicleComponent (int entity) {
      return ref pAudioVehicleComponent.Get (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref AudioVehicleComponent GetOrAddAudioVehicleComponent (int entity) {
      EcsPool<AudioVehicleComponent> pool = pAudioVehicleComponent;
      // Either branch yields a ref into the AudioVehicleComponent pool, so the caller can write
      // fields directly without a second lookup.
      return ref (pool.Has (entity) ? ref pool.Get (entity) : ref pool.Add (entity));
    }

    /// <summary>
    /// Same packed-world lookup as the other out overloads. Changes to result are not written back,
    /// because the pool holds a struct and result is a copy.
    /// </summary>
    public bool HasAudioVehicleComponent (int packedEntity, out AudioVehicleComponent result) {
      EZInterWorld unpackedWorld = EcsWorld.GetPackedWorld<EZInterWorld> (packedEntity);
      if (unpackedWorld.HasAudioVehicleComponent (packedEntity)) {
        result = unpackedWorld.GetAudioVehicleComponent (packedEntity);
        return true;
      }
      result = default;
      return false;
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public bool HasAudioVehicleComponent (int entity) {
      return pAudioVehicleComponent.Has (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref AudioVehicleComponent AddAudioVehicleComponent (int entity) {
      return ref pAudioVehicleComponent.Add (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelAudioVehicleComponent (int entity) {
      pAudioVehicleComponent.Del (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelAudioVehicleComponentIfPresent (int entity) {
      // Has is tested before Del, so the call is harmless on an entity without
      // AudioVehicleComponent.
      EcsPool<AudioVehicleComponent> pool = pAudioVehicleComponent;
      if (pool.Has (entity)) {
        pool.Del (entity);
      }
    }
    
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyAudioVehicleComponent (int entity) {
      // 17179869184 is 1UL << 34, with first value 0 like every mask in this file.
      em._MarkComponentDirty (entity, 0, 17179869184UL, this);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public (int, ulong) GetBitmaskInfoAudioVehicleComponent () {
      return (0, 17179869184UL);
    }

    public (int, ulong) BitmaskAudioVehicleComponent {
      get {
        return (0, 17179869184UL);
      }
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref EffectComponent GetEffectComponent (int entity) {
      // Ref access with no presence test. Callers that are unsure whether the entity carries the
      // component should use GetOrAdd or the out overload.
      return ref pEffectComponent.Get (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref EffectComponent GetOrAddEffectComponent (int entity) {
      EcsPool<EffectComponent> pool = pEffectComponent;
      return ref (pool.Has (entity) ? ref pool.Get (entity) : ref pool.Add (entity));
    }

    /// <summary>
    /// Returns false with a default result when the resolved world's pool lacks EffectComponent for
    /// packedEntity; otherwise copies the stored value out and returns true.
    /// </summary>
    public bool HasEffectComponent (int packedEntity, out EffectComponent result) {
      EZInterWorld unpackedWorld = EcsWorld.GetPackedWorld<EZInterWorld> (packedEntity);
      if (unpackedWorld.HasEffectComponent (packedEntity)) {
        result = unpackedWorld.GetEffectComponent (packedEntity);
        return true;
      }
      result = default;
      return false;
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public bool HasEffectComponent (int entity) {
      return pEffectComponent.Has (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref EffectComponent AddEffectComponent (int entity) {
      return ref pEffectComponent.Add (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelEffectComponent (int entity) {
      pEffectComponent.Del (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelEffectComponentIfPresent (int entity) {
      EcsPool<EffectComponent> pool = pEffectComponent;
      if (pool.Has (entity)) {
        pool.Del (entity);
      }
    }
    
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyEffectComponent (int entity) {
      // 34359738368 is 1UL << 35, one bit above AudioVehicleComponent's mask.
      em._MarkComponentDirty (entity, 0, 34359738368UL, this);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public (int, ulong) GetBitmaskInfoEffectComponent () {
      return (0, 34359738368UL);
    }

    public (int, ulong) BitmaskEffectComponent {
      get {
        return (0, 34359738368UL);
      }
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref TimeoutComponent GetTimeoutComponent (int entity) {
      return ref pTimeoutComponent.Get (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref TimeoutComponent GetOrAddTimeoutComponent (int entity) {
      EcsPool<TimeoutComponent> pool = pTimeoutComponent;
      // Same get-or-add pattern. Calling it twice on one entity returns a ref to the same stored
      // TimeoutComponent, because the second call takes the Get branch.
      return ref (pool.Has (entity) ? ref pool.Get (entity) : ref pool.Add (entity));
    }

    /// <summary>
    /// Lookup runs on the world from GetPackedWorld, with packedEntity passed unchanged as the id.
    /// The bool tells whether result holds real data or default.
    /// </summary>
    public bool HasTimeoutComponent (int packedEntity, out TimeoutComponent result) {
      EZInterWorld unpackedWorld = EcsWorld.GetPackedWorld<EZInterWorld> (packedEntity);
      if (unpackedWorld.HasTimeoutComponent (packedEntity)) {
        result = unpackedWorld.GetTimeoutComponent (packedEntity);
        return true;
      }
      result = default;
      return false;
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public bool HasTimeoutComponent (int entity) {
      return pTimeoutComponent.Has (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref TimeoutComponent AddTimeoutComponent (int entity) {
      return ref pTimeoutComponent.Add (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelTimeoutComponent (int entity) {
      pTimeoutComponent.Del (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelTimeoutComponentIfPresent (int entity) {
      EcsPool<TimeoutComponent> pool = pTimeoutComponent;
      if (pool.Has (entity)) {
        pool.Del (entity);
      }
    }
    
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyTimeoutComponent (int entity) {
      // 68719476736 is 1UL << 36; the same pair is returned by the two bitmask members below.
      em._MarkComponentDirty (entity, 0, 68719476736UL, this);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public (int, ulong) GetBitmaskInfoTimeoutComponent () {
      return (0, 68719476736UL);
    }

    public (int, ulong) BitmaskTimeoutComponent {
      get {
        return (0, 68719476736UL);
      }
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref CustomNameComponent GetCustomNameComponent (int entity) {
      return ref pCustomNameComponent.Get (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref CustomNameComponent GetOrAddCustomNameComponent (int entity) {
      EcsPool<CustomNameComponent> pool = pCustomNameComponent;
      // Returns a ref to an existing CustomNameComponent or to one just added with default fields,
      // so the caller can write its fields in place either way.
      return ref (pool.Has (entity) ? ref pool.Get (entity) : ref pool.Add (entity));
    }

    /// <summary>
    /// Copies the component out of the world resolved from packedEntity. Since result is a copy,
    /// renaming through it has no effect on the stored component.
    /// </summary>
    public bool HasCustomNameComponent (int packedEntity, out CustomNameComponent result) {
      EZInterWorld unpackedWorld = EcsWorld.GetPackedWorld<EZInterWorld> (packedEntity);
      if (unpackedWorld.HasCustomNameComponent (packedEntity)) {
        result = unpackedWorld.GetCustomNameComponent (packedEntity);
        return true;
      }
      result = default;
      return false;
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public bool HasCustomNameComponent (int entity) {
      return pCustomNameComponent.Has (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref CustomNameComponent AddCustomNameComponent (int entity) {
      return ref pCustomNameComponent.Add (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelCustomNameComponent (int entity) {
      pCustomNameComponent.Del (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelCustomNameComponentIfPresent (int entity) {
      EcsPool<CustomNameComponent> pool = pCustomNameComponent;
      if (pool.Has (entity)) {
        pool.Del (entity);
      }
    }
    
    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void MarkDirtyCustomNameComponent (int entity) {
      // 137438953472 is 1UL << 37, the highest bit used by the masks in this file, one above
      // TimeoutComponent's.
      em._MarkComponentDirty (entity, 0, 137438953472UL, this);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public (int, ulong) GetBitmaskInfoCustomNameComponent () {
      return (0, 137438953472UL);
    }

    /// <summary>
    /// Same pair as MarkDirtyCustomNameComponent passes; keep the literals in step.
    /// </summary>
    public (int, ulong) BitmaskCustomNameComponent {
      get {
        return (0, 137438953472UL);
      }
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref RuinSetComponent GetRuinSetComponent (int entity) {
      // No Has check before Get: call only when the entity is known to carry RuinSetComponent.
      return ref pRuinSetComponent.Get (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref RuinSetComponent GetOrAddRuinSetComponent (int entity) {
      EcsPool<RuinSetComponent> pool = pRuinSetComponent;
      // Get-or-add over the RuinSetComponent pool. A second call takes the Get branch, so the
      // component is added at most once.
      return ref (pool.Has (entity) ? ref pool.Get (entity) : ref pool.Add (entity));
    }

    /// <summary>
    /// Same two-step lookup as the other out overloads: world from the packed id, then Has and a
    /// copying Get on it. When false, result is default.
    /// </summary>
    public bool HasRuinSetComponent (int packedEntity, out RuinSetComponent result) {
      EZInterWorld unpackedWorld = EcsWorld.GetPackedWorld<EZInterWorld> (packedEntity);
      if (unpackedWorld.HasRuinSetComponent (packedEntity)) {
        result = unpackedWorld.GetRuinSetComponent (packedEntity);
        return true;
      }
      result = default;
      return false;
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public bool HasRuinSetComponent (int entity) {
      return pRuinSetComponent.Has (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public ref RuinSetComponent AddRuinSetComponent (int entity) {
      // Adds without testing Has first; GetOrAddRuinSetComponent is the form that tolerates an
      // existing component.
      return ref pRuinSetComponent.Add (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelRuinSetComponent (int entity) {
      pRuinSetComponent.Del (entity);
    }

    [MethodImpl (MethodImplOptions.AggressiveInlining)]
    public void DelRuinSetComponentIfPresent (int entity) {
      // Has guards the Del, so this can be called on an entity whether or not it still has
      // RuinSetComponent.
      EcsPool<RuinSetComponent> pool = pRuinSetComponent;
      if (pool.Has (entity)) {
        pool.Del (entity);
      }
    }
  }
}
