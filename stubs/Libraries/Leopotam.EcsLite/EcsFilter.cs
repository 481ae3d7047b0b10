// Stand-in for Leopotam.EcsLite's filters, as this game's fork of the library has them: the set of
// entities that meet a mask, kept up to date as components and tags change, iterated as
// (entity, filter data) pairs, with optional queues of the entities that entered and left.
// While a filter is being iterated its set is not changed; changes made meanwhile are applied when
// the iteration ends, and entities that stopped matching are skipped.
using System;
using System.Collections.Generic;

namespace Leopotam.EcsLite {
   /// <summary>
   /// Data handed out with each entity of a filter: it gets the entity's packed id, then SetData
   /// fills it from the entity.
   /// </summary>
   public interface IFilterData {
      int PackedEntity { get; set; }
      void SetData();
   }

   /// <summary>Filter data that gives access to component T1.</summary>
   public interface IFilterData<T1> : IFilterData {
   }

   /// <summary>Filter data that carries nothing but the entity.</summary>
   public struct NoFilterData : IFilterData {
      int packedEntity;

      public int PackedEntity {
         readonly get => packedEntity;
         set => packedEntity = value;
      }

      public void SetData() {
      }
   }

   /// <summary>The entities of a filter, kept in no particular order.</summary>
   public abstract class EcsFilter {
      readonly EcsWorld _world;
      internal EcsWorld.Mask.BitMaskData bitmaskData;
      int[] _entities;
      int _entitiesCount;
      // Index + 1 of each raw entity id in _entities (0: not in the filter).
      int[] _sparse;
      int _lockCount;
      readonly List<int> _pending = new List<int>();
      FilterInOutData _inOut;
      bool _changed;
      string _name;

      internal EcsFilter( EcsWorld world, EcsWorld.Mask.BitMaskData data, int capacity ) {
         _world = world;
         bitmaskData = data;
         _entities = new int[Math.Max( capacity, 4 )];
         _sparse = new int[Math.Max( world.Entities.Length, 4 )];
      }

      public EcsWorld GetWorld() => _world;

      public int GetEntitiesCount() => _entitiesCount;

      /// <summary>The entity array; entries 0 .. GetEntitiesCount() - 1 are valid.</summary>
      public int[] GetRawEntities() => _entities;

      /// <summary>Names the filter in debug output.</summary>
      public void DEBUG_SetName( string name ) {
         _name = name;
      }

      public override string ToString() => $"EcsFilter {_name} ({_entitiesCount} entities, world {_world.Name})";

      /// <summary>
      /// Starts (or returns the already started) queues of entities entering and leaving this
      /// filter. With addExistingEntities (the default) the queues start afresh and the entities
      /// already in the filter are queued as entered, so a reader that starts late (or again, as
      /// a reopened view) sees every entity once and nothing that came and went before.
      /// </summary>
      public FilterInOutData EnableInOut( bool addExistingEntities = true ) {
         _inOut ??= new FilterInOutData( this );
         if( addExistingEntities ) {
            _inOut.ClearQueues();
            for( int i = 0; i < _entitiesCount; i++ ) {
               _inOut.OnAdded( _entities[i] );
            }
         }
         return _inOut;
      }

      internal void Lock() {
         _lockCount++;
      }

      internal void Unlock() {
         if( _lockCount <= 0 ) {
            return;
         }
         if( --_lockCount == 0 && _pending.Count > 0 ) {
            for( int i = 0; i < _pending.Count; i++ ) {
               int packed = _pending[i];
               Apply( packed, packed & EcsWorld.RAW_ENTITY_MASK );
            }
            _pending.Clear();
         }
      }

      internal bool IsStillMatching( int packedEntity ) {
         return _world.IsEntityCompatible( packedEntity & EcsWorld.RAW_ENTITY_MASK, ref bitmaskData );
      }

      /// <summary>Brings the entity's membership up to date (later, when the filter is being iterated).</summary>
      internal void Refresh( int packed, int raw ) {
         if( _lockCount > 0 ) {
            _pending.Add( packed );
            return;
         }
         Apply( packed, raw );
      }

      void Apply( int packed, int raw ) {
         bool matches = _world.IsEntityCompatible( raw, ref bitmaskData );
         bool inside = raw < _sparse.Length && _sparse[raw] > 0;
         if( matches && !inside ) {
            AddEntity( packed );
         } else if( !matches && inside ) {
            RemoveEntity( raw );
         }
      }

