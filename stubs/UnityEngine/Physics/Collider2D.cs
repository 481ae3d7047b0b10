// Stand-in for the Unity engine: 2D colliders (circle, box, edge, polygon) and Rigidbody2D. A collider's shape is
// placed in the XY plane by its transform (position, rotation about z, scale); the 2D queries (Physics2D,
// Collider2D.Cast, OverlapCollider) test these shapes for real. Nothing is simulated: bodies move only when the game
// moves them.
using System;
using System.Collections.Generic;

namespace UnityEngine {
   public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

   public class Collider2D : Behaviour {
      // every 2D collider made (the queries go through the live ones)
      static readonly List<Collider2D> s_All = new List<Collider2D>();

      Vector2 m_Offset;
      // the shape in world space, kept until the transform or the shape changes
      Shape2D m_Shape;
      Matrix4x4 m_ShapeMatrix;

      public Collider2D(){
         lock( s_All ) s_All.Add( this );
      }

      public Vector2 offset {
         get => m_Offset;
         set { m_Offset = value; ShapeChanged(); }
      }

      // the body the collider belongs to: on its object or the nearest parent
      public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

      internal void ShapeChanged() => m_Shape = null;

      internal bool IsLive => !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

      internal static List<Collider2D> Live(){
         List<Collider2D> result = new List<Collider2D>();
         lock( s_All ){
            s_All.RemoveAll( c => c.m_Destroyed );
            foreach( Collider2D c in s_All ){
               if( c.IsLive ) result.Add( c );
            }
         }
         return result;
      }

      internal Shape2D WorldShape(){
         Matrix4x4 m = transform.localToWorldMatrix;
         if( m_Shape == null || m != m_ShapeMatrix ){
            m_Shape = BuildShape( m );
            m_ShapeMatrix = m;
         }
         return m_Shape;
      }

      // a point of the collider's local space (offset added) in the world's XY plane
      internal Vector2 ToWorld( Matrix4x4 m, Vector2 local ){
         Vector3 p = m.MultiplyPoint3x4( new Vector3( local.x + m_Offset.x, local.y + m_Offset.y, 0f ) );
         return new Vector2( p.x, p.y );
      }

      internal static float RadiusScale( Matrix4x4 m ){
         Vector3 x = m.MultiplyVector( Vector3.right ), y = m.MultiplyVector( Vector3.up );
         return Mathf.Max( new Vector2( x.x, x.y ).magnitude, new Vector2( y.x, y.y ).magnitude );
      }

      internal virtual Shape2D BuildShape( Matrix4x4 m ) => new Shape2D( Array.Empty<Vector2>(), false, false, 0f );

      // sweeps the collider's shape along direction (as far as distance); results get the colliders it meets,
      // nearest first (not those of its own body); the number of results is returned
      public int Cast( Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity ){
         if( results == null ) throw new ArgumentNullException( nameof( results ) );
         if( !IsLive || direction.sqrMagnitude < 1e-12f ) return 0;
         Vector2 d = direction.normalized;
         Shape2D shape = WorldShape();
         Rigidbody2D body = attachedRigidbody;
         List<RaycastHit2D> hits = new List<RaycastHit2D>();
         foreach( Collider2D other in Live() ){
            if( other == this || !contactFilter.Accepts( other ) ) continue;
            if( body != null && other.attachedRigidbody == body ) continue;
            Shape2D target = other.WorldShape();
            if( !shape.SweptBoundsTouch( d, distance, target ) ) continue;
            if( Geometry2D.SweepShape( shape, d, distance, target, out float t, out Vector2 point, out Vector2 normal ) ){
               hits.Add( new RaycastHit2D( other, point, t, Physics2D.Fraction( t, distance ), shape.centroid + d * t ) );
            }
         }
         hits.Sort( ( a, b ) => a.distance.CompareTo( b.distance ) );
         int count = Math.Min( hits.Count, results.Length );
         for( int i = 0; i < count; i++ ) results[i] = hits[i];
         return count;
      }

