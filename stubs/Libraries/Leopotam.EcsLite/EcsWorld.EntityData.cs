// Stand-in for the entity record of this game's fork of Leopotam.EcsLite: per entity, whether it
// is alive, a two-word bitmask of the components it has and its 64-bit tag mask.
using System;
using System.Runtime.CompilerServices;

namespace Leopotam.EcsLite {
   public partial class EcsWorld {
      [Serializable]
      public struct EntityData {
         public EntityDataBitmask bitmask;
         public bool isAlive;

         [Serializable]
         public struct EntityDataBitmask {
            /// <summary>Component bits of bitmask word 0.</summary>
            public ulong componentBitmask0;
            /// <summary>Component bits of bitmask word 1.</summary>
            public ulong componentBitmask1;
            public ulong tagBitMask;

            [MethodImpl( MethodImplOptions.AggressiveInlining )]
            public bool HasComponentBit( int fieldId, ulong mask ) {
               return fieldId == 0 ? (componentBitmask0 & mask) == mask : (componentBitmask1 & mask) == mask;
            }

            [MethodImpl( MethodImplOptions.AggressiveInlining )]
            public void SetComponentBit( int fieldId, ulong mask ) {
               if( fieldId == 0 ) {
                  componentBitmask0 |= mask;
               } else {
                  componentBitmask1 |= mask;
               }
            }

            [MethodImpl( MethodImplOptions.AggressiveInlining )]
            public void UnsetComponentBit( int fieldId, ulong mask ) {
               if( fieldId == 0 ) {
                  componentBitmask0 &= ~mask;
               } else {
                  componentBitmask1 &= ~mask;
               }
            }
         }

         /// <summary>Clears one component bit (word fieldId, bit mask) of this record.</summary>
         public void UnsetComponentBit( int fieldId, ulong mask ) => bitmask.UnsetComponentBit( fieldId, mask );

         /// <summary>True when the entity's tags hold the mask (its type and all its flags, as HasTagAll).</summary>
         public bool HasTagMask( ulong mask ) => HasTagsAll( bitmask.tagBitMask, mask );
      }
   }
}
