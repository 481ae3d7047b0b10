// Stand-in for the Unity engine: UnityEngine.Bounds, an axis-aligned box, as Unity defines it.
using System;
using System.Globalization;

namespace UnityEngine {
   [Serializable]
   public struct Bounds : IEquatable<Bounds>, IFormattable {
      // kept in save games, as Unity keeps a Bounds
      [SerializeField] Vector3 m_Center;
      [SerializeField] Vector3 m_Extents;

      public Bounds( Vector3 center, Vector3 size ){
         m_Center = center;
         m_Extents = size * 0.5f;
      }

      public Vector3 center { get => m_Center; set => m_Center = value; }
      public Vector3 size { get => m_Extents * 2f; set => m_Extents = value * 0.5f; }
      public Vector3 extents { get => m_Extents; set => m_Extents = value; }
      public Vector3 min { get => m_Center - m_Extents; set => SetMinMax( value, max ); }
      public Vector3 max { get => m_Center + m_Extents; set => SetMinMax( min, value ); }

      public void SetMinMax( Vector3 min, Vector3 max ){
         m_Extents = ( max - min ) * 0.5f;
         m_Center = min + m_Extents;
      }

      public void Encapsulate( Vector3 point ) => SetMinMax( Vector3.Min( min, point ), Vector3.Max( max, point ) );

      public void Encapsulate( Bounds bounds ){
         Encapsulate( bounds.center - bounds.extents );
         Encapsulate( bounds.center + bounds.extents );
      }

      public void Expand( float amount ){
         amount *= 0.5f;
         m_Extents += new Vector3( amount, amount, amount );
      }

      public void Expand( Vector3 amount ){ m_Extents += amount * 0.5f; }

      public bool Contains( Vector3 point ){
         Vector3 lo = min, hi = max;
         return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
      }

      /// <summary>
      /// Unlike Unity's Bounds, this stub has no Intersects, IntersectRay or SqrDistance.
      /// </summary>
      public Vector3 ClosestPoint( Vector3 point ) => Vector3.Min( Vector3.Max( point, min ), max );

      // slab test; distance is where the ray enters the box (0 when it starts inside)

      public static bool operator ==( Bounds lhs, Bounds rhs ) => lhs.center == rhs.center && lhs.extents == rhs.extents;
      public static bool operator !=( Bounds lhs, Bounds rhs ) => !( lhs == rhs );

      public override bool Equals( object other ) => other is Bounds b && Equals( b );
      public bool Equals( Bounds other ) => center.Equals( other.center ) && extents.Equals( other.extents );
      public override int GetHashCode() => center.GetHashCode() ^ ( extents.GetHashCode() << 2 );

      public override string ToString() => ToString( null, null );
      public string ToString( string format ) => ToString( format, null );

      public string ToString( string format, IFormatProvider formatProvider ){
         if( string.IsNullOrEmpty( format ) ) format = "F2";
         formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
         return "Center: " + m_Center.ToString( format, formatProvider ) + ", Extents: " + m_Extents.ToString( format, formatProvider );
      }
   }
}