      // the colliders that overlap this one (not itself nor those of its own body); the number found is returned
      public int OverlapCollider( ContactFilter2D contactFilter, Collider2D[] results ){
         if( results == null ) throw new ArgumentNullException( nameof( results ) );
         if( !IsLive ) return 0;
         Shape2D shape = WorldShape();
         Rigidbody2D body = attachedRigidbody;
         int count = 0;
         foreach( Collider2D other in Live() ){
            if( count >= results.Length ) break;
            if( other == this || !contactFilter.Accepts( other ) ) continue;
            if( body != null && other.attachedRigidbody == body ) continue;
            if( Geometry2D.Overlap( shape, other.WorldShape() ) ) results[count++] = other;
         }
         return count;
      }
   }

   public sealed class CircleCollider2D : Collider2D {
      float m_Radius = 0.5f;

      public float radius {
         get => m_Radius;
         set { m_Radius = Mathf.Max( 0f, value ); ShapeChanged(); }
      }

      internal override Shape2D BuildShape( Matrix4x4 m ){
         Vector2 c = ToWorld( m, Vector2.zero );
         return new Shape2D( new[]{ c }, false, true, m_Radius * RadiusScale( m ) );
      }
   }

   public sealed class BoxCollider2D : Collider2D {
      Vector2 m_Size = Vector2.one;

      public Vector2 size {
         get => m_Size;
         set { m_Size = value; ShapeChanged(); }
      }

      internal override Shape2D BuildShape( Matrix4x4 m ){
         Vector2 h = m_Size * 0.5f;
         return new Shape2D( new[]{ ToWorld( m, new Vector2( -h.x, -h.y ) ), ToWorld( m, new Vector2( h.x, -h.y ) ), ToWorld( m, new Vector2( h.x, h.y ) ), ToWorld( m, new Vector2( -h.x, h.y ) ) }, true, true, 0f );
      }
   }

   public sealed class EdgeCollider2D : Collider2D {
      Vector2[] m_Points = { new Vector2( -0.5f, 0f ), new Vector2( 0.5f, 0f ) };
      float m_EdgeRadius;

      // the line's points (at least two), in the collider's local space
      public Vector2[] points {
         get => (Vector2[])m_Points.Clone();
         set {
            if( value == null || value.Length < 2 ){
               Debug.LogWarning( "EdgeCollider2D needs at least two points; the points were not set." );
               return;
            }
            m_Points = (Vector2[])value.Clone();
            ShapeChanged();
         }
      }

      // the line's thickness on each side
      public float edgeRadius {
         get => m_EdgeRadius;
         set { m_EdgeRadius = Mathf.Max( 0f, value ); ShapeChanged(); }
      }

      internal override Shape2D BuildShape( Matrix4x4 m ){
         Vector2[] world = new Vector2[m_Points.Length];
         for( int i = 0; i < world.Length; i++ ) world[i] = ToWorld( m, m_Points[i] );
         return new Shape2D( world, false, false, m_EdgeRadius * RadiusScale( m ) );
      }
   }

   public sealed class PolygonCollider2D : Collider2D {
      Vector2[] m_Points = { new Vector2( -0.5f, -0.5f ), new Vector2( 0.5f, -0.5f ), new Vector2( 0.5f, 0.5f ), new Vector2( -0.5f, 0.5f ) };

      // the outline (closed), in the collider's local space
      public Vector2[] points {
         get => (Vector2[])m_Points.Clone();
         set {
            m_Points = value == null ? Array.Empty<Vector2>() : (Vector2[])value.Clone();
            ShapeChanged();
         }
      }

      internal override Shape2D BuildShape( Matrix4x4 m ){
         Vector2[] world = new Vector2[m_Points.Length];
         for( int i = 0; i < world.Length; i++ ) world[i] = ToWorld( m, m_Points[i] );
         return new Shape2D( world, true, true, 0f );
      }
   }

   public sealed class Rigidbody2D : Component {
      public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;

      public bool isKinematic {
         get => bodyType == RigidbodyType2D.Kinematic;
         set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
      }

      // the body's place in the XY plane; setting it moves the object (and its colliders) at once
      public Vector2 position {
         get { Vector3 p = transform.position; return new Vector2( p.x, p.y ); }
         set { Vector3 p = transform.position; transform.position = new Vector3( value.x, value.y, p.z ); }
      }
   }

