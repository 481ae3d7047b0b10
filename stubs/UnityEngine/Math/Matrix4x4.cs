// Stand-in for the Unity engine: UnityEngine.Matrix4x4, a column-major 4x4 matrix as Unity defines it.
using System;
using System.Globalization;

namespace UnityEngine {
   [Serializable]
   public struct Matrix4x4 : IEquatable<Matrix4x4>, IFormattable {
      public float m00, m10, m20, m30;
      public float m01, m11, m21, m31;
      public float m02, m12, m22, m32;
      public float m03, m13, m23, m33;

      public Matrix4x4( Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3 ){
         m00 = column0.x; m01 = column1.x; m02 = column2.x; m03 = column3.x;
         m10 = column0.y; m11 = column1.y; m12 = column2.y; m13 = column3.y;
         m20 = column0.z; m21 = column1.z; m22 = column2.z; m23 = column3.z;
         m30 = column0.w; m31 = column1.w; m32 = column2.w; m33 = column3.w;
      }

      public float this[int row, int column] {
         get => this[row + column * 4];
         set => this[row + column * 4] = value;
      }

      public float this[int index] {
         get {
            switch( index ){
               case 0: return m00;
               case 1: return m10;
               case 2: return m20;
               case 3: return m30;
               case 4: return m01;
               case 5: return m11;
               case 6: return m21;
               case 7: return m31;
               case 8: return m02;
               case 9: return m12;
               case 10: return m22;
               case 11: return m32;
               case 12: return m03;
               case 13: return m13;
               case 14: return m23;
               case 15: return m33;
               default: throw new IndexOutOfRangeException( "Invalid matrix index!" );
            }
         }
         set {
            switch( index ){
               case 0: m00 = value; break;
               case 1: m10 = value; break;
               case 2: m20 = value; break;
               case 3: m30 = value; break;
               case 4: m01 = value; break;
               case 5: m11 = value; break;
               case 6: m21 = value; break;
               case 7: m31 = value; break;
               case 8: m02 = value; break;
               case 9: m12 = value; break;
               case 10: m22 = value; break;
               case 11: m32 = value; break;
               case 12: m03 = value; break;
               case 13: m13 = value; break;
               case 14: m23 = value; break;
               case 15: m33 = value; break;
               default: throw new IndexOutOfRangeException( "Invalid matrix index!" );
            }
         }
      }

      public static Matrix4x4 zero => new Matrix4x4();

      public static Matrix4x4 identity => new Matrix4x4( new Vector4( 1f, 0f, 0f, 0f ), new Vector4( 0f, 1f, 0f, 0f ), new Vector4( 0f, 0f, 1f, 0f ), new Vector4( 0f, 0f, 0f, 1f ) );

      public Vector4 GetColumn( int index ) => new Vector4( this[0, index], this[1, index], this[2, index], this[3, index] );

      public Vector3 GetPosition() => new Vector3( m03, m13, m23 );

