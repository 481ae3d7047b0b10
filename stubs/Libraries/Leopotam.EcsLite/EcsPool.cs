// Stand-in for Leopotam.EcsLite's component pools (IEcsPool, EcsPool<T>), as this game's fork of
// the library has them: dense component storage with a sparse index by entity, recycled slots,
// and a fixed (bitmask word, bit) per pool that marks the component in each entity's record.
// Entity ids given to a pool may be raw or packed; the world bits are ignored.
using System;
using System.Runtime.CompilerServices;

namespace Leopotam.EcsLite {
   public interface IEcsPool {
      int GetId();
      Type GetComponentType();
      /// <summary>The (bitmask word, bit) that marks this component in an entity's record.</summary>
      (int, ulong) BitmaskInfo { get; }
      bool Has( int entity );
      void Del( int entity );
      void AddRaw( int entity, object component );
      object GetRaw( int entity );
      void SetRaw( int entity, object component );
      void Resize( int capacity );
   }

   public sealed class EcsPool<T> : IEcsPool where T : struct {
      // Component storage of types without references is pinned, so pointers into it (the game
      // keeps some) stay valid until the storage is replaced; the world then tells its listeners.
      static readonly bool Pinnable = !RuntimeHelpers.IsReferenceOrContainsReferences<T>();

      // Kept in saves written field by field, so a pool read back belongs to its world again.
      [UnityEngine.SerializeField] readonly EcsWorld _world;
      [UnityEngine.SerializeField] readonly int _id;

      // Public fields: the game's save formatter reads and replaces them. Slot 0 of the dense
      // array is never used, so a sparse entry of 0 means "no component".
      public T[] _denseItems;
      public int _denseItemsCount;
      public int[] _sparseItems;
      public int[] _recycledItems;
      public int _recycledItemsCount;
      public int _bitmaskFieldId;
      public ulong _componentBitmask;

      T[] _pinnedItems;

      internal EcsPool( EcsWorld world, int id, int denseCapacity, int sparseCapacity, int recycledCapacity ) {
         _world = world;
         _id = id;
         _denseItems = AllocateDense( denseCapacity + 1 );
         _pinnedItems = _denseItems;
         _denseItemsCount = 1;
         _sparseItems = new int[sparseCapacity];
         _recycledItems = new int[recycledCapacity];
         _recycledItemsCount = 0;
      }

      static T[] AllocateDense( int length ) {
         return Pinnable ? GC.AllocateArray<T>( length, true ) : new T[length];
      }

      public int GetId() => _id;

      public Type GetComponentType() => typeof( T );

      public (int, ulong) BitmaskInfo => (_bitmaskFieldId, _componentBitmask);

      /// <summary>Gives this pool its (bitmask word, bit); must be done before entities get the component.</summary>
      public void OverrideInternalBitmask( int bitmaskFieldId, ulong componentBitmask ) {
         if( bitmaskFieldId < 0 || bitmaskFieldId > 1 ) {
            throw new ArgumentOutOfRangeException( nameof( bitmaskFieldId ), "Only bitmask words 0 and 1 exist." );
         }
         if( componentBitmask == 0 || (componentBitmask & (componentBitmask - 1)) != 0 ) {
            throw new ArgumentException( "A component bitmask has exactly one bit set.", nameof( componentBitmask ) );
         }
         _bitmaskFieldId = bitmaskFieldId;
         _componentBitmask = componentBitmask;
      }

      internal void AssignFreeBitmask() {
         var free = _world.FindFreeComponentBit( this );
         _bitmaskFieldId = free.Item1;
         _componentBitmask = free.Item2;
      }

      /// <summary>Length of the sparse index (entity capacity of this pool).</summary>
      public int SparseArraySize() => _sparseItems.Length;

      public void Resize( int capacity ) {
         if( _sparseItems.Length < capacity ) {
            Array.Resize( ref _sparseItems, capacity );
         }
      }

      [MethodImpl( MethodImplOptions.AggressiveInlining )]
      public bool Has( int entity ) {
         int raw = entity & EcsWorld.RAW_ENTITY_MASK;
         return raw < _sparseItems.Length && _sparseItems[raw] > 0;
      }

