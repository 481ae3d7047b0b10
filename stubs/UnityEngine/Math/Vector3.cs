// Stand-in for the Unity engine: UnityEngine.Vector3, as Unity defines it.
using System;
using System.Globalization;

namespace UnityEngine {
   [Serializable]
   public struct Vector3 : IEquatable<Vector3>, IFormattable {
      public const float kEpsilon = 0.00001f;
      public const float kEpsilonNormalSqrt = 1e-15f;

      public float x;
      public float y;
      public float z;

      public Vector3( float x, float y, float z ){ this.x = x; this.y = y; this.z = z; }
      public Vector3( float x, float y ){ this.x = x; this.y = y; z = 0f; }

      public float this[int index] {
         get {
            switch( index ){
               case 0: return x;
               case 1: return y;
               case 2: return z;
               default: throw new IndexOutOfRangeException( "Invalid Vector3 index!" );
            }
         }
         set {
            switch( index ){
               case 0: x = value; break;
               case 1: y = value; break;
               case 2: z = value; break;
               default: throw new IndexOutOfRangeException( "Invalid Vector3 index!" );
            }
         }
      }

      public static Vector3 zero => new Vector3( 0f, 0f, 0f );
      public static Vector3 one => new Vector3( 1f, 1f, 1f );
      public static Vector3 up => new Vector3( 0f, 1f, 0f );
      public static Vector3 down => new Vector3( 0f, -1f, 0f );
      public static Vector3 left => new Vector3( -1f, 0f, 0f );
      public static Vector3 right => new Vector3( 1f, 0f, 0f );
      public static Vector3 forward => new Vector3( 0f, 0f, 1f );
      public static Vector3 back => new Vector3( 0f, 0f, -1f );

      public void Set( float newX, float newY, float newZ ){ x = newX; y = newY; z = newZ; }

      public float magnitude => (float)Math.Sqrt( x * x + y * y + z * z );
      public float sqrMagnitude => x * x + y * y + z * z;

      public Vector3 normalized => Normalize( this );

      public void Normalize(){ this = Normalize( this ); }

      public static Vector3 Normalize( Vector3 value ){
         float mag = Magnitude( value );
         return mag > kEpsilon ? value / mag : zero;
      }

      public static float Magnitude( Vector3 vector ) => (float)Math.Sqrt( vector.x * vector.x + vector.y * vector.y + vector.z * vector.z );
      public static float SqrMagnitude( Vector3 vector ) => vector.x * vector.x + vector.y * vector.y + vector.z * vector.z;

      public static float Dot( Vector3 lhs, Vector3 rhs ) => lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;

      public static Vector3 Cross( Vector3 lhs, Vector3 rhs ) => new Vector3(
         lhs.y * rhs.z - lhs.z * rhs.y,
         lhs.z * rhs.x - lhs.x * rhs.z,
         lhs.x * rhs.y - lhs.y * rhs.x );

      public static float Distance( Vector3 a, Vector3 b ){
         float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
         return (float)Math.Sqrt( dx * dx + dy * dy + dz * dz );
      }

      public static Vector3 Lerp( Vector3 a, Vector3 b, float t ){
         t = Mathf.Clamp01( t );
         return new Vector3( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t, a.z + ( b.z - a.z ) * t );
      }

      public static Vector3 LerpUnclamped( Vector3 a, Vector3 b, float t ) =>
         new Vector3( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t, a.z + ( b.z - a.z ) * t );

      public static Vector3 MoveTowards( Vector3 current, Vector3 target, float maxDistanceDelta ){
         float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
         float sqDist = dx * dx + dy * dy + dz * dz;
         if( sqDist == 0f || ( maxDistanceDelta >= 0f && sqDist <= maxDistanceDelta * maxDistanceDelta ) ) return target;
         float dist = (float)Math.Sqrt( sqDist );
         return new Vector3( current.x + dx / dist * maxDistanceDelta, current.y + dy / dist * maxDistanceDelta, current.z + dz / dist * maxDistanceDelta );
      }

      public static Vector3 Scale( Vector3 a, Vector3 b ) => new Vector3( a.x * b.x, a.y * b.y, a.z * b.z );
      public void Scale( Vector3 scale ){ x *= scale.x; y *= scale.y; z *= scale.z; }

