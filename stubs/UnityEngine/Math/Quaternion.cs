// Stand-in for the Unity engine: UnityEngine.Quaternion, rotations as Unity defines them
// (Euler angles applied in the order z, x, y; left-handed, degrees).
using System;
using System.Globalization;

namespace UnityEngine {
   [Serializable]
   public struct Quaternion : IEquatable<Quaternion>, IFormattable {
      public const float kEpsilon = 0.000001f;

      public float x;
      public float y;
      public float z;
      public float w;

      public Quaternion( float x, float y, float z, float w ){ this.x = x; this.y = y; this.z = z; this.w = w; }

      public float this[int index] {
         get {
            switch( index ){
               case 0: return x;
               case 1: return y;
               case 2: return z;
               case 3: return w;
               default: throw new IndexOutOfRangeException( "Invalid Quaternion index!" );
            }
         }
         set {
            switch( index ){
               case 0: x = value; break;
               case 1: y = value; break;
               case 2: z = value; break;
               case 3: w = value; break;
               default: throw new IndexOutOfRangeException( "Invalid Quaternion index!" );
            }
         }
      }

      public static Quaternion identity => new Quaternion( 0f, 0f, 0f, 1f );

      public void Set( float newX, float newY, float newZ, float newW ){ x = newX; y = newY; z = newZ; w = newW; }

      public static Quaternion operator *( Quaternion lhs, Quaternion rhs ) => new Quaternion(
         lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
         lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
         lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
         lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z );

      public static Vector3 operator *( Quaternion rotation, Vector3 point ){
         float x = rotation.x * 2f, y = rotation.y * 2f, z = rotation.z * 2f;
         float xx = rotation.x * x, yy = rotation.y * y, zz = rotation.z * z;
         float xy = rotation.x * y, xz = rotation.x * z, yz = rotation.y * z;
         float wx = rotation.w * x, wy = rotation.w * y, wz = rotation.w * z;
         Vector3 res;
         res.x = ( 1f - ( yy + zz ) ) * point.x + ( xy - wz ) * point.y + ( xz + wy ) * point.z;
         res.y = ( xy + wz ) * point.x + ( 1f - ( xx + zz ) ) * point.y + ( yz - wx ) * point.z;
         res.z = ( xz - wy ) * point.x + ( yz + wx ) * point.y + ( 1f - ( xx + yy ) ) * point.z;
         return res;
      }

      static bool IsEqualUsingDot( float dot ) => dot > 1f - kEpsilon;

      public static bool operator ==( Quaternion lhs, Quaternion rhs ) => IsEqualUsingDot( Dot( lhs, rhs ) );
      public static bool operator !=( Quaternion lhs, Quaternion rhs ) => !( lhs == rhs );

      public static float Dot( Quaternion a, Quaternion b ) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

      public static float Angle( Quaternion a, Quaternion b ){
         float dot = Math.Min( Math.Abs( Dot( a, b ) ), 1f );
         return IsEqualUsingDot( dot ) ? 0f : (float)Math.Acos( dot ) * 2f * Mathf.Rad2Deg;
      }

      public static Quaternion Euler( float x, float y, float z ){
         float hx = x * Mathf.Deg2Rad * 0.5f, hy = y * Mathf.Deg2Rad * 0.5f, hz = z * Mathf.Deg2Rad * 0.5f;
         float cx = (float)Math.Cos( hx ), sx = (float)Math.Sin( hx );
         float cy = (float)Math.Cos( hy ), sy = (float)Math.Sin( hy );
         float cz = (float)Math.Cos( hz ), sz = (float)Math.Sin( hz );
         return new Quaternion(
            cy * sx * cz + sy * cx * sz,
            sy * cx * cz - cy * sx * sz,
            cy * cx * sz - sy * sx * cz,
            cy * cx * cz + sy * sx * sz );
      }

      public static Quaternion Euler( Vector3 euler ) => Euler( euler.x, euler.y, euler.z );