      public static Matrix4x4 operator *( Matrix4x4 lhs, Matrix4x4 rhs ){
         Matrix4x4 res;
         res.m00 = lhs.m00 * rhs.m00 + lhs.m01 * rhs.m10 + lhs.m02 * rhs.m20 + lhs.m03 * rhs.m30;
         res.m01 = lhs.m00 * rhs.m01 + lhs.m01 * rhs.m11 + lhs.m02 * rhs.m21 + lhs.m03 * rhs.m31;
         res.m02 = lhs.m00 * rhs.m02 + lhs.m01 * rhs.m12 + lhs.m02 * rhs.m22 + lhs.m03 * rhs.m32;
         res.m03 = lhs.m00 * rhs.m03 + lhs.m01 * rhs.m13 + lhs.m02 * rhs.m23 + lhs.m03 * rhs.m33;
         res.m10 = lhs.m10 * rhs.m00 + lhs.m11 * rhs.m10 + lhs.m12 * rhs.m20 + lhs.m13 * rhs.m30;
         res.m11 = lhs.m10 * rhs.m01 + lhs.m11 * rhs.m11 + lhs.m12 * rhs.m21 + lhs.m13 * rhs.m31;
         res.m12 = lhs.m10 * rhs.m02 + lhs.m11 * rhs.m12 + lhs.m12 * rhs.m22 + lhs.m13 * rhs.m32;
         res.m13 = lhs.m10 * rhs.m03 + lhs.m11 * rhs.m13 + lhs.m12 * rhs.m23 + lhs.m13 * rhs.m33;
         res.m20 = lhs.m20 * rhs.m00 + lhs.m21 * rhs.m10 + lhs.m22 * rhs.m20 + lhs.m23 * rhs.m30;
         res.m21 = lhs.m20 * rhs.m01 + lhs.m21 * rhs.m11 + lhs.m22 * rhs.m21 + lhs.m23 * rhs.m31;
         res.m22 = lhs.m20 * rhs.m02 + lhs.m21 * rhs.m12 + lhs.m22 * rhs.m22 + lhs.m23 * rhs.m32;
         res.m23 = lhs.m20 * rhs.m03 + lhs.m21 * rhs.m13 + lhs.m22 * rhs.m23 + lhs.m23 * rhs.m33;
         res.m30 = lhs.m30 * rhs.m00 + lhs.m31 * rhs.m10 + lhs.m32 * rhs.m20 + lhs.m33 * rhs.m30;
         res.m31 = lhs.m30 * rhs.m01 + lhs.m31 * rhs.m11 + lhs.m32 * rhs.m21 + lhs.m33 * rhs.m31;
         res.m32 = lhs.m30 * rhs.m02 + lhs.m31 * rhs.m12 + lhs.m32 * rhs.m22 + lhs.m33 * rhs.m32;
         res.m33 = lhs.m30 * rhs.m03 + lhs.m31 * rhs.m13 + lhs.m32 * rhs.m23 + lhs.m33 * rhs.m33;
         return res;
      }

      public static Vector4 operator *( Matrix4x4 lhs, Vector4 vector ) => new Vector4(
         lhs.m00 * vector.x + lhs.m01 * vector.y + lhs.m02 * vector.z + lhs.m03 * vector.w,
         lhs.m10 * vector.x + lhs.m11 * vector.y + lhs.m12 * vector.z + lhs.m13 * vector.w,
         lhs.m20 * vector.x + lhs.m21 * vector.y + lhs.m22 * vector.z + lhs.m23 * vector.w,
         lhs.m30 * vector.x + lhs.m31 * vector.y + lhs.m32 * vector.z + lhs.m33 * vector.w );

      public static bool operator ==( Matrix4x4 lhs, Matrix4x4 rhs ) =>
         lhs.GetColumn( 0 ) == rhs.GetColumn( 0 ) && lhs.GetColumn( 1 ) == rhs.GetColumn( 1 ) &&
         lhs.GetColumn( 2 ) == rhs.GetColumn( 2 ) && lhs.GetColumn( 3 ) == rhs.GetColumn( 3 );

      public static bool operator !=( Matrix4x4 lhs, Matrix4x4 rhs ) => !( lhs == rhs );

      public Vector3 MultiplyPoint( Vector3 point ){
         Vector3 res;
         res.x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
         res.y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
         res.z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
         float w = 1f / ( m30 * point.x + m31 * point.y + m32 * point.z + m33 );
         return new Vector3( res.x * w, res.y * w, res.z * w );
      }

      public Vector3 MultiplyPoint3x4( Vector3 point ) => new Vector3(
         m00 * point.x + m01 * point.y + m02 * point.z + m03,
         m10 * point.x + m11 * point.y + m12 * point.z + m13,
         m20 * point.x + m21 * point.y + m22 * point.z + m23 );

      public Vector3 MultiplyVector( Vector3 vector ) => new Vector3(
         m00 * vector.x + m01 * vector.y + m02 * vector.z,
         m10 * vector.x + m11 * vector.y + m12 * vector.z,
         m20 * vector.x + m21 * vector.y + m22 * vector.z );

