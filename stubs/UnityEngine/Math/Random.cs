// Stand-in for the Unity engine: UnityEngine.Random, a seedable xorshift128 generator as Unity's.
using System;

namespace UnityEngine {
   public static class Random {
      [Serializable]
      public struct State {
         internal uint s0, s1, s2, s3;
      }

      static State s_State = Seeded( (int)DateTime.Now.Ticks );

      static State Seeded( int seed ){
         State st;
         st.s0 = (uint)seed;
         st.s1 = st.s0 * 1812433253u + 1u;
         st.s2 = st.s1 * 1812433253u + 1u;
         st.s3 = st.s2 * 1812433253u + 1u;
         return st;
      }

      public static void InitState( int seed ){ s_State = Seeded( seed ); }

      public static State state { get => s_State; set => s_State = value; }

      static uint NextUInt(){
         uint t = s_State.s0;
         t ^= t << 11;
         t ^= t >> 8;
         s_State.s0 = s_State.s1;
         s_State.s1 = s_State.s2;
         s_State.s2 = s_State.s3;
         s_State.s3 = s_State.s3 ^ ( s_State.s3 >> 19 ) ^ t;
         return s_State.s3;
      }

      // a float in [0, 1], both ends included
      public static float value => ( NextUInt() & 0x7FFFFFu ) / 8388607f;

      public static float Range( float minInclusive, float maxInclusive ){
         float t = value;
         return minInclusive + ( maxInclusive - minInclusive ) * t;
      }

      public static int Range( int minInclusive, int maxExclusive ){
         if( minInclusive == maxExclusive ) return minInclusive;
         if( minInclusive > maxExclusive ){
            // Unity swaps the ends, and the excluded one becomes the larger
            int span = minInclusive - maxExclusive;
            return minInclusive - 1 - (int)( NextUInt() % (uint)span );
         }
         uint range = (uint)( maxExclusive - minInclusive );
         return minInclusive + (int)( NextUInt() % range );
      }

      public static Vector2 insideUnitCircle {
         get {
            float angle = Range( 0f, Mathf.PI * 2f );
            float radius = Mathf.Sqrt( value );
            return new Vector2( Mathf.Cos( angle ) * radius, Mathf.Sin( angle ) * radius );
         }
      }

      public static Vector3 onUnitSphere {
         get {
            float z = Range( -1f, 1f );
            float angle = Range( 0f, Mathf.PI * 2f );
            float r = Mathf.Sqrt( 1f - z * z );
            return new Vector3( r * Mathf.Cos( angle ), r * Mathf.Sin( angle ), z );
         }
      }

      public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow( value, 1.0 / 3.0 );

      public static Quaternion rotation => Quaternion.Normalize( new Quaternion( Range( -1f, 1f ), Range( -1f, 1f ), Range( -1f, 1f ), Range( -1f, 1f ) ) );
   }
}