      internal void AddEntity( int packed ) {
         int raw = packed & EcsWorld.RAW_ENTITY_MASK;
         if( raw >= _sparse.Length ) {
            Array.Resize( ref _sparse, Math.Max( _sparse.Length * 2, raw + 1 ) );
         }
         if( _entitiesCount == _entities.Length ) {
            Array.Resize( ref _entities, _entitiesCount << 1 );
         }
         _entities[_entitiesCount++] = packed;
         _sparse[raw] = _entitiesCount;
         MarkChanged();
         _inOut?.OnAdded( packed );
      }

      void RemoveEntity( int raw ) {
         int idx = _sparse[raw] - 1;
         int packed = _entities[idx];
         _sparse[raw] = 0;
         _entitiesCount--;
         if( idx < _entitiesCount ) {
            int last = _entities[_entitiesCount];
            _entities[idx] = last;
            _sparse[last & EcsWorld.RAW_ENTITY_MASK] = idx + 1;
         }
         MarkChanged();
         _inOut?.OnRemoved( packed );
      }

      void MarkChanged() {
         if( !_changed ) {
            _changed = true;
            _world.MarkFilterChanged( this );
         }
      }

      /// <summary>True when entities entered or left since the world last cleared the changed flags.</summary>
      public bool DataChanged => _changed;

      internal void ClearChangedFlag() {
         _changed = false;
      }
   }

   public sealed class EcsFilter<T> : EcsFilter where T : IFilterData {
      internal EcsFilter( EcsWorld world, EcsWorld.Mask.BitMaskData data, int capacity ) : base( world, data, capacity ) {
      }

      public Enumerator GetEnumerator() {
         return new Enumerator( this );
      }

      /// <summary>
      /// One entity of the filter with its filter data; it deconstructs into (entity, data) and
      /// converts to the entity id and to an (entity, data) tuple.
      /// </summary>
      public readonly struct Entry {
         public readonly int entity;
         public readonly T comp1;

         internal Entry( int entity, T comp1 ) {
            this.entity = entity;
            this.comp1 = comp1;
         }

         public int Item1 => entity;

         public T Item2 => comp1;

         /// <summary>The filter data (the game's filters of this kind carry the entity's transform).</summary>
         public T transform => comp1;

         public void Deconstruct( out int entity, out T comp1 ) {
            entity = this.entity;
            comp1 = this.comp1;
         }

         public static implicit operator int( Entry entry ) => entry.entity;

         public static implicit operator (int, T)( Entry entry ) => (entry.entity, entry.comp1);
      }

      public struct Enumerator : IDisposable {
         readonly EcsFilter<T> _filter;
         readonly int[] _entities;
         readonly int _count;
         int _idx;

         internal Enumerator( EcsFilter<T> filter ) {
            _filter = filter;
            _entities = filter.GetRawEntities();
            _count = filter.GetEntitiesCount();
            _idx = -1;
            filter.Lock();
         }

         /// <summary>The entity and its filter data.</summary>
         public Entry Current {
            get {
               int entity = _entities[_idx];
               T data = default;
               data.PackedEntity = entity;
               data.SetData();
               return new Entry( entity, data );
            }
         }

         public bool MoveNext() {
            while( ++_idx < _count ) {
               if( _filter.IsStillMatching( _entities[_idx] ) ) {
                  return true;
               }
            }
            return false;
         }

         public void Dispose() {
            _filter?.Unlock();
         }
      }
   }

   /// <summary>Queues of the entities that entered (added) and left (removed) a filter, without repeats.</summary>
   public sealed class FilterInOutData {
      readonly EcsFilter _filter;
      public readonly List<int> added = new List<int>();
      public readonly List<int> removed = new List<int>();
      readonly HashSet<int> _inAdded = new HashSet<int>();
      readonly HashSet<int> _inRemoved = new HashSet<int>();

      internal FilterInOutData( EcsFilter filter ) {
         _filter = filter;
      }

      /// <summary>True when entities are queued, or the filter changed since its world last cleared the changed flags.</summary>
      public bool HasChanges => added.Count > 0 || removed.Count > 0 || _filter.DataChanged;

      public bool HasEntitiesInNewQueue() => added.Count > 0;

      public bool HasEntitiesInRemovedQueue() => removed.Count > 0;

      public void ClearAddedQueue() {
         added.Clear();
         _inAdded.Clear();
      }

      public void ClearRemovedQueue() {
         removed.Clear();
         _inRemoved.Clear();
      }

      public void ClearQueues() {
         ClearAddedQueue();
         ClearRemovedQueue();
      }

      internal void OnAdded( int entity ) {
         if( _inAdded.Add( entity ) ) {
            added.Add( entity );
         }
      }

      internal void OnRemoved( int entity ) {
         // An entity that leaves before its entry was taken from the queue was never seen.
         if( _inAdded.Remove( entity ) ) {
            added.Remove( entity );
         } else if( _inRemoved.Add( entity ) ) {
            removed.Add( entity );
         }
      }
   }
}
