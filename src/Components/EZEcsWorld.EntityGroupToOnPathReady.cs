/*
 * Gives the ECS world typed accessors for eleven component types, each backed by its own pool
 * field named with a p prefix. Callers holding a raw entity id use the pool methods directly: get
 * by ref, get-or-add, add, delete, delete-if-present and a membership test. Callers holding a
 * packed value use the out overload, which first resolves the owning world through
 * EcsWorld.GetPackedWorld and then asks that world. The first ten regions also bind their
 * component to one bit, from 1UL << 6 up to 1UL << 15 in region order, paired with 0. That pair is
 * returned by two accessors and handed, with the entity and this world, to em._MarkComponentDirty.
 */
using System;
using System.Runtime.CompilerServices;
using Random = UnityEngine.Random;
using Leopotam.EcsLite;
using Utils;
namespace Components
{
   public partial class EZEcsWorld : EcsWorld, IGlobalEcsWorld 
   {
      #region EntityGroupComponent

      /// <summary>
      /// Returns a ref to the entity's EntityGroupComponent, adding one first when the pool lacks
      /// it. Callers can then write through the ref without testing membership themselves, and a
      /// second Add on the same entity is never issued from here.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref EntityGroupComponent GetOrAddEntityGroupComponent(int entity)
      {
         // The pool is read into a local once, so the Has, Get and Add calls below all act on the
         // same pool instance.
         var pool = pEntityGroupComponent;
         
         // Only entities already holding the component take the Get branch; any other entity falls
         // through to Add, whose ref holds whatever initial value the pool gives a new component.
         if (pool.Has(entity))
         {
            return ref pool.Get(entity);
         }
         return ref pool.Add(entity); 
      }
      
      /// <summary>
      /// Overload for packed entity values: it returns true together with the component when
      /// present, or false with result set to default. Because the world is resolved from the value
      /// itself, it can be called on one EZEcsWorld instance about an entity that belongs to
      /// another.
      /// </summary>
      public bool HasEntityGroupComponent( int packedEntity, out EntityGroupComponent result)
      {
         // GetPackedWorld<EZEcsWorld> picks the world instance from the packed value; the Has and
         // Get that follow run on that world, not on this.
         var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
         // Membership is checked before the read so that Get is only reached for an entity that
         // holds the component.
         if (world.HasEntityGroupComponent(packedEntity))
         {
            result = world.GetEntityGroupComponent(packedEntity);
            return true;
         }
         // On a miss the out parameter still has to be assigned, so it gets the type's default
         // value; callers should look at the returned bool rather than inspect result.
         result = default;
         return false;
      }
      
      /// <summary>
      /// Plain membership test on this world's pool. The packed overload above also ends up calling
      /// it, on whichever world it resolved.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public bool HasEntityGroupComponent(int entity)
      {
         return pEntityGroupComponent.Has(entity);
      }

      /// <summary>
      /// Adds with no prior Has check, so it suits entities known not to hold the component;
      /// GetOrAddEntityGroupComponent covers the case where that is not known.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref EntityGroupComponent AddEntityGroupComponent(int entity)
      {
         return ref pEntityGroupComponent.Add(entity);
      }

      /// <summary>
      /// Deletes with no presence check; DelEntityGroupComponentIfPresent below performs the Has
      /// test first for callers that are unsure.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelEntityGroupComponent(int entity)
      {
         pEntityGroupComponent.Del(entity);
      }

      /// <summary>
      /// Removes the component only when Has reports it, so Del is reached only for entities that
      /// currently hold an EntityGroupComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelEntityGroupComponentIfPresent(int entity)
      {
         var pool = pEntityGroupComponent;
         
         if (pool.Has(entity))
         {
            pool.Del(entity); 
         }
      }
      
      /// <summary>
      /// Leaves the pool untouched and passes the entity, 0, this component's bit and this world to
      /// em._MarkComponentDirty. The bit is 1UL &lt;&lt; 6, which is 64.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void MarkDirtyEntityGroupComponent(int entity)
      {
         em._MarkComponentDirty(entity, 0, 1UL << 6, this);     
      }
      