   // a 2D shape in world space: a line of points (closed for polygons) thickened by radius. A closed, solid shape
   // also holds its inside; an open line (an edge collider) only what lies within radius of it.
   internal sealed class Shape2D {
      internal readonly Vector2[] points;
      internal readonly bool closed, solid;
      internal readonly float radius;
      internal readonly Vector2 min, max, centroid;

      internal Shape2D( Vector2[] points, bool closed, bool solid, float radius ){
         this.points = points;
         this.closed = closed && points.Length > 2;
         this.solid = solid;
         this.radius = radius;
         if( points.Length == 0 ){
            min = max = centroid = Vector2.zero;
            return;
         }
         Vector2 lo = points[0], hi = points[0];
         foreach( Vector2 p in points ){
            lo = Vector2.Min( lo, p );
            hi = Vector2.Max( hi, p );
         }
         min = lo - Vector2.one * radius;
         max = hi + Vector2.one * radius;
         centroid = Centroid( points, this.closed );
      }

      // the area centroid of a polygon (the mean of the points for a line)
      static Vector2 Centroid( Vector2[] p, bool closed ){
         Vector2 mean = Vector2.zero;
         foreach( Vector2 v in p ) mean += v;
         mean /= p.Length;
         if( !closed ) return mean;
         double area = 0, cx = 0, cy = 0;
         for( int i = 0; i < p.Length; i++ ){
            Vector2 a = p[i] - mean, b = p[( i + 1 ) % p.Length] - mean;
            double cross = (double)a.x * b.y - (double)b.x * a.y;
            area += cross;
            cx += ( a.x + b.x ) * cross;
            cy += ( a.y + b.y ) * cross;
         }
         if( Math.Abs( area ) < 1e-9 ) return mean;
         return mean + new Vector2( (float)( cx / ( 3 * area ) ), (float)( cy / ( 3 * area ) ) );
      }

      internal int SegmentCount => points.Length == 1 ? 1 : closed ? points.Length : points.Length - 1;

      internal void Segment( int i, out Vector2 a, out Vector2 b ){
         a = points[i];
         b = points.Length == 1 ? points[0] : points[( i + 1 ) % points.Length];
      }

      internal bool BoundsTouch( Vector2 otherMin, Vector2 otherMax ) =>
         min.x <= otherMax.x && max.x >= otherMin.x && min.y <= otherMax.y && max.y >= otherMin.y;

      // whether this shape, moved along d as far as distance, can reach the other's bounds
      internal bool SweptBoundsTouch( Vector2 d, float distance, Shape2D other ){
         float reach = float.IsInfinity( distance ) ? 1e7f : distance;
         Vector2 moved = d * reach;
         Vector2 lo = Vector2.Min( min, min + moved ), hi = Vector2.Max( max, max + moved );
         return other.BoundsTouch( lo, hi );
      }

      // inside the polygon's outline (even-odd rule)
      internal bool InsideOutline( Vector2 p ){
         if( !closed || !solid ) return false;
         bool inside = false;
         for( int i = 0, j = points.Length - 1; i < points.Length; j = i++ ){
            Vector2 a = points[i], b = points[j];
            if( ( a.y > p.y ) != ( b.y > p.y ) && p.x < ( b.x - a.x ) * ( p.y - a.y ) / ( b.y - a.y ) + a.x ) inside = !inside;
         }
         return inside;
      }
   }

   internal static class Geometry2D {
      static float Cross( Vector2 a, Vector2 b ) => a.x * b.y - a.y * b.x;

      internal static Vector2 ClosestOnSegment( Vector2 p, Vector2 a, Vector2 b ){
         Vector2 ab = b - a;
         float l = ab.sqrMagnitude;
         if( l < 1e-12f ) return a;
         return a + ab * Mathf.Clamp01( Vector2.Dot( p - a, ab ) / l );
      }

      static bool SegmentsCross( Vector2 a, Vector2 b, Vector2 c, Vector2 d ){
         float d1 = Cross( b - a, c - a ), d2 = Cross( b - a, d - a ), d3 = Cross( d - c, a - c ), d4 = Cross( d - c, b - c );
         return ( ( d1 > 0f && d2 < 0f ) || ( d1 < 0f && d2 > 0f ) ) && ( ( d3 > 0f && d4 < 0f ) || ( d3 < 0f && d4 > 0f ) );
      }