      public static Vector3 Reflect( Vector3 inDirection, Vector3 inNormal ){
         float factor = -2f * Dot( inNormal, inDirection );
         return new Vector3( factor * inNormal.x + inDirection.x, factor * inNormal.y + inDirection.y, factor * inNormal.z + inDirection.z );
      }

      public static Vector3 Project( Vector3 vector, Vector3 onNormal ){
         float sqrMag = Dot( onNormal, onNormal );
         if( sqrMag < Mathf.Epsilon ) return zero;
         float dot = Dot( vector, onNormal );
         return new Vector3( onNormal.x * dot / sqrMag, onNormal.y * dot / sqrMag, onNormal.z * dot / sqrMag );
      }

      public static float Angle( Vector3 from, Vector3 to ){
         float denominator = (float)Math.Sqrt( from.sqrMagnitude * to.sqrMagnitude );
         if( denominator < kEpsilonNormalSqrt ) return 0f;
         float dot = Mathf.Clamp( Dot( from, to ) / denominator, -1f, 1f );
         return (float)Math.Acos( dot ) * Mathf.Rad2Deg;
      }

      public static float SignedAngle( Vector3 from, Vector3 to, Vector3 axis ){
         float unsignedAngle = Angle( from, to );
         float crossX = from.y * to.z - from.z * to.y;
         float crossY = from.z * to.x - from.x * to.z;
         float crossZ = from.x * to.y - from.y * to.x;
         float sign = Mathf.Sign( axis.x * crossX + axis.y * crossY + axis.z * crossZ );
         return unsignedAngle * sign;
      }

      public static Vector3 ClampMagnitude( Vector3 vector, float maxLength ){
         float sqrmag = vector.sqrMagnitude;
         if( sqrmag > maxLength * maxLength ){
            float mag = (float)Math.Sqrt( sqrmag );
            return new Vector3( vector.x / mag * maxLength, vector.y / mag * maxLength, vector.z / mag * maxLength );
         }
         return vector;
      }

      public static Vector3 Min( Vector3 lhs, Vector3 rhs ) => new Vector3( Mathf.Min( lhs.x, rhs.x ), Mathf.Min( lhs.y, rhs.y ), Mathf.Min( lhs.z, rhs.z ) );
      public static Vector3 Max( Vector3 lhs, Vector3 rhs ) => new Vector3( Mathf.Max( lhs.x, rhs.x ), Mathf.Max( lhs.y, rhs.y ), Mathf.Max( lhs.z, rhs.z ) );

      public static Vector3 operator +( Vector3 a, Vector3 b ) => new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
      public static Vector3 operator -( Vector3 a, Vector3 b ) => new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
      public static Vector3 operator -( Vector3 a ) => new Vector3( -a.x, -a.y, -a.z );
      public static Vector3 operator *( Vector3 a, float d ) => new Vector3( a.x * d, a.y * d, a.z * d );
      public static Vector3 operator *( float d, Vector3 a ) => new Vector3( a.x * d, a.y * d, a.z * d );
      public static Vector3 operator /( Vector3 a, float d ) => new Vector3( a.x / d, a.y / d, a.z / d );

      public static bool operator ==( Vector3 lhs, Vector3 rhs ){
         float dx = lhs.x - rhs.x, dy = lhs.y - rhs.y, dz = lhs.z - rhs.z;
         return dx * dx + dy * dy + dz * dz < kEpsilon * kEpsilon;
      }

      public static bool operator !=( Vector3 lhs, Vector3 rhs ) => !( lhs == rhs );

      public override bool Equals( object other ) => other is Vector3 v && Equals( v );
      public bool Equals( Vector3 other ) => x == other.x && y == other.y && z == other.z;
      public override int GetHashCode() => x.GetHashCode() ^ ( y.GetHashCode() << 2 ) ^ ( z.GetHashCode() >> 2 );

      public override string ToString() => ToString( null, null );
      public string ToString( string format ) => ToString( format, null );

      public string ToString( string format, IFormatProvider formatProvider ){
         if( string.IsNullOrEmpty( format ) ) format = "F2";
         formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
         return "(" + x.ToString( format, formatProvider ) + ", " + y.ToString( format, formatProvider ) + ", " + z.ToString( format, formatProvider ) + ")";
      }
   }
}
