/*
 * Serializes an EcsPool<T> as one fixed sequence: id, dense array length, dense count, each live
 * component, sparse array, recycled count and recycled array. _Read consumes the same sequence,
 * and _Skip reads past it when there is no pool to fill. The order in _Write, _Read and _Skip must
 * stay identical, or every later entry in the stream is misread.
 */
using System;
using System.Runtime.CompilerServices;
using OdinSerializer;
using Leopotam.EcsLite;
using UnityEngine;
using UnityEngine.Assertions;


public class OdinFormatterEcsPool<T> : MinimalBaseFormatter<EcsPool<T>> where T : struct  //T is IEcsComponent
{
   static readonly Serializer<T> compSerializer = Serializer.Get<T>();
   static readonly Serializer<int> intSer = Serializer.Get<int>();
   static readonly Serializer<int[]> intArray = Serializer.Get<int[]>();

   protected override void Read( ref EcsPool<T> pool, IDataReader reader ){
      _Read( pool, reader );
   }

   public static void _Read( EcsPool<T> pool, IDataReader reader ){
      // The stored id is read only to advance the reader. The pool keeps its own id.
      int read_id = intSer.ReadValue( reader );

      int read_denseItemCounts = intSer.ReadValue( reader );
      // Grows the dense array to the saved capacity but never shrinks it.
      if( pool._denseItems.Length < read_denseItemCounts ){
         Array.Resize( ref pool._denseItems, read_denseItemCounts );
      }

      int read_denseCount = intSer.ReadValue( reader );
      pool._denseItemsCount = read_denseCount;

      // After the first resize, this runs only if the count exceeds the saved capacity. It then
      // doubles the count, so a count of 10 gives 20 slots.
      if( read_denseCount > pool._denseItems.Length ){
         Array.Resize( ref pool._denseItems, read_denseCount*2 );
      }
      for( int i = 0; i < pool._denseItemsCount; i++ ){
         pool._denseItems[i] = compSerializer.ReadValue( reader );
      }
      // The sparse and recycled arrays are replaced by the freshly read arrays rather than copied
      // into.
      pool._sparseItems = intArray.ReadValue( reader );
      pool._recycledItemsCount = intSer.ReadValue( reader );
      pool._recycledItems = intArray.ReadValue( reader );
   }

   protected override void Write( ref EcsPool<T> pool, IDataWriter writer ){
      _Write( pool, writer );
   }

   public static void _Write( EcsPool<T> pool, IDataWriter writer ){
      intSer.WriteValue( pool.GetId(), writer );
      // The capacity is written so that reading restores at least the same dense array length.
      intSer.WriteValue( pool._denseItems.Length, writer );
      intSer.WriteValue( pool._denseItemsCount, writer );
      for( int i = 0; i < pool._denseItemsCount; i++ ){
         compSerializer.WriteValue( pool._denseItems[i], writer );
      }
      intArray.WriteValue( pool._sparseItems, writer );
      intSer.WriteValue( pool._recycledItemsCount, writer );
      intArray.WriteValue( pool._recycledItems, writer );

   }
}

public static class OdinFormatterEcsPool
{
   static readonly Serializer<int> intSer = Serializer.Get<int>();

   /// <summary>
   /// Reads past a pool written by OdinFormatterEcsPool&lt;T&gt;._Write whose component type has no
   /// pool to read into: id, capacity, count, that many components, sparse array, recycled count,
   /// recycled array.
   /// </summary>
   public static void _Skip( IDataReader reader ){
      intSer.ReadValue( reader );
      intSer.ReadValue( reader );
      // The third int is the component count, and each component is skipped as a single entry.
      for( int i = intSer.ReadValue( reader ); i > 0; i-- ){
         reader.SkipEntry();
      }
      reader.SkipEntry();
      intSer.ReadValue( reader );
      reader.SkipEntry();
   }
}