      /// <summary>Ref to the entity's component; throws when the entity lacks it.</summary>
      [MethodImpl( MethodImplOptions.AggressiveInlining )]
      public ref T Get( int entity ) {
         int raw = entity & EcsWorld.RAW_ENTITY_MASK;
         if( raw >= _sparseItems.Length || _sparseItems[raw] <= 0 ) {
            ThrowNotAttached( entity );
         }
         if( Pinnable && !ReferenceEquals( _denseItems, _pinnedItems ) ) {
            PinStorage();
         }
         return ref _denseItems[_sparseItems[raw]];
      }

      /// <summary>Adds the component (default value) and returns a ref to it; throws when the entity already has it.</summary>
      public ref T Add( int entity ) {
         int raw = entity & EcsWorld.RAW_ENTITY_MASK;
         if( !_world.IsEntityAliveInternal( raw ) ) {
            throw new InvalidOperationException( $"Cannot add {typeof( T ).Name} to entity {entity} of world {_world.Name}: the entity is not alive." );
         }
         if( raw < _sparseItems.Length && _sparseItems[raw] > 0 ) {
            throw new InvalidOperationException( $"Component {typeof( T ).Name} is already attached to entity {entity} of world {_world.Name}." );
         }
         if( raw >= _sparseItems.Length ) {
            Array.Resize( ref _sparseItems, Math.Max( _sparseItems.Length * 2, Math.Max( raw + 1, _world.Entities.Length ) ) );
         }
         if( Pinnable && !ReferenceEquals( _denseItems, _pinnedItems ) ) {
            PinStorage();
         }
         int idx;
         if( _recycledItemsCount > 0 ) {
            idx = _recycledItems[--_recycledItemsCount];
         } else {
            idx = _denseItemsCount;
            if( idx >= _denseItems.Length ) {
               var grown = AllocateDense( Math.Max( _denseItems.Length * 2, idx + 1 ) );
               Array.Copy( _denseItems, grown, _denseItemsCount );
               _denseItems = grown;
               _pinnedItems = grown;
               _world.OnPoolStorageMoved( typeof( T ) );
            }
            _denseItemsCount++;
         }
         _sparseItems[raw] = idx;
         _denseItems[idx] = default;
         _world.OnComponentChanged( raw, _id, _bitmaskFieldId, _componentBitmask, true );
         return ref _denseItems[_sparseItems[raw]];
      }

      /// <summary>Removes the component; nothing happens when the entity lacks it.</summary>
      public void Del( int entity ) {
         int raw = entity & EcsWorld.RAW_ENTITY_MASK;
         if( raw >= _sparseItems.Length ) {
            return;
         }
         int idx = _sparseItems[raw];
         if( idx <= 0 ) {
            return;
         }
         _sparseItems[raw] = 0;
         _denseItems[idx] = default;
         if( _recycledItemsCount == _recycledItems.Length ) {
            Array.Resize( ref _recycledItems, Math.Max( 4, _recycledItemsCount << 1 ) );
         }
         _recycledItems[_recycledItemsCount++] = idx;
         _world.OnComponentChanged( raw, _id, _bitmaskFieldId, _componentBitmask, false );
      }

      public void AddRaw( int entity, object component ) {
         Add( entity ) = (T) component;
      }

      public object GetRaw( int entity ) {
         return Get( entity );
      }

      public void SetRaw( int entity, object component ) {
         Get( entity ) = (T) component;
      }

      /// <summary>Writes the raw ids of all entities that have the component into the buffer; returns their number.</summary>
      public int __CollectEntities( int[] entities ) {
         int count = 0;
         for( int raw = 0, n = _sparseItems.Length; raw < n; raw++ ) {
            if( _sparseItems[raw] > 0 ) {
               entities[count++] = raw;
            }
         }
         return count;
      }

      // The storage was replaced from outside (by loading); move it into pinned memory and tell
      // the world's listeners that references into it must be taken again.
      void PinStorage() {
         var pinned = AllocateDense( _denseItems.Length );
         Array.Copy( _denseItems, pinned, _denseItems.Length );
         _denseItems = pinned;
         _pinnedItems = pinned;
         _world.OnPoolStorageMoved( typeof( T ) );
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      void ThrowNotAttached( int entity ) {
         throw new InvalidOperationException( $"Component {typeof( T ).Name} is not attached to entity {entity} of world {_world.Name}." );
      }
   }
}
