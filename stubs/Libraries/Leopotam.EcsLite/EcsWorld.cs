// Stand-in for Leopotam.EcsLite's EcsWorld, in the form this game's fork of the library has:
// entity ids are packed with the index of their world (so any id finds its world through the
// static world table), every entity carries a bitmask of its components and a 64-bit tag mask,
// filters match on components and tags, and the world reports entity, component and tag changes
// to callbacks.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Leopotam.EcsLite {
   public partial class EcsWorld {
      /// <summary>Bits of a packed entity id below this shift hold the raw entity index.</summary>
      internal const int WORLD_SHIFT = 24;
      internal const int RAW_ENTITY_MASK = (1 << WORLD_SHIFT) - 1;
      /// <summary>Number of slots in the world table (a packed id has room for 64 worlds).</summary>
      internal const int MAX_WORLDS = 64;
      /// <summary>The tag bits that hold an entity's type (set by NewEntity).</summary>
      public const ulong EntityTypeBitsMask = 15ul;

      // A tag mask, as the game's numbers have it, holds an entity type in its lowest four bits
      // (a value, not four flags) and flags in the others: the game's tag constants carry the
      // type of the entities they belong to (268435457 = type 1 | bit 28), and above bit 19 a
      // bit means different things on different types. So:
      // - a required ("all" or "some") mask that names a type matches entities of exactly that
      //   type (Filter(1ul) is the buildings, Filter(2ul) the settlers), its flags as bits;
      // - a forbidden mask forbids its flags only (TagsNotSet(type 1 | bit 28) next to
      //   TagsSet(type 1 | ...) must keep the buildings);
      // - AddTag and RemoveTag change the flags only, never the entity's type (removing
      //   type 9 | bit 28 from an inter-world object must leave it one);
      // - NewEntity and SetTagMask take the whole word, type included.

      [MethodImpl( MethodImplOptions.AggressiveInlining )]
      static bool IsTypeOf( ulong entityTags, ulong mask ) {
         ulong type = mask & EntityTypeBitsMask;
         return type == 0 || (entityTags & EntityTypeBitsMask) == type;
      }

      /// <summary>The tags hold the mask's type (if it names one) and all of its flags.</summary>
      [MethodImpl( MethodImplOptions.AggressiveInlining )]
      internal static bool HasTagsAll( ulong entityTags, ulong mask ) {
         ulong flags = mask & ~EntityTypeBitsMask;
         return IsTypeOf( entityTags, mask ) && (entityTags & flags) == flags;
      }

      /// <summary>
      /// The tags hold the mask's type (if it names one) and at least one of its flags (a mask
      /// of a type alone asks for the type).
      /// </summary>
      [MethodImpl( MethodImplOptions.AggressiveInlining )]
      internal static bool HasTagsSome( ulong entityTags, ulong mask ) {
         ulong flags = mask & ~EntityTypeBitsMask;
         return mask != 0 && IsTypeOf( entityTags, mask ) && (flags == 0 || (entityTags & flags) != 0);
      }

      /// <summary>The tags hold none of the mask's flags (its type bits are ignored).</summary>
      [MethodImpl( MethodImplOptions.AggressiveInlining )]
      internal static bool HasTagsNone( ulong entityTags, ulong mask ) {
         return (entityTags & mask & ~EntityTypeBitsMask) == 0;
      }

      /// <summary>
      /// Every live world by its index. Packed entity ids name their world by this index.
      /// </summary>
      public static EcsWorld[] worlds = new EcsWorld[MAX_WORLDS];

      public struct Config {
         /// <summary>Initial entity capacity (0: default).</summary>
         public int Entities;
         /// <summary>Initial component capacity of a pool created without a size hint (0: default).</summary>
         public int PoolDenseSize;
         /// <summary>Initial capacity of a pool's recycled slots (0: default).</summary>
         public int PoolRecycledSize;

         internal const int EntitiesDefault = 512;
         internal const int PoolDenseSizeDefault = 128;
         internal const int PoolRecycledSizeDefault = 128;
      }

      public delegate void EntityChangedCallback( EcsWorld world, bool before, bool created, int entity );
      public delegate void ComponentChangedCallback( EcsWorld world, bool created, int packedEntity, int componentType );
      public delegate void TagsChangedCallback( EcsWorld world, int packedEntity, bool bitWasSet, ulong mask );

      // ---- state (public fields: the game's save formatters read and write them) ----
      public EntityData[] Entities;
      public int _entitiesCount;
      public Queue<int> _recycledEntities;
      public int _worldIdx;
      public int worldBitmask;
      public string Name;
      public int _poolsCount;

      // Kept in saves written field by field (worlds without a formatter of their own); the rest
      // below is rebuilt after such a world is read (RestoreAfterDeserialization).
      [UnityEngine.SerializeField] internal IEcsPool[] _pools;
      Dictionary<Type, IEcsPool> _poolHashes;
      [UnityEngine.SerializeField] internal readonly int _poolDenseSize;
      [UnityEngine.SerializeField] internal readonly int _poolRecycledSize;

      Dictionary<(Type, Mask.BitMaskData), EcsFilter> _filterCache = new Dictionary<(Type, Mask.BitMaskData), EcsFilter>();
      // Filters that name a component, by (bitmask word, bit index); filters with tag conditions.
      List<EcsFilter>[] _filtersByComponentBit = new List<EcsFilter>[128];
      List<EcsFilter> _filtersWithTags = new List<EcsFilter>();
      List<EcsFilter> _filtersWithoutIncludes = new List<EcsFilter>();
      List<EcsFilter> _changedFilters = new List<EcsFilter>();
      Stack<Mask> _masksPool = new Stack<Mask>();

      List<Action<Type, EcsWorld>> _worldChangedListeners = new List<Action<Type, EcsWorld>>();
      EntityChangedCallback _onEntityChanged;
      ComponentChangedCallback _onComponentChanged;
      TagsChangedCallback _onTagsChanged;
      bool _destroyed;

      public EcsWorld( int id, ref readonly Config cfg ) {
         if( id < 0 || id >= MAX_WORLDS ) {
            throw new ArgumentOutOfRangeException( nameof( id ), $"World index {id} outside 0..{MAX_WORLDS - 1}." );
         }
         var capacity = cfg.Entities > 0 ? cfg.Entities : Config.EntitiesDefault;
         _poolDenseSize = cfg.PoolDenseSize > 0 ? cfg.PoolDenseSize : Config.PoolDenseSizeDefault;
         _poolRecycledSize = cfg.PoolRecycledSize > 0 ? cfg.PoolRecycledSize : Config.PoolRecycledSizeDefault;
         Entities = new EntityData[capacity];
         _entitiesCount = 0;
         _recycledEntities = new Queue<int>( 64 );
         _pools = new IEcsPool[64];
         _poolHashes = new Dictionary<Type, IEcsPool>( 64 );
         _poolsCount = 0;
         _worldIdx = id;
         worldBitmask = (id + 1) << WORLD_SHIFT;
         worlds[id] = this;
      }

      /// <summary>
      /// A world read field by field from a save is made without its constructor: its saved
      /// fields (entities, tags, pools with their components and bits) are there, its pool lookup
      /// and filters are made anew here. Change callbacks are set again by their owner.
      /// </summary>
      [System.Runtime.Serialization.OnDeserialized]
      void RestoreAfterDeserialization() {
         _pools ??= new IEcsPool[64];
         _recycledEntities ??= new Queue<int>( 64 );
         Entities ??= new EntityData[Config.EntitiesDefault];
         _poolHashes = new Dictionary<Type, IEcsPool>( Math.Max( 64, _poolsCount ) );
         for( int i = 0; i < _poolsCount && i < _pools.Length; i++ ) {
            if( _pools[i] != null ) {
               _poolHashes[_pools[i].GetComponentType()] = _pools[i];
            }
         }
         _filterCache = new Dictionary<(Type, Mask.BitMaskData), EcsFilter>();
         _filtersByComponentBit = new List<EcsFilter>[128];
         _filtersWithTags = new List<EcsFilter>();
         _filtersWithoutIncludes = new List<EcsFilter>();
         _changedFilters = new List<EcsFilter>();
         _masksPool = new Stack<Mask>();
         _worldChangedListeners = new List<Action<Type, EcsWorld>>();
      }

      /// <summary>The index of this world in the world table.</summary>
      public int WorldArrayIdx => _worldIdx;

      /// <summary>Number of recycled entity ids waiting for reuse.</summary>
      public int _recycledEntitiesCount => _recycledEntities.Count;
      public int _RecycledEntitiesCount => _recycledEntities.Count;

      /// <summary>Number of entity slots in use (live and recycled).</summary>
      public int _EntitiesCount => _entitiesCount;

      /// <summary>The number of pools that exist in this world.</summary>
      public int _usedCount {
         get {
            int n = 0;
            for( int i = 0; i < _poolsCount; i++ ) {
               if( _pools[i] != null ) {
                  n++;
               }
            }
            return n;
         }
      }

      public bool IsAlive() => !_destroyed;

      /// <summary>
      /// Deletes every entity (the world already reports itself as not alive while this happens),
      /// drops pools and filters and frees the world's slot in the world table.
      /// </summary>
      public void Destroy() {
         if( _destroyed ) {
            return;
         }
         _destroyed = true;
         for( int raw = _entitiesCount - 1; raw >= 0; raw-- ) {
            if( raw < Entities.Length && Entities[raw].isAlive ) {
               DelEntity( raw | worldBitmask );
            }
         }
         _filterCache.Clear();
         _filtersWithTags.Clear();
         _filtersWithoutIncludes.Clear();
         _changedFilters.Clear();
         Array.Clear( _filtersByComponentBit, 0, _filtersByComponentBit.Length );
         _poolHashes.Clear();
         Array.Clear( _pools, 0, _pools.Length );
         _poolsCount = 0;
         _worldChangedListeners.Clear();
         _onEntityChanged = null;
         _onComponentChanged = null;
         _onTagsChanged = null;
         if( _worldIdx >= 0 && _worldIdx < worlds.Length && worlds[_worldIdx] == this ) {
            worlds[_worldIdx] = null;
         }
      }

      // ---------------------------------------------------------------- static: packed ids

      /// <summary>Returns the index of the first empty (or dead) slot in the world table.</summary>
      public static int FindFreeWorldSlot() {
         for( int i = 0; i < worlds.Length; i++ ) {
            if( worlds[i] == null || !worlds[i].IsAlive() ) {
               return i;
            }
         }
         throw new InvalidOperationException( "No free world slot left." );
      }

      [MethodImpl( MethodImplOptions.AggressiveInlining )]
      internal static int GetPackedWorldIdx( int packedEntity ) => (packedEntity >> WORLD_SHIFT) - 1;

      /// <summary>The index of the entity inside its world, without the world bits.</summary>
      [MethodImpl( MethodImplOptions.AggressiveInlining )]
      public static int GetPackedRawEntityId( int packedEntity ) => packedEntity & RAW_ENTITY_MASK;

      /// <summary>
      /// Returns the world table slot of the world the packed id names. With checkWorld the
      /// world must exist there, else this throws.
      /// </summary>
      public static ref EcsWorld GetPackedWorld( int packedEntity, bool checkWorld = true ) {
         int idx = GetPackedWorldIdx( packedEntity );
         if( (uint)idx >= (uint)worlds.Length ) {
            throw new ArgumentException( $"Entity {packedEntity} does not name a world." );
         }
         ref var slot = ref worlds[idx];
         if( checkWorld && slot == null ) {
            throw new InvalidOperationException( $"Entity {packedEntity} names world {idx}, which does not exist." );
         }
         return ref slot;
      }

      /// <summary>The world the packed id names, as T (throws when it is another world type).</summary>
      public static T GetPackedWorld<T>( int packedEntity ) where T : EcsWorld {
         return (T) GetPackedWorld( packedEntity, true );
      }

      /// <summary>True when the world the packed id names exists and is alive.</summary>
      public static bool IsEntityWorldAlive( int packedEntity ) {
         int idx = GetPackedWorldIdx( packedEntity );
         if( (uint)idx >= (uint)worlds.Length ) {
            return false;
         }
         var world = worlds[idx];
         return world != null && world.IsAlive();
      }

      /// <summary>True when the packed id names a live entity of a live world.</summary>
      public static bool IsPackedEntityAlive( int packedEntity ) {
         return IsEntityWorldAlive( packedEntity ) && worlds[GetPackedWorldIdx( packedEntity )].IsEntityAliveInternal( packedEntity );
      }

      /// <summary>When the entity's world is a T, hands it out and returns true.</summary>
      public static bool IsEntityInWorldType<T>( int packedEntity, ref T world ) where T : EcsWorld {
         int idx = GetPackedWorldIdx( packedEntity );
         if( (uint)idx < (uint)worlds.Length && worlds[idx] is T typed ) {
            world = typed;
            return true;
         }
         return false;
      }

      /// <summary>
      /// True when the entity's component bits and tags meet the mask: all included components
      /// present, no excluded one, all required tags set, no forbidden tag set, and at least one
      /// of the "some" tags set when there are any (tag masks as described at the top).
      /// </summary>
      public static bool IsMaskCompatible( ref Mask.BitMaskData mask, ref EntityData.EntityDataBitmask entity, ulong tags ) {
         ulong c0 = entity.componentBitmask0;
         ulong c1 = entity.componentBitmask1;
         return (c0 & mask.componentMasks[0]) == mask.componentMasks[0]
            && (c1 & mask.componentMasks[1]) == mask.componentMasks[1]
            && (c0 & mask.componentMasks[2]) == 0
            && (c1 & mask.componentMasks[3]) == 0
            && HasTagsAll( tags, mask.TagMaskSet )
            && HasTagsNone( tags, mask.TagMaskNotSet )
            && (mask.TagMaskSomeSet == 0 || HasTagsSome( tags, mask.TagMaskSomeSet ));
      }

      // ---------------------------------------------------------------- entities

      /// <summary>
      /// Creates an entity whose tag mask starts as the given entity type bits; returns its packed
      /// id.
      /// </summary>
      public int NewEntity( ulong ecsEntityType = 0 ) {
         int raw;
         if( _recycledEntities.Count > 0 ) {
            raw = _recycledEntities.Dequeue();
         } else {
            raw = _entitiesCount;
            if( raw > RAW_ENTITY_MASK ) {
               throw new InvalidOperationException( $"World {Name} is full." );
            }
            _entitiesCount++;
         }
         if( raw >= Entities.Length ) {
            int newSize = Math.Max( Entities.Length * 2, raw + 1 );
            Array.Resize( ref Entities, newSize );
            for( int i = 0; i < _poolsCount; i++ ) {
               _pools[i]?.Resize( newSize );
            }
         }
         ref var data = ref Entities[raw];
         data = default;
         data.isAlive = true;
         data.bitmask.tagBitMask = ecsEntityType;
         int packed = raw | worldBitmask;
         RefreshTagFilters( packed, raw );
         _onEntityChanged?.Invoke( this, false, true, packed );
         return packed;
      }

      /// <summary>
      /// Deletes the entity: the entity callback is told first (before = true, the entity is still
      /// whole), then every component and tag is removed, the id is recycled and the callback is
      /// told again (before = false).
      /// </summary>
      public void DelEntity( int entity ) {
         int raw = entity & RAW_ENTITY_MASK;
         if( !IsEntityAliveInternal( raw ) ) {
            throw new InvalidOperationException( $"Cannot delete entity {entity} of world {Name}: it is not alive." );
         }
         int packed = raw | worldBitmask;
         _onEntityChanged?.Invoke( this, true, false, packed );
         // Change callbacks may give the entity new components (a dirty mark, say) while it is
         // being emptied, so this repeats until nothing is left.
         for( int pass = 0; pass < 8; pass++ ) {
            bool removed = false;
            for( int i = 0; i < _poolsCount; i++ ) {
               var pool = _pools[i];
               if( pool != null && pool.Has( raw ) ) {
                  pool.Del( raw );
                  removed = true;
               }
            }
            if( Entities[raw].bitmask.tagBitMask != 0 ) {
               SetTagMask( packed, 0 );
               removed = true;
            }
            if( !removed ) {
               break;
            }
         }
         ref var data = ref Entities[raw];
         data.isAlive = false;
         RefreshTagFilters( packed, raw );
         _recycledEntities.Enqueue( raw );
         _onEntityChanged?.Invoke( this, false, false, packed );
      }

      /// <summary>True when the entity (raw or packed id) is alive in this world.</summary>
      [MethodImpl( MethodImplOptions.AggressiveInlining )]
      public bool IsEntityAliveInternal( int entity ) {
         int raw = entity & RAW_ENTITY_MASK;
         return raw < _entitiesCount && raw < Entities.Length && Entities[raw].isAlive;
      }

      /// <summary>
      /// True when the id is a live entity of this world: a packed id must carry this world's
      /// bits (a raw id is taken as one of this world).
      /// </summary>
      public bool IsEntityValid( int packedEntity ) {
         int worldBits = packedEntity & ~RAW_ENTITY_MASK;
         if( worldBits != 0 && worldBits != worldBitmask ) {
            return false;
         }
         return !_destroyed && IsEntityAliveInternal( packedEntity );
      }

      /// <summary>Ref to the entity's data (component bits and tags).</summary>
      public ref EntityData GetEntityData( int packedEntity ) {
         return ref Entities[packedEntity & RAW_ENTITY_MASK];
      }

      /// <summary>The entity type bits of the entity's tags.</summary>
      public ulong GetEntityType( int packedEntity ) {
         return Entities[packedEntity & RAW_ENTITY_MASK].bitmask.tagBitMask & EntityTypeBitsMask;
      }

      /// <summary>Copies of all components the entity has. Expensive, for debugging.</summary>
      public object[] __GetComponents( int packedEntity ) {
         int raw = packedEntity & RAW_ENTITY_MASK;
         var list = new List<object>();
         for( int i = 0; i < _poolsCount; i++ ) {
            var pool = _pools[i];
            if( pool != null && pool.Has( raw ) ) {
               list.Add( pool.GetRaw( raw ) );
            }
         }
         return list.ToArray();
      }

      // ---------------------------------------------------------------- tags

      public ulong GetTagMask( int packedEntity ) {
         return Entities[packedEntity & RAW_ENTITY_MASK].bitmask.tagBitMask;
      }

      public bool HasTagAll( int packedEntity, ulong bitmask ) {
         return HasTagsAll( Entities[packedEntity & RAW_ENTITY_MASK].bitmask.tagBitMask, bitmask );
      }

      public bool HasTagSome( int packedEntity, ulong bitmask ) {
         return HasTagsSome( Entities[packedEntity & RAW_ENTITY_MASK].bitmask.tagBitMask, bitmask );
      }

      // Add and remove change the flags only; the type bits of the tags are ignored.
      public void AddTag( int packedEntity, ulong tag1 ) => ChangeTags( packedEntity, tag1 & ~EntityTypeBitsMask, 0 );
      public void AddTag( int packedEntity, ulong tag1, ulong tag2 ) => ChangeTags( packedEntity, (tag1 | tag2) & ~EntityTypeBitsMask, 0 );
      public void AddTag( int packedEntity, ulong tag1, ulong tag2, ulong tag3 ) => ChangeTags( packedEntity, (tag1 | tag2 | tag3) & ~EntityTypeBitsMask, 0 );
      public void RemoveTag( int packedEntity, ulong tag1 ) => ChangeTags( packedEntity, 0, tag1 & ~EntityTypeBitsMask );
      public void RemoveTag( int packedEntity, ulong tag1, ulong tag2 ) => ChangeTags( packedEntity, 0, (tag1 | tag2) & ~EntityTypeBitsMask );
      public void RemoveTag( int packedEntity, ulong tag1, ulong tag2, ulong tag3 ) => ChangeTags( packedEntity, 0, (tag1 | tag2 | tag3) & ~EntityTypeBitsMask );

      /// <summary>Replaces the entity's whole tag mask.</summary>
      public void SetTagMask( int packedEntity, ulong setMask ) {
         ulong current = Entities[packedEntity & RAW_ENTITY_MASK].bitmask.tagBitMask;
         ChangeTags( packedEntity, setMask & ~current, current & ~setMask );
      }

      void ChangeTags( int packedEntity, ulong set, ulong unset ) {
         int raw = packedEntity & RAW_ENTITY_MASK;
         if( !IsEntityAliveInternal( raw ) ) {
            throw new InvalidOperationException( $"Cannot change tags of entity {packedEntity} of world {Name}: it is not alive." );
         }
         ref var bitmask = ref Entities[raw].bitmask;
         ulong before = bitmask.tagBitMask;
         ulong after = (before | set) & ~unset;
         if( after == before ) {
            return;
         }
         ulong newlySet = after & ~before;
         ulong newlyUnset = before & ~after;
         bitmask.tagBitMask = after;
         int packed = raw | worldBitmask;
         RefreshTagFilters( packed, raw );
         if( newlySet != 0 ) {
            _onTagsChanged?.Invoke( this, packed, true, newlySet );
         }
         if( newlyUnset != 0 ) {
            _onTagsChanged?.Invoke( this, packed, false, newlyUnset );
         }
      }

      // ---------------------------------------------------------------- pools

      /// <summary>
      /// The pool of T, created on first use. sizeHint is the initial component capacity (-1:
      /// the world's default).
      /// </summary>
      public EcsPool<T> GetPool<T>( int sizeHint = -1 ) where T : struct {
         var type = typeof( T );
         if( _poolHashes.TryGetValue( type, out var rawPool ) ) {
            return (EcsPool<T>) rawPool;
         }
         int denseSize = sizeHint > 0 ? sizeHint : _poolDenseSize;
         var pool = new EcsPool<T>( this, _poolsCount, denseSize, Entities.Length, _poolRecycledSize );
         _poolHashes[type] = pool;
         if( _poolsCount == _pools.Length ) {
            Array.Resize( ref _pools, _poolsCount << 1 );
         }
         _pools[_poolsCount++] = pool;
         pool.AssignFreeBitmask();
         return pool;
      }

      /// <summary>The pool for the component type, or null when this world has none.</summary>
      public IEcsPool GetPoolByType( Type type ) {
         return _poolHashes.TryGetValue( type, out var pool ) ? pool : null;
      }

      /// <summary>The pool with the given id (ids count up in creation order).</summary>
      public IEcsPool GetPoolById( int id ) {
         return id >= 0 && id < _poolsCount ? _pools[id] : null;
      }

      /// <summary>The first (bitmask word, bit) that no other pool of this world uses.</summary>
      internal (int, ulong) FindFreeComponentBit( IEcsPool forPool ) {
         ulong used0 = 0, used1 = 0;
         for( int i = 0; i < _poolsCount; i++ ) {
            var p = _pools[i];
            if( p == null || p == forPool ) {
               continue;
            }
            var info = p.BitmaskInfo;
            if( info.Item1 == 0 ) {
               used0 |= info.Item2;
            } else {
               used1 |= info.Item2;
            }
         }
         if( used0 != ulong.MaxValue ) {
            return (0, 1ul << System.Numerics.BitOperations.TrailingZeroCount( ~used0 ));
         }
         if( used1 != ulong.MaxValue ) {
            return (1, 1ul << System.Numerics.BitOperations.TrailingZeroCount( ~used1 ));
         }
         throw new InvalidOperationException( $"World {Name} has no component bit left (128 pools at most)." );
      }

      // ---------------------------------------------------------------- change reporting

      /// <summary>Sets the callbacks for entity, component and tag changes.</summary>
      public void SetChangeCallbacks( EntityChangedCallback onEntityChanged, ComponentChangedCallback onComponentChanged, TagsChangedCallback onTagsChanged ) {
         _onEntityChanged = onEntityChanged;
         _onComponentChanged = onComponentChanged;
         _onTagsChanged = onTagsChanged;
      }

      /// <summary>
      /// Adds a listener told when a pool's component storage was moved to a new array (all
      /// references and pointers into it must be taken again).
      /// </summary>
      public void AddWorldChangedListener( Action<Type, EcsWorld> listener ) {
         if( !_worldChangedListeners.Contains( listener ) ) {
            _worldChangedListeners.Add( listener );
         }
      }

      internal void OnPoolStorageMoved( Type componentType ) {
         for( int i = 0; i < _worldChangedListeners.Count; i++ ) {
            _worldChangedListeners[i]( componentType, this );
         }
      }

      internal void OnComponentChanged( int raw, int poolId, int fieldId, ulong componentMask, bool added ) {
         ref var bitmask = ref Entities[raw].bitmask;
         if( added ) {
            bitmask.SetComponentBit( fieldId, componentMask );
         } else {
            bitmask.UnsetComponentBit( fieldId, componentMask );
         }
         int packed = raw | worldBitmask;
         UpdateFiltersForComponent( packed, raw, fieldId, componentMask );
         _onComponentChanged?.Invoke( this, added, packed, poolId );
      }

      // ---------------------------------------------------------------- filters

      /// <summary>Starts a filter that requires component T.</summary>
      public Mask Filter<T>() where T : struct {
         return GetMask().Inc<T>();
      }

      /// <summary>Starts a filter that requires all the given tags (0: no condition).</summary>
      public Mask Filter( ulong tagsSet = 0 ) {
         return GetMask().TagsSet( tagsSet );
      }

      Mask GetMask() {
         var mask = _masksPool.Count > 0 ? _masksPool.Pop() : new Mask( this );
         mask.Reset();
         return mask;
      }

      internal void RecycleMask( Mask mask ) {
         mask.Reset();
         _masksPool.Push( mask );
      }

      internal EcsFilter<TData> GetFilter<TData>( ref Mask.BitMaskData data, int capacity ) where TData : IFilterData {
         var key = (typeof( TData ), data);
         if( _filterCache.TryGetValue( key, out var existing ) ) {
            return (EcsFilter<TData>) existing;
         }
         var filter = new EcsFilter<TData>( this, data, capacity );
         _filterCache[key] = filter;
         bool hasIncludes = false;
         for( int w = 0; w < 4; w++ ) {
            ulong bits = data.componentMasks[w];
            while( bits != 0 ) {
               int bit = System.Numerics.BitOperations.TrailingZeroCount( bits );
               bits &= bits - 1;
               int slot = (w & 1) * 64 + bit;
               var list = _filtersByComponentBit[slot] ??= new List<EcsFilter>();
               if( !list.Contains( filter ) ) {
                  list.Add( filter );
               }
               if( w < 2 ) {
                  hasIncludes = true;
               }
            }
         }
         if( data.TagMaskSet != 0 || data.TagMaskNotSet != 0 || data.TagMaskSomeSet != 0 ) {
            _filtersWithTags.Add( filter );
         }
         if( !hasIncludes ) {
            _filtersWithoutIncludes.Add( filter );
         }
         for( int raw = 0; raw < _entitiesCount && raw < Entities.Length; raw++ ) {
            if( Entities[raw].isAlive && IsMaskCompatible( ref filter.bitmaskData, ref Entities[raw].bitmask, Entities[raw].bitmask.tagBitMask ) ) {
               filter.AddEntity( raw | worldBitmask );
            }
         }
         return filter;
      }

      /// <summary>True when the live entity meets the filter's mask.</summary>
      internal bool IsEntityCompatible( int raw, ref Mask.BitMaskData data ) {
         if( raw >= _entitiesCount || raw >= Entities.Length || !Entities[raw].isAlive ) {
            return false;
         }
         ref var bitmask = ref Entities[raw].bitmask;
         return IsMaskCompatible( ref data, ref bitmask, bitmask.tagBitMask );
      }

      void UpdateFiltersForComponent( int packed, int raw, int fieldId, ulong componentMask ) {
         int bit = System.Numerics.BitOperations.TrailingZeroCount( componentMask );
         if( bit >= 64 || fieldId < 0 || fieldId > 1 ) {
            return;
         }
         var list = _filtersByComponentBit[fieldId * 64 + bit];
         if( list == null ) {
            return;
         }
         for( int i = 0; i < list.Count; i++ ) {
            list[i].Refresh( packed, raw );
         }
      }

      /// <summary>
      /// A tag change (or an entity's creation or deletion) can change the entity's place in
      /// every filter with tag conditions and in every filter that includes no component.
      /// </summary>
      void RefreshTagFilters( int packed, int raw ) {
         for( int i = 0; i < _filtersWithTags.Count; i++ ) {
            _filtersWithTags[i].Refresh( packed, raw );
         }
         for( int i = 0; i < _filtersWithoutIncludes.Count; i++ ) {
            var f = _filtersWithoutIncludes[i];
            if( f.bitmaskData.TagMaskSet == 0 && f.bitmaskData.TagMaskNotSet == 0 && f.bitmaskData.TagMaskSomeSet == 0 ) {
               f.Refresh( packed, raw );
            }
         }
      }

      internal void MarkFilterChanged( EcsFilter filter ) {
         _changedFilters.Add( filter );
      }

      /// <summary>Resets the changed flag of every filter whose entities changed since the last call.</summary>
      public void ClearFiltersFromChangedFlag() {
         for( int i = 0; i < _changedFilters.Count; i++ ) {
            _changedFilters[i].ClearChangedFlag();
         }
         _changedFilters.Clear();
      }
   }
}
