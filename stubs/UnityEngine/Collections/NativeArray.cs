// Stand-in for Unity.Collections: NativeArray<T> (here backed by a managed array) and Allocator.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections {
   public enum Allocator { Invalid = 0, None = 1, Temp = 2, TempJob = 3, Persistent = 4 }

   public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct {
      T[] m_Buffer;

      /// <summary>
      /// The allocator is ignored and managed memory is used. Invalid or None do not throw here,
      /// unlike Unity's allocation checks.
      /// </summary>
      public NativeArray( int length, Allocator allocator ){
         if( length < 0 ) throw new ArgumentOutOfRangeException( nameof( length ), "Length must be >= 0" );
         m_Buffer = new T[length];
      }

      public NativeArray( T[] array, Allocator allocator ){
         m_Buffer = (T[])array.Clone();
      }

      // a view of the engine's own memory (a texture's pixels, say): writes go into it
      internal NativeArray( T[] memory ){
         m_Buffer = memory;
      }

      public int Length => m_Buffer?.Length ?? 0;

      public T this[int index] {
         get => m_Buffer[index];
         set => m_Buffer[index] = value;
      }

      /// <summary>
      /// Dispose only drops the buffer. A second Dispose does nothing, and indexing afterwards
      /// throws NullReferenceException, where Unity's safety checks report a disposed array.
      /// </summary>
      public void Dispose(){ m_Buffer = null; }

      public T[] ToArray() => (T[])m_Buffer.Clone();

      public static void Copy( NativeArray<T> src, int srcIndex, NativeArray<T> dst, int dstIndex, int length ){
         Array.Copy( src.m_Buffer, srcIndex, dst.m_Buffer, dstIndex, length );
      }

      public IEnumerator<T> GetEnumerator() => ( (IEnumerable<T>)( m_Buffer ?? Array.Empty<T>() ) ).GetEnumerator();
      IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
   }
}