      // the closest points of two segments
      internal static float SegmentDistance( Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 onFirst, out Vector2 onSecond ){
         if( SegmentsCross( a, b, c, d ) ){
            Vector2 r = b - a, s = d - c;
            float t = Cross( c - a, s ) / Cross( r, s );
            onFirst = onSecond = a + r * t;
            return 0f;
         }
         Vector2[] first = { a, b, ClosestOnSegment( c, a, b ), ClosestOnSegment( d, a, b ) };
         Vector2[] second = { ClosestOnSegment( a, c, d ), ClosestOnSegment( b, c, d ), c, d };
         float best = float.PositiveInfinity;
         onFirst = a;
         onSecond = c;
         for( int i = 0; i < 4; i++ ){
            float dist = ( first[i] - second[i] ).magnitude;
            if( dist < best ){ best = dist; onFirst = first[i]; onSecond = second[i]; }
         }
         return best;
      }

      // whether the two shapes share any point
      internal static bool Overlap( Shape2D s, Shape2D t ){
         if( s.points.Length == 0 || t.points.Length == 0 || !s.BoundsTouch( t.min, t.max ) ) return false;
         float reach = s.radius + t.radius;
         for( int i = 0; i < s.SegmentCount; i++ ){
            s.Segment( i, out Vector2 a, out Vector2 b );
            Vector2 lo = Vector2.Min( a, b ) - Vector2.one * reach, hi = Vector2.Max( a, b ) + Vector2.one * reach;
            if( !t.BoundsTouch( lo, hi ) ) continue;
            for( int j = 0; j < t.SegmentCount; j++ ){
               t.Segment( j, out Vector2 c, out Vector2 d );
               if( SegmentDistance( a, b, c, d, out _, out _ ) <= reach ) return true;
            }
         }
         // one wholly inside the other
         return s.InsideOutline( t.points[0] ) || t.InsideOutline( s.points[0] );
      }

      // the distance along the unit direction d from o to where it enters the capsule (segment a-b thickened by r);
      // 0 when o starts inside
      internal static bool RayCapsule( Vector2 o, Vector2 d, Vector2 a, Vector2 b, float r, out float t ){
         t = float.PositiveInfinity;
         if( ( ClosestOnSegment( o, a, b ) - o ).sqrMagnitude <= r * r ){
            t = 0f;
            return true;
         }
         float best = float.PositiveInfinity;
         Vector2 ab = b - a;
         float length = ab.magnitude;
         best = Mathf.Min( best, RayCircle( o, d, a, r ) );
         if( length > 1e-9f ){
            best = Mathf.Min( best, RayCircle( o, d, b, r ) );
            Vector2 dir = ab / length, n = new Vector2( -dir.y, dir.x );
            foreach( float side in new[]{ r, -r } ){
               Vector2 p0 = a + n * side;
               float denom = Vector2.Dot( d, n );
               if( Mathf.Abs( denom ) < 1e-12f ) continue;
               float tt = Vector2.Dot( p0 - o, n ) / denom;
               if( tt < 0f || tt >= best ) continue;
               float along = Vector2.Dot( o + d * tt - a, dir );
               if( along >= 0f && along <= length ) best = tt;
            }
         }
         t = best;
         return !float.IsInfinity( best );
      }

      // the distance along d from o (outside) to the circle; infinity when the ray misses it
      static float RayCircle( Vector2 o, Vector2 d, Vector2 c, float r ){
         Vector2 m = o - c;
         float bq = Vector2.Dot( m, d ), cq = m.sqrMagnitude - r * r;
         if( cq > 0f && bq > 0f ) return float.PositiveInfinity;
         float disc = bq * bq - cq;
         if( disc < 0f ) return float.PositiveInfinity;
         float t = -bq - Mathf.Sqrt( disc );
         return t >= 0f ? t : float.PositiveInfinity;
      }