      public Vector3 eulerAngles {
         get {
            Quaternion q = Normalize( this );
            float m12 = 2f * ( q.y * q.z - q.w * q.x );
            float ex, ey, ez;
            if( m12 < 0.999999f && m12 > -0.999999f ){
               ex = (float)Math.Asin( -m12 );
               ey = (float)Math.Atan2( 2f * ( q.x * q.z + q.w * q.y ), 1f - 2f * ( q.x * q.x + q.y * q.y ) );
               ez = (float)Math.Atan2( 2f * ( q.x * q.y + q.w * q.z ), 1f - 2f * ( q.x * q.x + q.z * q.z ) );
            } else {
               // looking straight up or down: the z rotation folds into y
               ex = m12 <= -0.999999f ? Mathf.PI * 0.5f : -Mathf.PI * 0.5f;
               ey = (float)Math.Atan2( -2f * ( q.x * q.z - q.w * q.y ), 1f - 2f * ( q.y * q.y + q.z * q.z ) );
               ez = 0f;
            }
            return new Vector3( MakePositive( ex * Mathf.Rad2Deg ), MakePositive( ey * Mathf.Rad2Deg ), MakePositive( ez * Mathf.Rad2Deg ) );
         }
         set => this = Euler( value );
      }

      static float MakePositive( float degrees ){
         const float negativeFlip = -0.0001f;
         const float positiveFlip = 360f - 0.0001f;
         if( degrees < negativeFlip ) degrees += 360f;
         else if( degrees > positiveFlip ) degrees -= 360f;
         return degrees;
      }

      public static Quaternion AngleAxis( float angle, Vector3 axis ){
         float mag = axis.magnitude;
         if( mag < 0.000001f ) return identity;
         float half = angle * Mathf.Deg2Rad * 0.5f;
         float s = (float)Math.Sin( half ) / mag;
         return new Quaternion( axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos( half ) );
      }

      public static Quaternion FromToRotation( Vector3 fromDirection, Vector3 toDirection ){
         Vector3 from = fromDirection.normalized, to = toDirection.normalized;
         float dot = Vector3.Dot( from, to );
         if( dot >= 1f - kEpsilon ) return identity;
         if( dot <= -1f + kEpsilon ){
            // opposite directions: half a turn around any axis at right angles to them
            Vector3 axis = Vector3.Cross( Vector3.right, from );
            if( axis.sqrMagnitude < 0.000001f ) axis = Vector3.Cross( Vector3.up, from );
            return AngleAxis( 180f, axis.normalized );
         }
         Vector3 c = Vector3.Cross( from, to );
         Quaternion q = new Quaternion( c.x, c.y, c.z, 1f + dot );
         return Normalize( q );
      }

      public static Quaternion LookRotation( Vector3 forward ) => LookRotation( forward, Vector3.up );

      public static Quaternion LookRotation( Vector3 forward, Vector3 upwards ){
         // A forward vector of about zero length gives the identity rotation silently in this
         // stub, while Unity also returns the identity but logs a "Look rotation viewing vector is
         // zero" message.
         if( forward.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon ) return identity;
         Vector3 f = forward.normalized;
         Vector3 r = Vector3.Cross( upwards, f );
         if( r.sqrMagnitude < 0.000001f ){
            // forward and up point the same way: turn from the forward axis straight onto forward
            return FromToRotation( Vector3.forward, f );
         }
         r = r.normalized;
         Vector3 u = Vector3.Cross( f, r );
         return FromBasis( r, u, f );
      }

      // the rotation whose matrix has the columns right, up and forward
      internal static Quaternion FromBasis( Vector3 r, Vector3 u, Vector3 f ){
         float m00 = r.x, m10 = r.y, m20 = r.z;
         float m01 = u.x, m11 = u.y, m21 = u.z;
         float m02 = f.x, m12 = f.y, m22 = f.z;
         float trace = m00 + m11 + m22;
         Quaternion q;
         if( trace > 0f ){
            float s = (float)Math.Sqrt( trace + 1f ) * 2f;
            q = new Quaternion( ( m21 - m12 ) / s, ( m02 - m20 ) / s, ( m10 - m01 ) / s, 0.25f * s );
         } else if( m00 > m11 && m00 > m22 ){
            float s = (float)Math.Sqrt( 1f + m00 - m11 - m22 ) * 2f;
            q = new Quaternion( 0.25f * s, ( m01 + m10 ) / s, ( m02 + m20 ) / s, ( m21 - m12 ) / s );
         } else if( m11 > m22 ){
            float s = (float)Math.Sqrt( 1f + m11 - m00 - m22 ) * 2f;
            q = new Quaternion( ( m01 + m10 ) / s, 0.25f * s, ( m12 + m21 ) / s, ( m02 - m20 ) / s );
         } else {
            float s = (float)Math.Sqrt( 1f + m22 - m00 - m11 ) * 2f;
            q = new Quaternion( ( m02 + m20 ) / s, ( m12 + m21 ) / s, 0.25f * s, ( m10 - m01 ) / s );
         }
         return Normalize( q );
      }