      public static Matrix4x4 Translate( Vector3 vector ){
         Matrix4x4 m = identity;
         m.m03 = vector.x; m.m13 = vector.y; m.m23 = vector.z;
         return m;
      }

      public static Matrix4x4 Scale( Vector3 vector ){
         Matrix4x4 m = zero;
         m.m00 = vector.x; m.m11 = vector.y; m.m22 = vector.z; m.m33 = 1f;
         return m;
      }

      public static Matrix4x4 Rotate( Quaternion q ){
         float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f;
         float xx = q.x * x, yy = q.y * y, zz = q.z * z;
         float xy = q.x * y, xz = q.x * z, yz = q.y * z;
         float wx = q.w * x, wy = q.w * y, wz = q.w * z;
         Matrix4x4 m;
         m.m00 = 1f - ( yy + zz ); m.m10 = xy + wz; m.m20 = xz - wy; m.m30 = 0f;
         m.m01 = xy - wz; m.m11 = 1f - ( xx + zz ); m.m21 = yz + wx; m.m31 = 0f;
         m.m02 = xz + wy; m.m12 = yz - wx; m.m22 = 1f - ( xx + yy ); m.m32 = 0f;
         m.m03 = 0f; m.m13 = 0f; m.m23 = 0f; m.m33 = 1f;
         return m;
      }

      public static Matrix4x4 TRS( Vector3 pos, Quaternion q, Vector3 s ){
         Matrix4x4 m = Rotate( q );
         m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
         m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
         m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
         m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
         return m;
      }

      public Matrix4x4 inverse {
         get {
            float[] m = new float[16];
            for( int idx = 0; idx < 16; idx++ ) m[idx] = this[idx];
            float[] inv = new float[16];
            inv[0] = m[5] * m[10] * m[15] - m[5] * m[11] * m[14] - m[9] * m[6] * m[15] + m[9] * m[7] * m[14] + m[13] * m[6] * m[11] - m[13] * m[7] * m[10];
            inv[4] = -m[4] * m[10] * m[15] + m[4] * m[11] * m[14] + m[8] * m[6] * m[15] - m[8] * m[7] * m[14] - m[12] * m[6] * m[11] + m[12] * m[7] * m[10];
            inv[8] = m[4] * m[9] * m[15] - m[4] * m[11] * m[13] - m[8] * m[5] * m[15] + m[8] * m[7] * m[13] + m[12] * m[5] * m[11] - m[12] * m[7] * m[9];
            inv[12] = -m[4] * m[9] * m[14] + m[4] * m[10] * m[13] + m[8] * m[5] * m[14] - m[8] * m[6] * m[13] - m[12] * m[5] * m[10] + m[12] * m[6] * m[9];
            inv[1] = -m[1] * m[10] * m[15] + m[1] * m[11] * m[14] + m[9] * m[2] * m[15] - m[9] * m[3] * m[14] - m[13] * m[2] * m[11] + m[13] * m[3] * m[10];
            inv[5] = m[0] * m[10] * m[15] - m[0] * m[11] * m[14] - m[8] * m[2] * m[15] + m[8] * m[3] * m[14] + m[12] * m[2] * m[11] - m[12] * m[3] * m[10];
            inv[9] = -m[0] * m[9] * m[15] + m[0] * m[11] * m[13] + m[8] * m[1] * m[15] - m[8] * m[3] * m[13] - m[12] * m[1] * m[11] + m[12] * m[3] * m[9];
            inv[13] = m[0] * m[9] * m[14] - m[0] * m[10] * m[13] - m[8] * m[1] * m[14] + m[8] * m[2] * m[13] + m[12] * m[1] * m[10] - m[12] * m[2] * m[9];
            inv[2] = m[1] * m[6] * m[15] - m[1] * m[7] * m[14] - m[5] * m[2] * m[15] + m[5] * m[3] * m[14] + m[13] * m[2] * m[7] - m[13] * m[3] * m[6];
            inv[6] = -m[0] * m[6] * m[15] + m[0] * m[7] * m[14] + m[4] * m[2] * m[15] - m[4] * m[3] * m[14] - m[12] * m[2] * m[7] + m[12] * m[3] * m[6];
            inv[10] = m[0] * m[5] * m[15] - m[0] * m[7] * m[13] - m[4] * m[1] * m[15] + m[4] * m[3] * m[13] + m[12] * m[1] * m[7] - m[12] * m[3] * m[5];
            inv[14] = -m[0] * m[5] * m[14] + m[0] * m[6] * m[13] + m[4] * m[1] * m[14] - m[4] * m[2] * m[13] - m[12] * m[1] * m[6] + m[12] * m[2] * m[5];
            inv[3] = -m[1] * m[6] * m[11] + m[1] * m[7] * m[10] + m[5] * m[2] * m[11] - m[5] * m[3] * m[10] - m[9] * m[2] * m[7] + m[9] * m[3] * m[6];
            inv[7] = m[0] * m[6] * m[11] - m[0] * m[7] * m[10] - m[4] * m[2] * m[11] + m[4] * m[3] * m[10] + m[8] * m[2] * m[7] - m[8] * m[3] * m[6];
            inv[11] = -m[0] * m[5] * m[11] + m[0] * m[7] * m[9] + m[4] * m[1] * m[11] - m[4] * m[3] * m[9] - m[8] * m[1] * m[7] + m[8] * m[3] * m[5];
            inv[15] = m[0] * m[5] * m[10] - m[0] * m[6] * m[9] - m[4] * m[1] * m[10] + m[4] * m[2] * m[9] + m[8] * m[1] * m[6] - m[8] * m[2] * m[5];
            float det = m[0] * inv[0] + m[1] * inv[4] + m[2] * inv[8] + m[3] * inv[12];
            // a matrix that cannot be inverted gives the zero matrix, as in Unity
            if( det == 0f ) return zero;
            Matrix4x4 result = new Matrix4x4();
            for( int idx = 0; idx < 16; idx++ ) result[idx] = inv[idx] / det;
            return result;
         }
      }