      // a circle of castRadius moving from o along d: the distance to where it first meets the shape
      internal static bool CastCircle( Vector2 o, float castRadius, Vector2 d, float maxDistance, Shape2D shape, out float t, out Vector2 point, out Vector2 normal ){
         t = float.PositiveInfinity;
         point = o;
         normal = -d;
         if( shape.points.Length == 0 ) return false;
         if( shape.InsideOutline( o ) ){
            t = 0f;
            return true;
         }
         float r = shape.radius + castRadius;
         bool hit = false;
         for( int i = 0; i < shape.SegmentCount; i++ ){
            shape.Segment( i, out Vector2 a, out Vector2 b );
            if( RayCapsule( o, d, a, b, r, out float tt ) && tt < t && tt <= maxDistance ){
               t = tt;
               Vector2 center = o + d * tt, q = ClosestOnSegment( center, a, b );
               Vector2 n = center - q;
               normal = n.sqrMagnitude > 1e-12f ? n.normalized : -d;
               point = q + normal * shape.radius;
               hit = true;
            }
         }
         return hit;
      }

      // shape s moving along d: the distance to where it first meets shape target
      internal static bool SweepShape( Shape2D s, Vector2 d, float maxDistance, Shape2D target, out float t, out Vector2 point, out Vector2 normal ){
         t = float.PositiveInfinity;
         point = s.centroid;
         normal = -d;
         if( s.points.Length == 0 || target.points.Length == 0 ) return false;
         if( Overlap( s, target ) ){
            t = 0f;
            point = Contact( s, target );
            return true;
         }
         float r = s.radius + target.radius;
         float reach = float.IsInfinity( maxDistance ) ? 1e7f : maxDistance;
         bool hit = false;
         for( int i = 0; i < s.SegmentCount; i++ ){
            s.Segment( i, out Vector2 a0, out Vector2 a1 );
            Vector2 lo = Vector2.Min( Vector2.Min( a0, a1 ), Vector2.Min( a0, a1 ) + d * reach ) - Vector2.one * r;
            Vector2 hi = Vector2.Max( Vector2.Max( a0, a1 ), Vector2.Max( a0, a1 ) + d * reach ) + Vector2.one * r;
            if( !target.BoundsTouch( lo, hi ) ) continue;
            for( int j = 0; j < target.SegmentCount; j++ ){
               target.Segment( j, out Vector2 b0, out Vector2 b1 );
               if( Mathf.Max( b0.x, b1.x ) < lo.x || Mathf.Min( b0.x, b1.x ) > hi.x || Mathf.Max( b0.y, b1.y ) < lo.y || Mathf.Min( b0.y, b1.y ) > hi.y ) continue;
               // the moving segment meets the fixed one when t d enters their difference {q - p}, thickened by r,
               // whose outline is made of copies of both segments
               float best = float.PositiveInfinity;
               if( RayCapsule( Vector2.zero, d, b0 - a0, b1 - a0, r, out float t1 ) ) best = Mathf.Min( best, t1 );
               if( RayCapsule( Vector2.zero, d, b0 - a1, b1 - a1, r, out float t2 ) ) best = Mathf.Min( best, t2 );
               if( RayCapsule( Vector2.zero, d, b0 - a0, b0 - a1, r, out float t3 ) ) best = Mathf.Min( best, t3 );
               if( RayCapsule( Vector2.zero, d, b1 - a0, b1 - a1, r, out float t4 ) ) best = Mathf.Min( best, t4 );
               if( best < t && best <= maxDistance ){
                  t = best;
                  SegmentDistance( a0 + d * best, a1 + d * best, b0, b1, out Vector2 onMoving, out Vector2 onFixed );
                  Vector2 n = onMoving - onFixed;
                  normal = n.sqrMagnitude > 1e-12f ? n.normalized : -d;
                  point = onFixed + normal * target.radius;
                  hit = true;
               }
            }
         }
         return hit;
      }

      // a point where two overlapping shapes meet
      static Vector2 Contact( Shape2D s, Shape2D t ){
         float best = float.PositiveInfinity;
         Vector2 point = t.points[0];
         for( int i = 0; i < s.SegmentCount; i++ ){
            s.Segment( i, out Vector2 a, out Vector2 b );
            for( int j = 0; j < t.SegmentCount; j++ ){
               t.Segment( j, out Vector2 c, out Vector2 d );
               float dist = SegmentDistance( a, b, c, d, out _, out Vector2 onT );
               if( dist < best ){ best = dist; point = onT; }
            }
         }
         return point;
      }
   }
}
