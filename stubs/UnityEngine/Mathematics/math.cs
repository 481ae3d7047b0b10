// Stand-in for Unity.Mathematics: the math functions and float3, as the package defines them.
using System;

namespace Unity.Mathematics {
   public static class math {
      public static float clamp( float x, float a, float b ) => Math.Max( a, Math.Min( b, x ) );
      public static float frac( float x ) => x - (float)Math.Floor( x );
   }

   [Serializable]
   public struct float3 : IEquatable<float3> {
      public float x;
      public float y;
      public float z;

      public float3( float x, float y, float z ){ this.x = x; this.y = y; this.z = z; }

      public static implicit operator float3( UnityEngine.Vector3 v ) => new float3( v.x, v.y, v.z );
      public static implicit operator UnityEngine.Vector3( float3 v ) => new UnityEngine.Vector3( v.x, v.y, v.z );

      public static float3 operator +( float3 a, float3 b ) => new float3( a.x + b.x, a.y + b.y, a.z + b.z );
      public static float3 operator -( float3 a, float3 b ) => new float3( a.x - b.x, a.y - b.y, a.z - b.z );
      public static float3 operator *( float3 a, float b ) => new float3( a.x * b, a.y * b, a.z * b );
      public static float3 operator *( float a, float3 b ) => new float3( a * b.x, a * b.y, a * b.z );
      public static float3 operator /( float3 a, float b ) => new float3( a.x / b, a.y / b, a.z / b );
      public static float3 operator -( float3 a ) => new float3( -a.x, -a.y, -a.z );

      public bool Equals( float3 rhs ) => x == rhs.x && y == rhs.y && z == rhs.z;
      public override bool Equals( object o ) => o is float3 f && Equals( f );
      public override int GetHashCode() => HashCode.Combine( x, y, z );
      /// <summary>
      /// This formats with the invariant culture, while Unity.Mathematics formats with the current
      /// one, so under a comma-decimal culture the two print different strings.
      /// </summary>
      public override string ToString() => FormattableString.Invariant( $"float3({x}f, {y}f, {z}f)" );
   }
}
