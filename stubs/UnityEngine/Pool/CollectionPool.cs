// Stand-in for the Unity engine: UnityEngine.Pool.CollectionPool, reused collections (cleared on release).
using System.Collections.Generic;

namespace UnityEngine.Pool {
   public class CollectionPool<TCollection, TItem> where TCollection : class, ICollection<TItem>, new() {
      /// <summary>
      /// Never capped, while Unity's pool keeps at most 10000 and drops extras.
      /// </summary>
      static readonly Stack<TCollection> s_Pool = new Stack<TCollection>();

      public static TCollection Get(){
         lock( s_Pool ) return s_Pool.Count > 0 ? s_Pool.Pop() : new TCollection();
      }

      public static void Release( TCollection toRelease ){
         toRelease.Clear();
         lock( s_Pool ){
            if( s_Pool.Contains( toRelease ) ) throw new System.InvalidOperationException( "Trying to release an object that has already been released to the pool." );
            s_Pool.Push( toRelease );
         }
      }
   }
}
