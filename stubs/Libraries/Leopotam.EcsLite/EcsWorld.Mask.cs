// Stand-in for the filter builder of this game's fork of Leopotam.EcsLite: a mask of included and
// excluded components and of required, forbidden and "some of" tags, ended into a filter.
using System;
using System.Runtime.CompilerServices;

namespace Leopotam.EcsLite {
   public partial class EcsWorld {
      public sealed class Mask {
         readonly EcsWorld _world;
         BitMaskData _data;
         string _debugName;

         internal Mask( EcsWorld world ) {
            _world = world;
         }

         /// <summary>Four bitmask words: included components (words 0, 1), excluded (words 0, 1).</summary>
         [InlineArray( 4 )]
         public struct ComponentMasks {
            ulong _word;
         }

         [Serializable]
         public struct BitMaskData : IEquatable<BitMaskData> {
            /// <summary>[0], [1]: components required; [2], [3]: components excluded (by bitmask word).</summary>
            public ComponentMasks componentMasks;
            public ulong TagMaskSet;
            public ulong TagMaskNotSet;
            public ulong TagMaskSomeSet;

            /// <summary>An independent copy of this mask data.</summary>
            public BitMaskData Clone() {
               return this;
            }

            public bool Equals( BitMaskData other ) {
               return componentMasks[0] == other.componentMasks[0] && componentMasks[1] == other.componentMasks[1]
                  && componentMasks[2] == other.componentMasks[2] && componentMasks[3] == other.componentMasks[3]
                  && TagMaskSet == other.TagMaskSet && TagMaskNotSet == other.TagMaskNotSet && TagMaskSomeSet == other.TagMaskSomeSet;
            }

            public override bool Equals( object obj ) => obj is BitMaskData other && Equals( other );

            public override int GetHashCode() {
               return HashCode.Combine( componentMasks[0], componentMasks[1], componentMasks[2], componentMasks[3], TagMaskSet, TagMaskNotSet, TagMaskSomeSet );
            }
         }

         internal void Reset() {
            _data = default;
            _debugName = null;
         }

         /// <summary>Requires component T.</summary>
         public Mask Inc<T>() where T : struct {
            var info = _world.GetPool<T>().BitmaskInfo;
            _data.componentMasks[info.Item1] |= info.Item2;
            return this;
         }

         /// <summary>Requires that the entity lacks component T.</summary>
         public Mask Exc<T>() where T : struct {
            var info = _world.GetPool<T>().BitmaskInfo;
            _data.componentMasks[2 + info.Item1] |= info.Item2;
            return this;
         }

         /// <summary>
         /// Requires all these tags (a tag mask's entity type, its lowest four bits, must be the
         /// entity's type; see the top of EcsWorld).
         /// </summary>
         public Mask TagsSet( ulong tags, params ulong[] moreTags ) {
            _data.TagMaskSet |= tags;
            for( int i = 0; i < moreTags.Length; i++ ) {
               _data.TagMaskSet |= moreTags[i];
            }
            return this;
         }

         /// <summary>Requires none of these tags (the entity type bits of the mask are ignored).</summary>
         public Mask TagsNotSet( ulong tags ) {
            _data.TagMaskNotSet |= tags;
            return this;
         }

         /// <summary>Requires at least one of these tags (of the mask's entity type, when it names one).</summary>
         public Mask TagsSomeSet( ulong tags ) {
            _data.TagMaskSomeSet |= tags;
            return this;
         }

         /// <summary>A copy of the mask built so far.</summary>
         public BitMaskData GetBitmask() {
            return _data;
         }

         /// <summary>Names the filter this mask ends into, for debug output.</summary>
         public Mask DEBUG_SetName( string name ) {
            _debugName = name;
            return this;
         }

         /// <summary>Gives the mask back to its world without making a filter.</summary>
         public void Recycle() {
            _world.RecycleMask( this );
         }

         /// <summary>
         /// The filter for this mask (the same filter for the same mask); the mask goes back to its
         /// world. capacity is the initial entity capacity of a new filter.
         /// </summary>
         public EcsFilter<NoFilterData> End( int capacity = 512 ) {
            return End<NoFilterData>( capacity );
         }

         /// <summary>As End, with entries that carry filter data of type T.</summary>
         public EcsFilter<T> End<T>( int capacity = 512 ) where T : IFilterData {
            var filter = _world.GetFilter<T>( ref _data, capacity );
            if( _debugName != null ) {
               filter.DEBUG_SetName( _debugName );
            }
            _world.RecycleMask( this );
            return filter;
         }
      }
   }
}
