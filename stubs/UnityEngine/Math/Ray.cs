// Stand-in for the Unity engine: UnityEngine.Ray and Plane, as Unity defines them.
using System;
using System.Globalization;

namespace UnityEngine {
   public struct Ray : IFormattable {
      Vector3 m_Origin;
      Vector3 m_Direction;

      public Ray( Vector3 origin, Vector3 direction ){
         m_Origin = origin;
         m_Direction = direction.normalized;
      }

      public Vector3 origin { get => m_Origin; set => m_Origin = value; }
      public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }

      public Vector3 GetPoint( float distance ) => m_Origin + m_Direction * distance;

      public override string ToString() => ToString( null, null );
      public string ToString( string format ) => ToString( format, null );

      public string ToString( string format, IFormatProvider formatProvider ){
         if( string.IsNullOrEmpty( format ) ) format = "F2";
         formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
         return "Origin: " + m_Origin.ToString( format, formatProvider ) + ", Dir: " + m_Direction.ToString( format, formatProvider );
      }
   }

   public struct Plane : IFormattable {
      Vector3 m_Normal;
      float m_Distance;

      public Plane( Vector3 inNormal, Vector3 inPoint ){
         m_Normal = Vector3.Normalize( inNormal );
         m_Distance = -Vector3.Dot( m_Normal, inPoint );
      }

      public Plane( Vector3 inNormal, float d ){
         m_Normal = Vector3.Normalize( inNormal );
         m_Distance = d;
      }

      public Plane( Vector3 a, Vector3 b, Vector3 c ){
         m_Normal = Vector3.Normalize( Vector3.Cross( b - a, c - a ) );
         m_Distance = -Vector3.Dot( m_Normal, a );
      }

      public Vector3 normal { get => m_Normal; set => m_Normal = value; }
      public float distance { get => m_Distance; set => m_Distance = value; }
      public Plane flipped => new Plane( -m_Normal, -m_Distance );

      public void SetNormalAndPosition( Vector3 inNormal, Vector3 inPoint ){
         m_Normal = Vector3.Normalize( inNormal );
         m_Distance = -Vector3.Dot( m_Normal, inPoint );
      }

      public bool Raycast( Ray ray, out float enter ){
         float vdot = Vector3.Dot( ray.direction, m_Normal );
         float ndot = -Vector3.Dot( ray.origin, m_Normal ) - m_Distance;
         if( Mathf.Approximately( vdot, 0f ) ){
            enter = 0f;
            return false;
         }
         enter = ndot / vdot;
         return enter > 0f;
      }

      public override string ToString() => ToString( null, null );
      public string ToString( string format ) => ToString( format, null );

      public string ToString( string format, IFormatProvider formatProvider ){
         if( string.IsNullOrEmpty( format ) ) format = "F2";
         formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
         return "(normal:" + m_Normal.ToString( format, formatProvider ) + ", distance:" + m_Distance.ToString( format, formatProvider ) + ")";
      }
   }
}
