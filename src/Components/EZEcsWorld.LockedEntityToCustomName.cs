/*
 * Gives EZEcsWorld typed shortcuts for a run of component types: get, get-or-add, has, add and
 * delete calls that forward to the matching p-prefixed pool field for each type. Each type before
 * CustomNameComponent also has a conditional delete, a dirty-marking call and two bitmask
 * accessors. The dirty-marking call hands the shared dirtyMgr the entity, word index 0, a one-bit
 * mask and this world. The bitmask accessors return that same (0, mask) pair, so the two must stay
 * in step for each type. The bits run from 27 to 36 in declaration order, one per type. Overloads
 * with an out parameter resolve a world through EcsWorld.GetPackedWorld, query it, and return
 * false with a default value when the component is absent.
 */
namespace Components{
using System.Runtime.CompilerServices;
using Debug = UnityEngine.Debug;

using Leopotam.EcsLite;
using Components;

using OdinSerializer;

public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld{

  /// <summary>
  /// Returns a reference to the entity's LockedEntityComponent, creating it first when the entity
  /// has none, so callers can write through the result whether or not the component existed. Add is
  /// reached only when Has reports false, so the pool is never asked to add a component the entity
  /// already holds. AggressiveInlining on these one-line forwards asks the JIT to inline them so
  /// they cost about as much as touching the pool directly.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref LockedEntityComponent GetOrAddLockedEntityComponent(int entity){
    var pool = this.pLockedEntityComponent;
    if(pool.Has(entity))return ref pool.Get(entity);
    return ref pool.Add(entity);
  }

  /// <summary>
  /// Looks the component up through the world returned by EcsWorld.GetPackedWorld, not through this
  /// instance, and then passes the same packedEntity value to that world's single-argument Has and
  /// Get.
  /// </summary>
  public bool HasLockedEntityComponent(int packedEntity, out LockedEntityComponent result){
    // The generic argument makes the returned world an EZEcsWorld, so its typed helpers can be
    // called without a cast.
    var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    if(world.HasLockedEntityComponent(packedEntity)){
      result = world.GetLockedEntityComponent(packedEntity);
      return true;
    }
    // On a miss result is set to default, so callers must test the return value rather than
    // inspect result.
    result = default;
    return false;
  }

  /// <summary>
  /// Plain membership test on the pool; the packed overload and the conditional delete both rely on
  /// this same check.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool HasLockedEntityComponent(int entity){
    return pLockedEntityComponent.Has(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref LockedEntityComponent AddLockedEntityComponent(int entity){
    return ref pLockedEntityComponent.Add(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelLockedEntityComponent(int entity){
    pLockedEntityComponent.Del(entity);
  }

  /// <summary>
  /// Deletes only after Has confirms the component, so calling this on an entity without it leaves
  /// the pool untouched.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelLockedEntityComponentIfPresent(int entity) {
    var pool = pLockedEntityComponent;
    if(pool.Has(entity)){
      pool.Del(entity);
    }
  }

  /// <summary>
  /// Marks bit 27 of dirty word 0 for this entity; 1UL &lt;&lt; 27 is 134217728.
  /// GetBitmaskInfoLockedEntityComponent and BitmaskLockedEntityComponent return the same pair, so
  /// a change to the bit here must be made in both.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void MarkDirtyLockedEntityComponent(int entity) {
    dirtyMgr._MarkComponentDirty(entity, 0, 1UL << 27, this);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public (int idx, ulong mask) GetBitmaskInfoLockedEntityComponent() {
    return (0, 1UL << 27);
  }

  /// <summary>
  /// Property form of the same (0, 1UL &lt;&lt; 27) pair, for callers that read the mask without a
  /// method call.
  /// </summary>
  public (int idx, ulong mask) BitmaskLockedEntityComponent => (0, 1UL << 27);

  /// <summary>
  /// Returns a reference straight from the pool with no Has check first; when the entity may lack
  /// the component, use HasChangeAnimationComponent or the get-or-add form instead.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref ChangeAnimationComponent GetChangeAnimationComponent(int entity){
    return ref pChangeAnimationComponent.Get(entity);
  }

  /// <summary>
  /// Same get-or-add pattern as above; writes through the returned reference change the stored
  /// ChangeAnimationComponent itself.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref ChangeAnimationComponent GetOrAddChangeAnimationComponent(int entity){
    var pool = this.pChangeAnimationComponent;
    if(pool.Has(entity))return ref pool.Get(entity);
    return ref pool.Add(entity);
  }