      /// <summary>
      /// Returns the same (0, 64) pair used by MarkDirtyEntityGroupComponent. If the bit is
      /// changed, it has to change here, in that method and in the property below, or they drift
      /// apart.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public (int, ulong) GetBitmaskInfoEntityGroupComponent()
      {
         return (0, 1UL << 6);
      }
      
      /// <summary>
      /// Property form of GetBitmaskInfoEntityGroupComponent. It yields the identical pair, so the
      /// two can be used interchangeably.
      /// </summary>
      public (int, ulong) BitmaskEntityGroupComponent 
      {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
         get
         {
            return (0, 1UL << 6);
         }
      }
      #endregion
      #region TimerSetFlagAfterFinishComponent

      /// <summary>
      /// Returns a ref straight into the pool's storage, so writes through it change the stored
      /// TimerSetFlagAfterFinishComponent. It has no presence check of its own;
      /// HasTimerSetFlagAfterFinishComponent or the get-or-add variant is the guarded route.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref TimerSetFlagAfterFinishComponent GetTimerSetFlagAfterFinishComponent(int entity)
      {
         return ref pTimerSetFlagAfterFinishComponent.Get(entity);
      }

      /// <summary>
      /// Same get-or-add pattern as the EntityGroupComponent region: an existing component is
      /// returned by ref, otherwise a new one is added and its ref returned.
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
      /// Resolves the world from the packed value, then reports presence and copies the component
      /// out of that world. On a miss it returns false and sets result to default.
      /// </summary>
      public bool HasTimerSetFlagAfterFinishComponent( int packedEntity, out TimerSetFlagAfterFinishComponent result)
      {
         var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
         if (world.HasTimerSetFlagAfterFinishComponent(packedEntity))
         {
            result = world.GetTimerSetFlagAfterFinishComponent(packedEntity);
            return true;
         }
         result = default;
         return false;
      }
      
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public bool HasTimerSetFlagAfterFinishComponent(int entity)
      {
         return pTimerSetFlagAfterFinishComponent.Has(entity);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref TimerSetFlagAfterFinishComponent AddTimerSetFlagAfterFinishComponent(int entity)
      {
         return ref pTimerSetFlagAfterFinishComponent.Add(entity);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelTimerSetFlagAfterFinishComponent(int entity)
      {
         pTimerSetFlagAfterFinishComponent.Del(entity);
      }

      /// <summary>
      /// Checks Has before Del, so calling it on an entity without the component leaves the pool as
      /// it is.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelTimerSetFlagAfterFinishComponentIfPresent(int entity)
      {
         var pool = pTimerSetFlagAfterFinishComponent;
         
         if (pool.Has(entity))
         {
            pool.Del(entity); 
         }
      }
      
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void MarkDirtyTimerSetFlagAfterFinishComponent(int entity)
      {
         // The bit passed here is 1UL << 7, which is 128. That is the next position after
         // EntityGroupComponent's 64, so the two never share a bit in the 0 word.
         em._MarkComponentDirty(entity, 0, 1UL << 7, this);     
      }
      
      /// <summary>
      /// Returns (0, 128), matching MarkDirtyTimerSetFlagAfterFinishComponent and the Bitmask
      /// property below.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public (int, ulong) GetBitmaskInfoTimerSetFlagAfterFinishComponent()
      {
         return (0, 1UL << 7);
      }
      
      public (int, ulong) BitmaskTimerSetFlagAfterFinishComponent 
      {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
         get
         {
            return (0, 1UL << 7);
         }
      }
      #endregion
      #region DeBuffComponent

      /// <summary>
      /// Unguarded ref read of DeBuffComponent from this world's pool. Callers check
      /// HasDeBuffComponent first, or use GetOrAddDeBuffComponent, when presence is not certain.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref DeBuffComponent GetDeBuffComponent(int entity)
      {
         return ref pDeBuffComponent.Get(entity);
      }

      /// <summary>
      /// Returns the existing DeBuffComponent, or adds one when the entity has none, so the
      /// returned ref always points at a pool entry.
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
      /// Packed-value lookup: the owning world is resolved first, and false with a default result
      /// is returned when that world does not hold the component.
      /// </summary>
      public bool HasDeBuffComponent( int packedEntity, out DeBuffComponent result)
      {
         var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
         if (world.HasDeBuffComponent(packedEntity))
         {
            result = world.GetDeBuffComponent(packedEntity);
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
         return ref pDeBuffComponent.Add(entity);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelDeBuffComponent(int entity)
      {
         pDeBuffComponent.Del(entity);
      }

      /// <summary>
      /// Guarded delete: the Has check keeps Del from being called on entities that lack
      /// DeBuffComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelDeBuffComponentIfPresent(int entity)
      {
         var pool = pDeBuffComponent;
         
         if (pool.Has(entity))
         {
            pool.Del(entity); 
         }
      }
      
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void MarkDirtyDeBuffComponent(int entity)
      {
         // The bit here is 1UL << 8, which is 256. OR-ing it with
         // TimerSetFlagAfterFinishComponent's 128 gives 384, and each component can still be read
         // back from that single value.
         em._MarkComponentDirty(entity, 0, 1UL << 8, this);     
      }
      
      /// <summary>
      /// Returns (0, 256), the same pair used by MarkDirtyDeBuffComponent and
      /// BitmaskDeBuffComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public (int, ulong) GetBitmaskInfoDeBuffComponent()
      {
         return (0, 1UL << 8);
      }
      
      public (int, ulong) BitmaskDeBuffComponent 
      {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
         get
         {
            return (0, 1UL << 8);
         }
      }
      #endregion
      #region TransformChangedComponent

      /// <summary>
      /// Ref read with no presence check; writes through the returned ref land in the pool entry of
      /// TransformChangedComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref TransformChangedComponent GetTransformChangedComponent(int entity)
      {
         return ref pTransformChangedComponent.Get(entity);
      }

      /// <summary>
      /// Get-or-add: on return the entity always holds a TransformChangedComponent, either the one
      /// it already had or a newly added one.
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
      /// Looks the component up in the world decoded from the packed value rather than in this
      /// instance, returning false and default when it is absent.
      /// </summary>
      public bool HasTransformChangedComponent( int packedEntity, out TransformChangedComponent result)
      {
         var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
         if (world.HasTransformChangedComponent(packedEntity))
         {
            result = world.GetTransformChangedComponent(packedEntity);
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
         return ref pTransformChangedComponent.Add(entity);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelTransformChangedComponent(int entity)
      {
         pTransformChangedComponent.Del(entity);
      }

      /// <summary>
      /// Only deletes when Has is true, so repeated calls on the same entity are harmless after the
      /// first removal.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelTransformChangedComponentIfPresent(int entity)
      {
         var pool = pTransformChangedComponent;
         
         if (pool.Has(entity))
         {
            pool.Del(entity); 
         }
      }
      
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void MarkDirtyTransformChangedComponent(int entity)
      {
         // The bit here is 1UL << 9, which is 512, the position just above DeBuffComponent's 256.
         em._MarkComponentDirty(entity, 0, 1UL << 9, this);     
      }
      
      /// <summary>
      /// Returns (0, 512). Keep it equal to the pair in MarkDirtyTransformChangedComponent and in
      /// the property below.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public (int, ulong) GetBitmaskInfoTransformChangedComponent()
      {
         return (0, 1UL << 9);
      }
      
      public (int, ulong) BitmaskTransformChangedComponent 
      {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
         get
         {
            return (0, 1UL << 9);
         }
      }
      #endregion
      #region ColliderComponent

      /// <summary>
      /// Unchecked ref access to ColliderComponent in this world's pool.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref ColliderComponent GetColliderComponent(int entity)
      {
         return ref pColliderComponent.Get(entity);
      }

      /// <summary>
      /// Returns the existing ColliderComponent by ref, or adds and returns a new one, so no
      /// separate Has test is needed before writing.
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
      /// Resolves the owning world from the packed value, then returns true with the component, or
      /// false with default.
      /// </summary>
      public bool HasColliderComponent( int packedEntity, out ColliderComponent result)
      {
         var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
         if (world.HasColliderComponent(packedEntity))
         {
            result = world.GetColliderComponent(packedEntity);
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
      /// The Has test makes this tolerant of entities that never had a ColliderComponent, or that
      /// already lost it.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelColliderComponentIfPresent(int entity)
      {
         var pool = pColliderComponent;
         
         if (pool.Has(entity))
         {
            pool.Del(entity); 
         }
      }
      
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void MarkDirtyColliderComponent(int entity)
      {
         // The bit here is 1UL << 10, which is 1024. Together with bits 6 to 9 it fills positions
         // 6 to 10 of the 0 word with one component each.
         em._MarkComponentDirty(entity, 0, 1UL << 10, this);     
      }
      
      /// <summary>
      /// Returns (0, 1024), matching MarkDirtyColliderComponent and BitmaskColliderComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public (int, ulong) GetBitmaskInfoColliderComponent()
      {
         return (0, 1UL << 10);
      }
      
      public (int, ulong) BitmaskColliderComponent 
      {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
         get
         {
            return (0, 1UL << 10);
         }
      }
      #endregion
      #region IterationsComponent

      /// <summary>
      /// Ref read with no presence check; a write through the result changes the stored
      /// IterationsComponent in place.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref IterationsComponent GetIterationsComponent(int entity)
      {
         return ref pIterationsComponent.Get(entity);
      }

      /// <summary>
      /// Get-or-add for IterationsComponent: the Get branch is taken only when the pool already
      /// holds the entity.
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
      /// Packed overload: it checks and reads on the resolved world, returning default for result
      /// when the component is missing.
      /// </summary>
      public bool HasIterationsComponent( int packedEntity, out IterationsComponent result)
      {
         var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
         if (world.HasIterationsComponent(packedEntity))
         {
            result = world.GetIterationsComponent(packedEntity);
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

      /// <summary>
      /// Deletes IterationsComponent only after Has confirms it is there.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelIterationsComponentIfPresent(int entity)
      {
         var pool = pIterationsComponent;
         
         if (pool.Has(entity))
         {
            pool.Del(entity); 
         }
      }
      
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void MarkDirtyIterationsComponent(int entity)
      {
         // The bit here is 1UL << 11, which is 2048.
         em._MarkComponentDirty(entity, 0, 1UL << 11, this);     
      }
      
      /// <summary>
      /// Returns (0, 2048), kept in step with the MarkDirty call above and the property below.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public (int, ulong) GetBitmaskInfoIterationsComponent()
      {
         return (0, 1UL << 11);
      }
      
      public (int, ulong) BitmaskIterationsComponent 
      {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
         get
         {
            return (0, 1UL << 11);
         }
      }
      #endregion
      #region EntityDefinitionComponent

      /// <summary>
      /// Unguarded ref read of EntityDefinitionComponent. Pair it with HasEntityDefinitionComponent
      /// when the entity may lack one.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref EntityDefinitionComponent GetEntityDefinitionComponent(int entity)
      {
         return ref pEntityDefinitionComponent.Get(entity);
      }

      /// <summary>
      /// Returns a ref to the existing component or to a freshly added one, so the entity holds an
      /// EntityDefinitionComponent afterwards either way.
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
      /// The world is taken from the packed value, and presence is tested there before the
      /// component is copied into result.
      /// </summary>
      public bool HasEntityDefinitionComponent( int packedEntity, out EntityDefinitionComponent result)
      {
         var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
         if (world.HasEntityDefinitionComponent(packedEntity))
         {
            result = world.GetEntityDefinitionComponent(packedEntity);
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

      /// <summary>
      /// Guarded removal: entities without the component are skipped rather than passed to Del.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelEntityDefinitionComponentIfPresent(int entity)
      {
         var pool = pEntityDefinitionComponent;
         
         if (pool.Has(entity))
         {
            pool.Del(entity); 
         }
      }
      
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void MarkDirtyEntityDefinitionComponent(int entity)
      {
         // The bit here is 1UL << 12, which is 4096.
         em._MarkComponentDirty(entity, 0, 1UL << 12, this);     
      }
      
      /// <summary>
      /// Returns (0, 4096), identical to the pair in MarkDirtyEntityDefinitionComponent and
      /// BitmaskEntityDefinitionComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public (int, ulong) GetBitmaskInfoEntityDefinitionComponent()
      {
         return (0, 1UL << 12);
      }
      
      public (int, ulong) BitmaskEntityDefinitionComponent 
      {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
         get
         {
            return (0, 1UL << 12);
         }
      }
      #endregion
      #region PathComponent

      /// <summary>
      /// Ref read of PathComponent with no presence check; writes through it update the pool entry
      /// directly.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref PathComponent GetPathComponent(int entity)
      {
         return ref pPathComponent.Get(entity);
      }

      /// <summary>
      /// Get-or-add: the entity is added to the PathComponent pool only when Has reports it absent.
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
      /// Resolves the owning world from the packed value, then returns true with the component or
      /// false with default.
      /// </summary>
      public bool HasPathComponent( int packedEntity, out PathComponent result)
      {
         var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
         if (world.HasPathComponent(packedEntity))
         {
            result = world.GetPathComponent(packedEntity);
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
      /// Checks Has first so that Del runs only for entities that currently hold PathComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelPathComponentIfPresent(int entity)
      {
         var pool = pPathComponent;
         
         if (pool.Has(entity))
         {
            pool.Del(entity); 
         }
      }
      
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void MarkDirtyPathComponent(int entity)
      {
         // The bit here is 1UL << 13, which is 8192. Combined with PathfinderComponent's 16384 it
         // gives 24576, with the two bits still separable.
         em._MarkComponentDirty(entity, 0, 1UL << 13, this);     
      }
      
      /// <summary>
      /// Returns (0, 8192), matching the MarkDirty call and BitmaskPathComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public (int, ulong) GetBitmaskInfoPathComponent()
      {
         return (0, 1UL << 13);
      }
      
      public (int, ulong) BitmaskPathComponent 
      {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
         get
         {
            return (0, 1UL << 13);
         }
      }
      #endregion
      #region PathfinderComponent

      /// <summary>
      /// Unchecked ref read from the PathfinderComponent pool.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref PathfinderComponent GetPathfinderComponent(int entity)
      {
         return ref pPathfinderComponent.Get(entity);
      }

      /// <summary>
      /// Returns the entity's PathfinderComponent by ref, adding it first when the pool lacks the
      /// entity.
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
      /// Packed-value lookup against the resolved world; on a miss it returns false with result set
      /// to default.
      /// </summary>
      public bool HasPathfinderComponent( int packedEntity, out PathfinderComponent result)
      {
         var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
         if (world.HasPathfinderComponent(packedEntity))
         {
            result = world.GetPathfinderComponent(packedEntity);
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

      /// <summary>
      /// Guarded delete: it does nothing for entities without PathfinderComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelPathfinderComponentIfPresent(int entity)
      {
         var pool = pPathfinderComponent;
         
         if (pool.Has(entity))
         {
            pool.Del(entity); 
         }
      }
      
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void MarkDirtyPathfinderComponent(int entity)
      {
         // The bit here is 1UL << 14, which is 16384.
         em._MarkComponentDirty(entity, 0, 1UL << 14, this);     
      }
      
      /// <summary>
      /// Returns (0, 16384), kept equal to MarkDirtyPathfinderComponent and
      /// BitmaskPathfinderComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public (int, ulong) GetBitmaskInfoPathfinderComponent()
      {
         return (0, 1UL << 14);
      }
      
      public (int, ulong) BitmaskPathfinderComponent 
      {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
         get
         {
            return (0, 1UL << 14);
         }
      }
      #endregion
      #region RequestPathComponent

      /// <summary>
      /// Ref read of RequestPathComponent with no presence check.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref RequestPathComponent GetRequestPathComponent(int entity)
      {
         return ref pRequestPathComponent.Get(entity);
      }

      /// <summary>
      /// Get-or-add: the existing RequestPathComponent is reused, otherwise one is added and its
      /// ref returned.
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
      /// Resolves the world from the packed value; presence is checked on that world before the
      /// read.
      /// </summary>
      public bool HasRequestPathComponent( int packedEntity, out RequestPathComponent result)
      {
         var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
         if (world.HasRequestPathComponent(packedEntity))
         {
            result = world.GetRequestPathComponent(packedEntity);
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
      /// Removes RequestPathComponent only when Has confirms it, so the call is safe to repeat.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelRequestPathComponentIfPresent(int entity)
      {
         var pool = pRequestPathComponent;
         
         if (pool.Has(entity))
         {
            pool.Del(entity); 
         }
      }
      
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void MarkDirtyRequestPathComponent(int entity)
      {
         // The bit here is 1UL << 15, which is 32768, the highest one bound in this file. Bits 6
         // to 15 OR together to 65472.
         em._MarkComponentDirty(entity, 0, 1UL << 15, this);     
      }
      
      /// <summary>
      /// Returns (0, 32768), the same pair as MarkDirtyRequestPathComponent and
      /// BitmaskRequestPathComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public (int, ulong) GetBitmaskInfoRequestPathComponent()
      {
         return (0, 1UL << 15);
      }
      
      public (int, ulong) BitmaskRequestPathComponent 
      {
         [MethodImpl(MethodImplOptions.AggressiveInlining)]
         get
         {
            return (0, 1UL << 15);
         }
      }
      #endregion
      #region OnPathReadyComponent

      /// <summary>
      /// Unguarded ref read from the OnPathReadyComponent pool; writes through it change the stored
      /// component.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref OnPathReadyComponent GetOnPathReadyComponent(int entity)
      {
         return ref pOnPathReadyComponent.Get(entity);
      }

      /// <summary>
      /// Returns the existing OnPathReadyComponent by ref, or adds one when the entity has none.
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
      /// Packed overload: it resolves the owning world, then returns true with the component, or
      /// false with result set to default.
      /// </summary>
      public bool HasOnPathReadyComponent( int packedEntity, out OnPathReadyComponent result)
      {
         var world = EcsWorld.GetPackedWorld<EZEcsWorld>(packedEntity);
         if (world.HasOnPathReadyComponent(packedEntity))
         {
            result = world.GetOnPathReadyComponent(packedEntity);
            return true;
         }
         result = default;
         return false;
      }
      
      /// <summary>
      /// Membership test against this world's OnPathReadyComponent pool. The packed overload calls
      /// it on whichever world it resolved.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public bool HasOnPathReadyComponent(int entity)
      {
         return pOnPathReadyComponent.Has(entity);
      }

      /// <summary>
      /// Adds with no Has check, so it is meant for entities known not to hold
      /// OnPathReadyComponent; otherwise use GetOrAddOnPathReadyComponent.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ref OnPathReadyComponent AddOnPathReadyComponent(int entity)
      {
         return ref pOnPathReadyComponent.Add(entity);
      }

      /// <summary>
      /// Unconditional delete from the OnPathReadyComponent pool. This region has no guarded
      /// variant, so callers test HasOnPathReadyComponent first when presence is uncertain.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public void DelOnPathReadyComponent(int entity)
      {
         pOnPathReadyComponent.Del(entity);
      }
      
      #endregion
   }
}