      public static Quaternion Inverse( Quaternion rotation ){
         float n = Dot( rotation, rotation );
         if( n < float.Epsilon ) return rotation;
         return new Quaternion( -rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n );
      }

      public static Quaternion Slerp( Quaternion a, Quaternion b, float t ) => SlerpUnclamped( a, b, Mathf.Clamp01( t ) );

      public static Quaternion SlerpUnclamped( Quaternion a, Quaternion b, float t ){
         float dot = Dot( a, b );
         if( dot < 0f ){
            b = new Quaternion( -b.x, -b.y, -b.z, -b.w );
            dot = -dot;
         }
         float wa, wb;
         if( dot > 0.9995f ){
            wa = 1f - t;
            wb = t;
         } else {
            float theta = (float)Math.Acos( dot );
            float sinTheta = (float)Math.Sin( theta );
            wa = (float)Math.Sin( ( 1f - t ) * theta ) / sinTheta;
            wb = (float)Math.Sin( t * theta ) / sinTheta;
         }
         return Normalize( new Quaternion( a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb ) );
      }

      public static Quaternion Lerp( Quaternion a, Quaternion b, float t ) => LerpUnclamped( a, b, Mathf.Clamp01( t ) );

      public static Quaternion LerpUnclamped( Quaternion a, Quaternion b, float t ){
         float sign = Dot( a, b ) < 0f ? -1f : 1f;
         return Normalize( new Quaternion(
            a.x + ( b.x * sign - a.x ) * t,
            a.y + ( b.y * sign - a.y ) * t,
            a.z + ( b.z * sign - a.z ) * t,
            a.w + ( b.w * sign - a.w ) * t ) );
      }

      public static Quaternion RotateTowards( Quaternion from, Quaternion to, float maxDegreesDelta ){
         float angle = Angle( from, to );
         if( angle == 0f ) return to;
         return SlerpUnclamped( from, to, Math.Min( 1f, maxDegreesDelta / angle ) );
      }

      public static Quaternion Normalize( Quaternion q ){
         float mag = (float)Math.Sqrt( Dot( q, q ) );
         if( mag < Mathf.Epsilon ) return identity;
         return new Quaternion( q.x / mag, q.y / mag, q.z / mag, q.w / mag );
      }

      public void Normalize(){ this = Normalize( this ); }

      public Quaternion normalized => Normalize( this );

      public override bool Equals( object other ) => other is Quaternion q && Equals( q );
      /// <summary>
      /// Components are compared with == here, so a quaternion holding NaN is never Equal to
      /// itself, unlike Unity, whose Equals compares each component with float.Equals and so treats
      /// matching NaN components as equal.
      /// </summary>
      public bool Equals( Quaternion other ) => x == other.x && y == other.y && z == other.z && w == other.w;
      public override int GetHashCode() => x.GetHashCode() ^ ( y.GetHashCode() << 2 ) ^ ( z.GetHashCode() >> 2 ) ^ ( w.GetHashCode() >> 1 );

      public override string ToString() => ToString( null, null );
      public string ToString( string format ) => ToString( format, null );

      public string ToString( string format, IFormatProvider formatProvider ){
         if( string.IsNullOrEmpty( format ) ) format = "F5";
         formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
         return "(" + x.ToString( format, formatProvider ) + ", " + y.ToString( format, formatProvider ) + ", " + z.ToString( format, formatProvider ) + ", " + w.ToString( format, formatProvider ) + ")";
      }
   }
}