  /// <summary>
  /// Packed overload for ChangeAnimationComponent; result is filled from the resolved world only
  /// when that world reports the component.
  /// </summary>
  public bool HasChangeAnimationComponent(int packedEntity, out ChangeAnimationComponent result){
    var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    if(world.HasChangeAnimationComponent(packedEntity)){
      result = world.GetChangeAnimationComponent(packedEntity);
      return true;
    }
    result = default;
    return false;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool HasChangeAnimationComponent(int entity){
    return pChangeAnimationComponent.Has(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref ChangeAnimationComponent AddChangeAnimationComponent(int entity){
    return ref pChangeAnimationComponent.Add(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelChangeAnimationComponent(int entity){
    pChangeAnimationComponent.Del(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelChangeAnimationComponentIfPresent(int entity) {
    var pool = pChangeAnimationComponent;
    if(pool.Has(entity)){
      pool.Del(entity);
    }
  }

  /// <summary>
  /// Bit 28 of word 0, mask 268435456, one position above LockedEntityComponent's bit 27.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void MarkDirtyChangeAnimationComponent(int entity) {
    dirtyMgr._MarkComponentDirty(entity, 0, 1UL << 28, this);
  }

  /// <summary>
  /// Must match the mask used in MarkDirtyChangeAnimationComponent, so code that tests dirty bits
  /// with this pair finds what was marked.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public (int idx, ulong mask) GetBitmaskInfoChangeAnimationComponent() {
    return (0, 1UL << 28);
  }

  public (int idx, ulong mask) BitmaskChangeAnimationComponent => (0, 1UL << 28);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref AnimationPathfinderComponent GetAnimationPathfinderComponent(int entity){
    return ref pAnimationPathfinderComponent.Get(entity);
  }

  /// <summary>
  /// Get-or-add for AnimationPathfinderComponent, checking Has before Add as in the other types.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref AnimationPathfinderComponent GetOrAddAnimationPathfinderComponent(int entity){
    var pool = this.pAnimationPathfinderComponent;
    if(pool.Has(entity))return ref pool.Get(entity);
    return ref pool.Add(entity);
  }

  /// <summary>
  /// Packed overload for AnimationPathfinderComponent; default result with false when the resolved
  /// world has no such component.
  /// </summary>
  public bool HasAnimationPathfinderComponent(int packedEntity, out AnimationPathfinderComponent result){
    var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    if(world.HasAnimationPathfinderComponent(packedEntity)){
      result = world.GetAnimationPathfinderComponent(packedEntity);
      return true;
    }
    result = default;
    return false;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool HasAnimationPathfinderComponent(int entity){
    return pAnimationPathfinderComponent.Has(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref AnimationPathfinderComponent AddAnimationPathfinderComponent(int entity){
    return ref pAnimationPathfinderComponent.Add(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelAnimationPathfinderComponent(int entity){
    pAnimationPathfinderComponent.Del(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelAnimationPathfinderComponentIfPresent(int entity) {
    var pool = pAnimationPathfinderComponent;
    if(pool.Has(entity)){
      pool.Del(entity);
    }
  }

  /// <summary>
  /// Bit 29 of word 0, mask 536870912.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void MarkDirtyAnimationPathfinderComponent(int entity) {
    dirtyMgr._MarkComponentDirty(entity, 0, 1UL << 29, this);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public (int idx, ulong mask) GetBitmaskInfoAnimationPathfinderComponent() {
    return (0, 1UL << 29);
  }

  public (int idx, ulong mask) BitmaskAnimationPathfinderComponent => (0, 1UL << 29);

  /// <summary>
  /// Direct pool access without a presence check, like the other plain getters.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref UnitRelevantComponent GetUnitRelevantComponent(int entity){
    return ref pUnitRelevantComponent.Get(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref UnitRelevantComponent GetOrAddUnitRelevantComponent(int entity){
    var pool = this.pUnitRelevantComponent;
    if(pool.Has(entity))return ref pool.Get(entity);
    return ref pool.Add(entity);
  }

  /// <summary>
  /// Packed overload for UnitRelevantComponent, following the same resolve-then-query steps.
  /// </summary>
  public bool HasUnitRelevantComponent(int packedEntity, out UnitRelevantComponent result){
    var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    if(world.HasUnitRelevantComponent(packedEntity)){
      result = world.GetUnitRelevantComponent(packedEntity);
      return true;
    }
    result = default;
    return false;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool HasUnitRelevantComponent(int entity){
    return pUnitRelevantComponent.Has(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref UnitRelevantComponent AddUnitRelevantComponent(int entity){
    return ref pUnitRelevantComponent.Add(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelUnitRelevantComponent(int entity){
    pUnitRelevantComponent.Del(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelUnitRelevantComponentIfPresent(int entity) {
    var pool = pUnitRelevantComponent;
    if(pool.Has(entity)){
      pool.Del(entity);
    }
  }

  /// <summary>
  /// Bit 30 of word 0, mask 1073741824.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void MarkDirtyUnitRelevantComponent(int entity) {
    dirtyMgr._MarkComponentDirty(entity, 0, 1UL << 30, this);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public (int idx, ulong mask) GetBitmaskInfoUnitRelevantComponent() {
    return (0, 1UL << 30);
  }

  public (int idx, ulong mask) BitmaskUnitRelevantComponent => (0, 1UL << 30);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref ParentComponent GetParentComponent(int entity){
    return ref pParentComponent.Get(entity);
  }

  /// <summary>
  /// Get-or-add for ParentComponent; a second call on the same entity returns the existing
  /// component rather than adding again.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref ParentComponent GetOrAddParentComponent(int entity){
    var pool = this.pParentComponent;
    if(pool.Has(entity))return ref pool.Get(entity);
    return ref pool.Add(entity);
  }

  /// <summary>
  /// Packed overload for ParentComponent; the single-argument Has and Get are called on the world
  /// that GetPackedWorld returns.
  /// </summary>
  public bool HasParentComponent(int packedEntity, out ParentComponent result){
    var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    if(world.HasParentComponent(packedEntity)){
      result = world.GetParentComponent(packedEntity);
      return true;
    }
    result = default;
    return false;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool HasParentComponent(int entity){
    return pParentComponent.Has(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref ParentComponent AddParentComponent(int entity){
    return ref pParentComponent.Add(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelParentComponent(int entity){
    pParentComponent.Del(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelParentComponentIfPresent(int entity) {
    var pool = pParentComponent;
    if(pool.Has(entity)){
      pool.Del(entity);
    }
  }

  /// <summary>
  /// Bit 31 of word 0, mask 2147483648. Because the shift starts from the 64-bit 1UL the value
  /// stays a positive ulong; an int 1 &lt;&lt; 31 would be negative.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void MarkDirtyParentComponent(int entity) {
    dirtyMgr._MarkComponentDirty(entity, 0, 1UL << 31, this);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public (int idx, ulong mask) GetBitmaskInfoParentComponent() {
    return (0, 1UL << 31);
  }

  public (int idx, ulong mask) BitmaskParentComponent => (0, 1UL << 31);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref NavGraphCutComponent GetNavGraphCutComponent(int entity){
    return ref pNavGraphCutComponent.Get(entity);
  }

  /// <summary>
  /// Get-or-add for NavGraphCutComponent, with the same Has-then-Add order.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref NavGraphCutComponent GetOrAddNavGraphCutComponent(int entity){
    var pool = this.pNavGraphCutComponent;
    if(pool.Has(entity))return ref pool.Get(entity);
    return ref pool.Add(entity);
  }

  /// <summary>
  /// Packed overload for NavGraphCutComponent.
  /// </summary>
  public bool HasNavGraphCutComponent(int packedEntity, out NavGraphCutComponent result){
    var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    if(world.HasNavGraphCutComponent(packedEntity)){
      result = world.GetNavGraphCutComponent(packedEntity);
      return true;
    }
    result = default;
    return false;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool HasNavGraphCutComponent(int entity){
    return pNavGraphCutComponent.Has(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref NavGraphCutComponent AddNavGraphCutComponent(int entity){
    return ref pNavGraphCutComponent.Add(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelNavGraphCutComponent(int entity){
    pNavGraphCutComponent.Del(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelNavGraphCutComponentIfPresent(int entity) {
    var pool = pNavGraphCutComponent;
    if(pool.Has(entity)){
      pool.Del(entity);
    }
  }

  /// <summary>
  /// Bit 32 of word 0, mask 4294967296, the first mask here that needs more than 32 bits. Shifting
  /// 1UL reaches it, whereas an int 1 &lt;&lt; 32 would give 1 because C# masks int shift counts to
  /// five bits.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void MarkDirtyNavGraphCutComponent(int entity) {
    dirtyMgr._MarkComponentDirty(entity, 0, 1UL << 32, this);
  }

  /// <summary>
  /// Returns the same (0, 1UL &lt;&lt; 32) pair as the dirty-marking call above, keeping the two in
  /// step.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public (int idx, ulong mask) GetBitmaskInfoNavGraphCutComponent() {
    return (0, 1UL << 32);
  }

  public (int idx, ulong mask) BitmaskNavGraphCutComponent => (0, 1UL << 32);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref LightsComponent GetLightsComponent(int entity){
    return ref pLightsComponent.Get(entity);
  }

  /// <summary>
  /// Get-or-add for LightsComponent.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref LightsComponent GetOrAddLightsComponent(int entity){
    var pool = this.pLightsComponent;
    if(pool.Has(entity))return ref pool.Get(entity);
    return ref pool.Add(entity);
  }

  /// <summary>
  /// Packed overload for LightsComponent; false and a default value when absent.
  /// </summary>
  public bool HasLightsComponent(int packedEntity, out LightsComponent result){
    var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    if(world.HasLightsComponent(packedEntity)){
      result = world.GetLightsComponent(packedEntity);
      return true;
    }
    result = default;
    return false;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool HasLightsComponent(int entity){
    return pLightsComponent.Has(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref LightsComponent AddLightsComponent(int entity){
    return ref pLightsComponent.Add(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelLightsComponent(int entity){
    pLightsComponent.Del(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelLightsComponentIfPresent(int entity) {
    var pool = pLightsComponent;
    if(pool.Has(entity)){
      pool.Del(entity);
    }
  }

  /// <summary>
  /// Bit 33 of word 0, mask 8589934592.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void MarkDirtyLightsComponent(int entity) {
    dirtyMgr._MarkComponentDirty(entity, 0, 1UL << 33, this);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public (int idx, ulong mask) GetBitmaskInfoLightsComponent() {
    return (0, 1UL << 33);
  }

  public (int idx, ulong mask) BitmaskLightsComponent => (0, 1UL << 33);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref AudioVehicleComponent GetAudioVehicleComponent(int entity){
    return ref pAudioVehicleComponent.Get(entity);
  }

  /// <summary>
  /// Get-or-add for AudioVehicleComponent, using the same Has check before Add.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref AudioVehicleComponent GetOrAddAudioVehicleComponent(int entity){
    var pool = this.pAudioVehicleComponent;
    if(pool.Has(entity))return ref pool.Get(entity);
    return ref pool.Add(entity);
  }

  /// <summary>
  /// Packed overload for AudioVehicleComponent.
  /// </summary>
  public bool HasAudioVehicleComponent(int packedEntity, out AudioVehicleComponent result){
    var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    if(world.HasAudioVehicleComponent(packedEntity)){
      result = world.GetAudioVehicleComponent(packedEntity);
      return true;
    }
    result = default;
    return false;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool HasAudioVehicleComponent(int entity){
    return pAudioVehicleComponent.Has(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref AudioVehicleComponent AddAudioVehicleComponent(int entity){
    return ref pAudioVehicleComponent.Add(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelAudioVehicleComponent(int entity){
    pAudioVehicleComponent.Del(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelAudioVehicleComponentIfPresent(int entity) {
    var pool = pAudioVehicleComponent;
    if(pool.Has(entity)){
      pool.Del(entity);
    }
  }

  /// <summary>
  /// Bit 34 of word 0, mask 17179869184.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void MarkDirtyAudioVehicleComponent(int entity) {
    dirtyMgr._MarkComponentDirty(entity, 0, 1UL << 34, this);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public (int idx, ulong mask) GetBitmaskInfoAudioVehicleComponent() {
    return (0, 1UL << 34);
  }

  public (int idx, ulong mask) BitmaskAudioVehicleComponent => (0, 1UL << 34);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref EffectComponent GetEffectComponent(int entity){
    return ref pEffectComponent.Get(entity);
  }

  /// <summary>
  /// Get-or-add for EffectComponent.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref EffectComponent GetOrAddEffectComponent(int entity){
    var pool = this.pEffectComponent;
    if(pool.Has(entity))return ref pool.Get(entity);
    return ref pool.Add(entity);
  }

  /// <summary>
  /// Packed overload for EffectComponent, resolving the world before querying it.
  /// </summary>
  public bool HasEffectComponent(int packedEntity, out EffectComponent result){
    var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    if(world.HasEffectComponent(packedEntity)){
      result = world.GetEffectComponent(packedEntity);
      return true;
    }
    result = default;
    return false;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool HasEffectComponent(int entity){
    return pEffectComponent.Has(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref EffectComponent AddEffectComponent(int entity){
    return ref pEffectComponent.Add(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelEffectComponent(int entity){
    pEffectComponent.Del(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelEffectComponentIfPresent(int entity) {
    var pool = pEffectComponent;
    if(pool.Has(entity)){
      pool.Del(entity);
    }
  }

  /// <summary>
  /// Bit 35 of word 0, mask 34359738368.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void MarkDirtyEffectComponent(int entity) {
    dirtyMgr._MarkComponentDirty(entity, 0, 1UL << 35, this);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public (int idx, ulong mask) GetBitmaskInfoEffectComponent() {
    return (0, 1UL << 35);
  }

  public (int idx, ulong mask) BitmaskEffectComponent => (0, 1UL << 35);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref TimeoutComponent GetTimeoutComponent(int entity){
    return ref pTimeoutComponent.Get(entity);
  }

  /// <summary>
  /// Get-or-add for TimeoutComponent.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref TimeoutComponent GetOrAddTimeoutComponent(int entity){
    var pool = this.pTimeoutComponent;
    if(pool.Has(entity))return ref pool.Get(entity);
    return ref pool.Add(entity);
  }

  /// <summary>
  /// Packed overload for TimeoutComponent; callers should branch on the return value because a miss
  /// leaves result at default.
  /// </summary>
  public bool HasTimeoutComponent(int packedEntity, out TimeoutComponent result){
    var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    if(world.HasTimeoutComponent(packedEntity)){
      result = world.GetTimeoutComponent(packedEntity);
      return true;
    }
    result = default;
    return false;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool HasTimeoutComponent(int entity){
    return pTimeoutComponent.Has(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref TimeoutComponent AddTimeoutComponent(int entity){
    return ref pTimeoutComponent.Add(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelTimeoutComponent(int entity){
    pTimeoutComponent.Del(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelTimeoutComponentIfPresent(int entity) {
    var pool = pTimeoutComponent;
    if(pool.Has(entity)){
      pool.Del(entity);
    }
  }

  /// <summary>
  /// Bit 36 of word 0, mask 68719476736, the highest bit used here. The ten types that mark dirty
  /// bits therefore occupy bits 27 through 36 of word 0, one each, in declaration order.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void MarkDirtyTimeoutComponent(int entity) {
    dirtyMgr._MarkComponentDirty(entity, 0, 1UL << 36, this);
  }

  /// <summary>
  /// Must stay equal to the mask in MarkDirtyTimeoutComponent.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public (int idx, ulong mask) GetBitmaskInfoTimeoutComponent() {
    return (0, 1UL << 36);
  }

  public (int idx, ulong mask) BitmaskTimeoutComponent => (0, 1UL << 36);

  /// <summary>
  /// Direct pool access for CustomNameComponent with no presence check.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref CustomNameComponent GetCustomNameComponent(int entity){
    return ref pCustomNameComponent.Get(entity);
  }

  /// <summary>
  /// Get-or-add for CustomNameComponent, following the same Has-then-Add order as every other type.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref CustomNameComponent GetOrAddCustomNameComponent(int entity){
    var pool = this.pCustomNameComponent;
    if(pool.Has(entity))return ref pool.Get(entity);
    return ref pool.Add(entity);
  }

  /// <summary>
  /// Packed overload for CustomNameComponent; the resolved world's Has decides whether result is
  /// filled or left at default.
  /// </summary>
  public bool HasCustomNameComponent(int packedEntity, out CustomNameComponent result){
    var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
    if(world.HasCustomNameComponent(packedEntity)){
      result = world.GetCustomNameComponent(packedEntity);
      return true;
    }
    result = default;
    return false;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool HasCustomNameComponent(int entity){
    return pCustomNameComponent.Has(entity);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public ref CustomNameComponent AddCustomNameComponent(int entity){
    return ref pCustomNameComponent.Add(entity);
  }

  /// <summary>
  /// Unconditional delete with no Has check first, unlike the IfPresent variants of the other
  /// types; what happens on an entity without the component is up to the pool.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void DelCustomNameComponent(int entity){
    pCustomNameComponent.Del(entity);
  }

}

};
