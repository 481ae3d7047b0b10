/*
 * Most partial blocks of EZEcsWorld wrap one pool field (the p-prefixed fields) with typed get,
 * get-or-add, has, add and delete calls. Each component that has mask members is also tied to a
 * fixed pair: the index 1 and a one-bit 64-bit mask. That pair is passed to em._MarkComponentDirty
 * by the MarkDirty method and returned by both the GetBitmaskInfo method and the Bitmask property,
 * so all three must stay in step. The masks run from bit 31 to bit 41 in declaration order, one
 * bit per component, so no two components share a mask. The out-returning Has overload picks a
 * world through GetPackedWorld before it queries anything.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;
using Leopotam.EcsLite;
using Components;

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         /// <summary>
         /// Passes to em._MarkComponentDirty the entity, the index 1, the mask 1UL&lt;&lt;31
         /// (0x80000000, decimal 2147483648) and this world. The pair must match
         /// GetBitmaskInfoNeedsResourceCleaningComponent, or the two would name different bits for
         /// the same component.
         /// </summary>
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MarkDirtyNeedsResourceCleaningComponent(int entity) {
    em._MarkComponentDirty(entity, 1,  0x1UL<<31, this);
        }
        
        /// <summary>
        /// Returns the same constant (index, mask) pair as a tuple, so callers can merge it with
        /// other components' pairs. With both in index 1, OR-ing this mask with
        /// CellProductionComponent's bit 32 gives 0x180000000.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public  (int, UInt64) GetBitmaskInfoNeedsResourceCleaningComponent(){
    return (1, 0x1UL<<31);
        }

        /// <summary>
        /// The property form of the same pair. It has no inlining attribute, but its getter only
        /// builds the tuple, so it yields exactly what the method returns.
        /// </summary>
        public  (int, UInt64) BitmaskNeedsResourceCleaningComponent{
            get{ return (1, 0x1UL<<31);}
        }
        
        
    }
}

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         /// <summary>
         /// Returns a ref into pCellProductionComponent's storage, so writes through it change the
         /// stored component with no write-back step. No Has check comes before the Get, so the
         /// entity must already hold the component.
         /// </summary>
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref CellProductionComponent GetCellProductionComponent(int entity) {
            return ref pCellProductionComponent.Get(entity);
        }
        
        
        /// <summary>
        /// Calls Add only when Has is false, so repeated calls reach the same stored slot instead
        /// of adding twice. The pool field is read once into a local and reused for both the test
        /// and the access.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public ref CellProductionComponent GetOrAddCellProductionComponent(int entity){
            var pool = pCellProductionComponent;
            if (pool.Has(entity)) {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }
          /// <summary>
          /// Gets a world from GetPackedWorld&lt;EZEcsWorld&gt;(packedEntity), then runs that
          /// world's plain Has and Get overloads with the same integer. On a miss, result is set to
          /// default so the out parameter is assigned on every path; callers must read the bool
          /// before relying on result.
          /// </summary>
          public bool HasCellProductionComponent(int packedEntity, out CellProductionComponent result) {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if(world.HasCellProductionComponent(packedEntity)){
                result = world.GetCellProductionComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
          }
        
        /// <summary>
        /// A plain membership test on this world's pool with no world lookup. The out overload
        /// above delegates here once it has chosen its world.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasCellProductionComponent(int entity)  {
            return pCellProductionComponent.Has(entity);
        }
        
        /// <summary>
        /// Calls Add with no Has guard, so use it only for entities known to lack the component;
        /// GetOrAddCellProductionComponent is the guarded path. The returned ref lets the caller
        /// fill fields in place straight after adding.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref CellProductionComponent AddCellProductionComponent(int entity) {
            return ref pCellProductionComponent.Add(entity);
        }

        /// <summary>
        /// An unguarded delete. DelCellProductionComponentIfPresent wraps the same call in a Has
        /// check for callers that do not know whether the component is there.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelCellProductionComponent(int entity) {
            pCellProductionComponent.Del(entity);
        }

        /// <summary>
        /// Any entity may be passed: when Has is false no Del call is made, so an entity without
        /// the component leaves the pool untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public void DelCellProductionComponentIfPresent(int entity) {
            var pool = pCellProductionComponent;
            if (pool.Has(entity)) {
                pool.Del(entity);
            }
        }
            
          /// <summary>
          /// Bit 32 needs the UL literal. For an int 1, C# masks the shift count to its low five
          /// bits, so 1&lt;&lt;32 would give 1. 0x1UL&lt;&lt;32 gives 0x100000000 (4294967296), the
          /// first bit above the low 32.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public void MarkDirtyCellProductionComponent(int entity) {
    em._MarkComponentDirty(entity, 1,  0x1UL<<32, this);
          }
          
          /// <summary>
          /// Returns (1, 0x100000000), the same literal pair MarkDirtyCellProductionComponent
          /// sends. Editing one literal without the others would split this component across two
          /// bits.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public  (int, UInt64) GetBitmaskInfoCellProductionComponent(){
    return (1, 0x1UL<<32);
          }

          /// <summary>
          /// Matches GetBitmaskInfoCellProductionComponent bit for bit. It is a property rather
          /// than a method, so callers read it without parentheses.
          /// </summary>
          public  (int, UInt64) BitmaskCellProductionComponent{
              get{ return (1, 0x1UL<<32);}
          }
        
        
    }
}

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         /// <summary>
         /// Direct ref access into pBuildingUpgradeComponent. Callers unsure whether the entity
         /// holds the component should test HasBuildingUpgradeComponent first or use the GetOrAdd
         /// form.
         /// </summary>
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingUpgradeComponent GetBuildingUpgradeComponent(int entity) {
            return ref pBuildingUpgradeComponent.Get(entity);
        }
        
        
        /// <summary>
        /// The Has test decides which pool call runs, so an entity never reaches Add while it
        /// already holds BuildingUpgradeComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public ref BuildingUpgradeComponent GetOrAddBuildingUpgradeComponent(int entity){
            var pool = pBuildingUpgradeComponent;
            if (pool.Has(entity)) {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }
          /// <summary>
          /// Works in two steps: the chosen world answers Has, and only on true is Get called. The
          /// Get therefore never runs for an entity that the Has test rejected.
          /// </summary>
          public bool HasBuildingUpgradeComponent(int packedEntity, out BuildingUpgradeComponent result) {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if(world.HasBuildingUpgradeComponent(packedEntity)){
                result = world.GetBuildingUpgradeComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
          }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasBuildingUpgradeComponent(int entity)  {
            return pBuildingUpgradeComponent.Has(entity);
        }
        
        /// <summary>
        /// Unlike GetOrAddBuildingUpgradeComponent, this does no membership check, so two calls for
        /// one entity both reach pool.Add.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingUpgradeComponent AddBuildingUpgradeComponent(int entity) {
            return ref pBuildingUpgradeComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingUpgradeComponent(int entity) {
            pBuildingUpgradeComponent.Del(entity);
        }

        /// <summary>
        /// Holds the pool in a local so Has and Del both act on the same pool object.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public void DelBuildingUpgradeComponentIfPresent(int entity) {
            var pool = pBuildingUpgradeComponent;
            if (pool.Has(entity)) {
                pool.Del(entity);
            }
        }
            
          /// <summary>
          /// 0x1UL&lt;&lt;33 is 0x200000000 (8589934592), one bit above CellProductionComponent's
          /// mask. Both sit in index 1.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public void MarkDirtyBuildingUpgradeComponent(int entity) {
    em._MarkComponentDirty(entity, 1,  0x1UL<<33, this);
          }
          
          /// <summary>
          /// The first tuple item is 1 for every component in these blocks, so only the second item
          /// tells them apart.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public  (int, UInt64) GetBitmaskInfoBuildingUpgradeComponent(){
    return (1, 0x1UL<<33);
          }

          public  (int, UInt64) BitmaskBuildingUpgradeComponent{
              get{ return (1, 0x1UL<<33);}
          }
        
        
    }
}

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ManualProductionComponent GetManualProductionComponent(int entity) {
            return ref pManualProductionComponent.Get(entity);
        }
        
        
        /// <summary>
        /// Returns a ref on both branches, so a caller can bind it with ref var and update fields
        /// in place whether the component was just added or already present.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public ref ManualProductionComponent GetOrAddManualProductionComponent(int entity){
            var pool = pManualProductionComponent;
            if (pool.Has(entity)) {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }
          /// <summary>
          /// On a miss, result holds default(ManualProductionComponent). That value cannot be told
          /// apart from a stored component whose fields are all default, so the bool is the only
          /// sign of presence.
          /// </summary>
          public bool HasManualProductionComponent(int packedEntity, out ManualProductionComponent result) {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if(world.HasManualProductionComponent(packedEntity)){
                result = world.GetManualProductionComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
          }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasManualProductionComponent(int entity)  {
            return pManualProductionComponent.Has(entity);
        }
        
        /// <summary>
        /// Hands back the new slot by ref. Fields not set through it keep whatever value pool.Add
        /// gave them.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ManualProductionComponent AddManualProductionComponent(int entity) {
            return ref pManualProductionComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelManualProductionComponent(int entity) {
            pManualProductionComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public void DelManualProductionComponentIfPresent(int entity) {
            var pool = pManualProductionComponent;
            if (pool.Has(entity)) {
                pool.Del(entity);
            }
        }
            
          /// <summary>
          /// Bit 34 is 0x400000000 (17179869184). A test such as mask &amp; (0x1UL&lt;&lt;34) is
          /// nonzero only for this component among the masks here.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public void MarkDirtyManualProductionComponent(int entity) {
    em._MarkComponentDirty(entity, 1,  0x1UL<<34, this);
          }
          
          /// <summary>
          /// Returns the same literal pair as the MarkDirty call above.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public  (int, UInt64) GetBitmaskInfoManualProductionComponent(){
    return (1, 0x1UL<<34);
          }

          public  (int, UInt64) BitmaskManualProductionComponent{
              get{ return (1, 0x1UL<<34);}
          }
        
        
    }
}

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ProductionQueueComponent GetProductionQueueComponent(int entity) {
            return ref pProductionQueueComponent.Get(entity);
        }
        
        
        /// <summary>
        /// Same get-or-add shape as the other components: one local pool read, a Has branch, and a
        /// ref result from either Get or Add.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public ref ProductionQueueComponent GetOrAddProductionQueueComponent(int entity){
            var pool = pProductionQueueComponent;
            if (pool.Has(entity)) {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }
          /// <summary>
          /// Runs Has before Get on the world from GetPackedWorld, not on this instance's pool
          /// directly; the two differ whenever GetPackedWorld returns another world.
          /// </summary>
          public bool HasProductionQueueComponent(int packedEntity, out ProductionQueueComponent result) {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if(world.HasProductionQueueComponent(packedEntity)){
                result = world.GetProductionQueueComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
          }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasProductionQueueComponent(int entity)  {
            return pProductionQueueComponent.Has(entity);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ProductionQueueComponent AddProductionQueueComponent(int entity) {
            return ref pProductionQueueComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelProductionQueueComponent(int entity) {
            pProductionQueueComponent.Del(entity);
        }

        /// <summary>
        /// Idempotent: a second call for the same entity finds Has false and does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public void DelProductionQueueComponentIfPresent(int entity) {
            var pool = pProductionQueueComponent;
            if (pool.Has(entity)) {
                pool.Del(entity);
            }
        }
            
          /// <summary>
          /// Bit 35 is 0x800000000 (34359738368). The bit number goes up by one per component
          /// block.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public void MarkDirtyProductionQueueComponent(int entity) {
    em._MarkComponentDirty(entity, 1,  0x1UL<<35, this);
          }
          
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public  (int, UInt64) GetBitmaskInfoProductionQueueComponent(){
    return (1, 0x1UL<<35);
          }

          /// <summary>
          /// The property and GetBitmaskInfoProductionQueueComponent both build (1, 0x800000000).
          /// </summary>
          public  (int, UInt64) BitmaskProductionQueueComponent{
              get{ return (1, 0x1UL<<35);}
          }
        
        
    }
}

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         /// <summary>
         /// Get with no presence check; Has or the GetOrAdd form covers entities that may lack
         /// CharacterComponent.
         /// </summary>
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref CharacterComponent GetCharacterComponent(int entity) {
            return ref pCharacterComponent.Get(entity);
        }
        
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public ref CharacterComponent GetOrAddCharacterComponent(int entity){
            var pool = pCharacterComponent;
            if (pool.Has(entity)) {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }
          /// <summary>
          /// Reads the component only when the chosen world's Has test returns true; otherwise it
          /// returns false with result at default(CharacterComponent).
          /// </summary>
          public bool HasCharacterComponent(int packedEntity, out CharacterComponent result) {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if(world.HasCharacterComponent(packedEntity)){
                result = world.GetCharacterComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
          }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasCharacterComponent(int entity)  {
            return pCharacterComponent.Has(entity);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref CharacterComponent AddCharacterComponent(int entity) {
            return ref pCharacterComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelCharacterComponent(int entity) {
            pCharacterComponent.Del(entity);
        }

        /// <summary>
        /// Lets teardown code clear CharacterComponent without first checking whether it exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public void DelCharacterComponentIfPresent(int entity) {
            var pool = pCharacterComponent;
            if (pool.Has(entity)) {
                pool.Del(entity);
            }
        }
            
          /// <summary>
          /// Bit 36 is 0x1000000000 (68719476736), the first mask in these blocks that needs ten
          /// hex digits.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public void MarkDirtyCharacterComponent(int entity) {
    em._MarkComponentDirty(entity, 1,  0x1UL<<36, this);
          }
          
          /// <summary>
          /// Same constant pair as the MarkDirty call; the two must change together.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public  (int, UInt64) GetBitmaskInfoCharacterComponent(){
    return (1, 0x1UL<<36);
          }

          public  (int, UInt64) BitmaskCharacterComponent{
              get{ return (1, 0x1UL<<36);}
          }
        
        
    }
}

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingWarningComponent GetBuildingWarningComponent(int entity) {
            return ref pBuildingWarningComponent.Get(entity);
        }
        
        
        /// <summary>
        /// Only adds when the entity lacks BuildingWarningComponent, so an existing warning's
        /// fields come back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public ref BuildingWarningComponent GetOrAddBuildingWarningComponent(int entity){
            var pool = pBuildingWarningComponent;
            if (pool.Has(entity)) {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }
          /// <summary>
          /// The bool result is the presence signal; the out value is meaningful only when it is
          /// true.
          /// </summary>
          public bool HasBuildingWarningComponent(int packedEntity, out BuildingWarningComponent result) {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if(world.HasBuildingWarningComponent(packedEntity)){
                result = world.GetBuildingWarningComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
          }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasBuildingWarningComponent(int entity)  {
            return pBuildingWarningComponent.Has(entity);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref BuildingWarningComponent AddBuildingWarningComponent(int entity) {
            return ref pBuildingWarningComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelBuildingWarningComponent(int entity) {
            pBuildingWarningComponent.Del(entity);
        }

        /// <summary>
        /// The Has guard keeps Del from running for entities without this component.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public void DelBuildingWarningComponentIfPresent(int entity) {
            var pool = pBuildingWarningComponent;
            if (pool.Has(entity)) {
                pool.Del(entity);
            }
        }
            
          /// <summary>
          /// Bit 37 is 0x2000000000 (137438953472).
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public void MarkDirtyBuildingWarningComponent(int entity) {
    em._MarkComponentDirty(entity, 1,  0x1UL<<37, this);
          }
          
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public  (int, UInt64) GetBitmaskInfoBuildingWarningComponent(){
    return (1, 0x1UL<<37);
          }

          public  (int, UInt64) BitmaskBuildingWarningComponent{
              get{ return (1, 0x1UL<<37);}
          }
        
        
    }
}

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref GroundRequirmentComponent GetGroundRequirmentComponent(int entity) {
            return ref pGroundRequirmentComponent.Get(entity);
        }
        
        
        /// <summary>
        /// Either branch yields a ref to GroundRequirmentComponent's slot in
        /// pGroundRequirmentComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public ref GroundRequirmentComponent GetOrAddGroundRequirmentComponent(int entity){
            var pool = pGroundRequirmentComponent;
            if (pool.Has(entity)) {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }
          /// <summary>
          /// Like the other out overloads, it resolves the world before testing, so the answer
          /// comes from the world GetPackedWorld returns.
          /// </summary>
          public bool HasGroundRequirmentComponent(int packedEntity, out GroundRequirmentComponent result) {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if(world.HasGroundRequirmentComponent(packedEntity)){
                result = world.GetGroundRequirmentComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
          }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasGroundRequirmentComponent(int entity)  {
            return pGroundRequirmentComponent.Has(entity);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref GroundRequirmentComponent AddGroundRequirmentComponent(int entity) {
            return ref pGroundRequirmentComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelGroundRequirmentComponent(int entity) {
            pGroundRequirmentComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public void DelGroundRequirmentComponentIfPresent(int entity) {
            var pool = pGroundRequirmentComponent;
            if (pool.Has(entity)) {
                pool.Del(entity);
            }
        }
            
          /// <summary>
          /// Bit 38 is 0x4000000000 (274877906944).
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public void MarkDirtyGroundRequirmentComponent(int entity) {
    em._MarkComponentDirty(entity, 1,  0x1UL<<38, this);
          }
          
          /// <summary>
          /// Returns the same pair as MarkDirtyGroundRequirmentComponent.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public  (int, UInt64) GetBitmaskInfoGroundRequirmentComponent(){
    return (1, 0x1UL<<38);
          }

          public  (int, UInt64) BitmaskGroundRequirmentComponent{
              get{ return (1, 0x1UL<<38);}
          }
        
        
    }
}

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityOccupiedByComponent GetEntityOccupiedByComponent(int entity) {
            return ref pEntityOccupiedByComponent.Get(entity);
        }
        
        
        /// <summary>
        /// GetOrAdd for EntityOccupiedByComponent: Has, then Get or Add on the one cached pool
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public ref EntityOccupiedByComponent GetOrAddEntityOccupiedByComponent(int entity){
            var pool = pEntityOccupiedByComponent;
            if (pool.Has(entity)) {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }
          /// <summary>
          /// When false, result is default(EntityOccupiedByComponent).
          /// </summary>
          public bool HasEntityOccupiedByComponent(int packedEntity, out EntityOccupiedByComponent result) {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if(world.HasEntityOccupiedByComponent(packedEntity)){
                result = world.GetEntityOccupiedByComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
          }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasEntityOccupiedByComponent(int entity)  {
            return pEntityOccupiedByComponent.Has(entity);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityOccupiedByComponent AddEntityOccupiedByComponent(int entity) {
            return ref pEntityOccupiedByComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelEntityOccupiedByComponent(int entity) {
            pEntityOccupiedByComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public void DelEntityOccupiedByComponentIfPresent(int entity) {
            var pool = pEntityOccupiedByComponent;
            if (pool.Has(entity)) {
                pool.Del(entity);
            }
        }
            
          /// <summary>
          /// Bit 39 is 0x8000000000 (549755813888), the top bit of the fifth byte of the 64-bit
          /// mask.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public void MarkDirtyEntityOccupiedByComponent(int entity) {
    em._MarkComponentDirty(entity, 1,  0x1UL<<39, this);
          }
          
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public  (int, UInt64) GetBitmaskInfoEntityOccupiedByComponent(){
    return (1, 0x1UL<<39);
          }

          public  (int, UInt64) BitmaskEntityOccupiedByComponent{
              get{ return (1, 0x1UL<<39);}
          }
        
        
    }
}

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityOccupationComponent GetEntityOccupationComponent(int entity) {
            return ref pEntityOccupationComponent.Get(entity);
        }
        
        
        /// <summary>
        /// GetOrAdd for EntityOccupationComponent; the ref it returns addresses this component's
        /// own pool, not the EntityOccupiedBy pool above.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public ref EntityOccupationComponent GetOrAddEntityOccupationComponent(int entity){
            var pool = pEntityOccupationComponent;
            if (pool.Has(entity)) {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }
          /// <summary>
          /// Has-then-Get through GetPackedWorld, as in every out overload here.
          /// </summary>
          public bool HasEntityOccupationComponent(int packedEntity, out EntityOccupationComponent result) {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if(world.HasEntityOccupationComponent(packedEntity)){
                result = world.GetEntityOccupationComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
          }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasEntityOccupationComponent(int entity)  {
            return pEntityOccupationComponent.Has(entity);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref EntityOccupationComponent AddEntityOccupationComponent(int entity) {
            return ref pEntityOccupationComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelEntityOccupationComponent(int entity) {
            pEntityOccupationComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public void DelEntityOccupationComponentIfPresent(int entity) {
            var pool = pEntityOccupationComponent;
            if (pool.Has(entity)) {
                pool.Del(entity);
            }
        }
            
          /// <summary>
          /// Bit 40 is 0x10000000000 (1099511627776).
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public void MarkDirtyEntityOccupationComponent(int entity) {
    em._MarkComponentDirty(entity, 1,  0x1UL<<40, this);
          }
          
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public  (int, UInt64) GetBitmaskInfoEntityOccupationComponent(){
    return (1, 0x1UL<<40);
          }

          public  (int, UInt64) BitmaskEntityOccupationComponent{
              get{ return (1, 0x1UL<<40);}
          }
        
        
    }
}

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ResourceSlotComponent GetResourceSlotComponent(int entity) {
            return ref pResourceSlotComponent.Get(entity);
        }
        
        
        /// <summary>
        /// Reads pResourceSlotComponent once into a local, then either returns the existing slot or
        /// adds one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public ref ResourceSlotComponent GetOrAddResourceSlotComponent(int entity){
            var pool = pResourceSlotComponent;
            if (pool.Has(entity)) {
                return ref pool.Get(entity);
            }
            return ref pool.Add(entity);
        }
          /// <summary>
          /// Returns true with the stored value, or false with result set to
          /// default(ResourceSlotComponent).
          /// </summary>
          public bool HasResourceSlotComponent(int packedEntity, out ResourceSlotComponent result) {
            var world = GetPackedWorld<EZEcsWorld>(packedEntity);
            if(world.HasResourceSlotComponent(packedEntity)){
                result = world.GetResourceSlotComponent(packedEntity);
                return true;
            }
            result = default;
            return false;
          }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasResourceSlotComponent(int entity)  {
            return pResourceSlotComponent.Has(entity);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ResourceSlotComponent AddResourceSlotComponent(int entity) {
            return ref pResourceSlotComponent.Add(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void DelResourceSlotComponent(int entity) {
            pResourceSlotComponent.Del(entity);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]        
        public void DelResourceSlotComponentIfPresent(int entity) {
            var pool = pResourceSlotComponent;
            if (pool.Has(entity)) {
                pool.Del(entity);
            }
        }
            
          /// <summary>
          /// Bit 41 is 0x20000000000 (2199023255552), the highest mask among these blocks.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public void MarkDirtyResourceSlotComponent(int entity) {
    em._MarkComponentDirty(entity, 1,  0x1UL<<41, this);
          }
          
          /// <summary>
          /// The pair (1, 0x20000000000) must stay equal to what MarkDirtyResourceSlotComponent
          /// passes.
          /// </summary>
          [MethodImpl(MethodImplOptions.AggressiveInlining)]
          public  (int, UInt64) GetBitmaskInfoResourceSlotComponent(){
    return (1, 0x1UL<<41);
          }

          public  (int, UInt64) BitmaskResourceSlotComponent{
              get{ return (1, 0x1UL<<41);}
          }
        
        
    }
}

namespace Components{
public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld {
         /// <summary>
         /// Returns a ref into pResourceSlotRequirementComponent's storage. It performs no Has
         /// check, so the entity must already hold ResourceSlotRequirementComponent.
         /// </summary>
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ref ResourceSlotRequirementComponent GetResourceSlotRequirementComponent(int entity) {
            return ref pResourceSlotRequirementComponent.Get(entity);
        }
    }
}
