// Stand-in for the Unity engine: 2D physics queries (Physics2D, RaycastHit2D, ContactFilter2D) against the 2D
// colliders the game creates. The queries see the enabled colliders on active objects; by default not those on the
// "Ignore Raycast" layer. A query that starts inside a collider hits it at distance (and fraction) 0.
using System;
using System.Collections.Generic;

namespace UnityEngine {
   public struct RaycastHit2D {
      internal RaycastHit2D( Collider2D collider, Vector2 point, float distance, float fraction, Vector2 centroid ){
         this.collider = collider;
         this.point = point;
         this.distance = distance;
         this.fraction = fraction;
         this.centroid = centroid;
      }

      public Collider2D collider { get; }
      // where the cast met the collider
      public Vector2 point { get; }
      public float distance { get; }
      // the distance as a part of the query's length
      public float fraction { get; }
      // where the cast shape's centre was when it met the collider
      public Vector2 centroid { get; }
   }

   // which colliders a query looks at
   public struct ContactFilter2D {
      public bool useLayerMask;
      public LayerMask layerMask;

      public void SetLayerMask( LayerMask layerMask ){
         this.layerMask = layerMask;
         useLayerMask = true;
      }

      internal bool Accepts( Collider2D collider ) => !useLayerMask || ( layerMask.value & ( 1 << collider.gameObject.layer ) ) != 0;
   }

   public static class Physics2D {
      const int k_DefaultRaycastLayers = ~( 1 << 2 );

      internal static float Fraction( float distance, float length ) =>
         float.IsInfinity( length ) ? distance / float.MaxValue : length > 0f ? distance / length : 0f;

      static bool DefaultLayers( Collider2D c ) => ( k_DefaultRaycastLayers & ( 1 << c.gameObject.layer ) ) != 0;

      // a circle moved from origin along direction: every collider it meets, nearest first
      public static RaycastHit2D[] CircleCastAll( Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity ){
         List<RaycastHit2D> hits = new List<RaycastHit2D>();
         if( direction.sqrMagnitude < 1e-12f ) return hits.ToArray();
         Vector2 d = direction.normalized;
         Shape2D circle = new Shape2D( new[]{ origin }, false, true, radius );
         foreach( Collider2D c in Collider2D.Live() ){
            if( !DefaultLayers( c ) ) continue;
            Shape2D shape = c.WorldShape();
            if( !circle.SweptBoundsTouch( d, distance, shape ) ) continue;
            if( Geometry2D.CastCircle( origin, radius, d, distance, shape, out float t, out Vector2 point, out _ ) ){
               hits.Add( new RaycastHit2D( c, point, t, Fraction( t, distance ), origin + d * t ) );
            }
         }
         hits.Sort( ( a, b ) => a.distance.CompareTo( b.distance ) );
         return hits.ToArray();
      }

      // every collider that overlaps the circle
      public static Collider2D[] OverlapCircleAll( Vector2 point, float radius ){
         List<Collider2D> result = new List<Collider2D>();
         Shape2D circle = new Shape2D( new[]{ point }, false, true, radius );
         foreach( Collider2D c in Collider2D.Live() ){
            if( DefaultLayers( c ) && Geometry2D.Overlap( circle, c.WorldShape() ) ) result.Add( c );
         }
         return result.ToArray();
      }
   }
}