      public Quaternion rotation {
         get {
            Vector3 c0 = GetColumn( 0 ), c1 = GetColumn( 1 ), c2 = GetColumn( 2 );
            return Quaternion.FromBasis( c0.normalized, c1.normalized, c2.normalized );
         }
      }

      public override bool Equals( object other ) => other is Matrix4x4 m && Equals( m );

      public bool Equals( Matrix4x4 other ) =>
         GetColumn( 0 ).Equals( other.GetColumn( 0 ) ) && GetColumn( 1 ).Equals( other.GetColumn( 1 ) ) &&
         GetColumn( 2 ).Equals( other.GetColumn( 2 ) ) && GetColumn( 3 ).Equals( other.GetColumn( 3 ) );

      public override int GetHashCode() => GetColumn( 0 ).GetHashCode() ^ ( GetColumn( 1 ).GetHashCode() << 2 ) ^ ( GetColumn( 2 ).GetHashCode() >> 2 ) ^ ( GetColumn( 3 ).GetHashCode() >> 1 );

      public override string ToString() => ToString( null, null );
      public string ToString( string format ) => ToString( format, null );

      public string ToString( string format, IFormatProvider formatProvider ){
         if( string.IsNullOrEmpty( format ) ) format = "F5";
         formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
         string row( float a, float b, float c, float d ) => a.ToString( format, formatProvider ) + "\t" + b.ToString( format, formatProvider ) + "\t" + c.ToString( format, formatProvider ) + "\t" + d.ToString( format, formatProvider ) + "\n";
         return row( m00, m01, m02, m03 ) + row( m10, m11, m12, m13 ) + row( m20, m21, m22, m23 ) + row( m30, m31, m32, m33 );
      }
   }
}
