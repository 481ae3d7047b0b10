// Stand-in for the Unity engine: 3D physics queries (Physics.Raycast, RaycastAll) against the colliders the game
// creates, and RaycastHit. A query sees the enabled colliders on active objects, except those on the
// "Ignore Raycast" layer, as the engine's default layer mask does.
using System.Collections.Generic;

namespace UnityEngine {
   public struct RaycastHit {
      internal RaycastHit( Collider collider, Vector3 point, float distance ){
         this.collider = collider;
         this.point = point;
         this.distance = distance;
      }

      public Collider collider { get; }
      public Vector3 point { get; }
      public float distance { get; }
   }

   public static class Physics {
      const int k_IgnoreRaycastLayer = 2;

      static IEnumerable<(Collider collider, float distance)> Hits( Vector3 origin, Vector3 direction, float maxDistance ){
         if( direction.sqrMagnitude < 1e-12f ) yield break;
         direction = direction.normalized;
         // the rounding of the shape tests grows with the distance from the origin of the world
         float slack = 1e-4f * ( 1f + Mathf.Max( Mathf.Max( Mathf.Abs( origin.x ), Mathf.Abs( origin.y ) ), Mathf.Abs( origin.z ) ) );
         bool broadPhase = float.IsFinite( origin.x ) && float.IsFinite( origin.y ) && float.IsFinite( origin.z ) &&
            float.IsFinite( direction.x ) && float.IsFinite( direction.y ) && float.IsFinite( direction.z );
         // the colliders along the ray in the grid, unless the rounding could reach past the margin of its cells
         IEnumerable<Collider> colliders = broadPhase && slack < 0.5f ? Collider.Along( origin, direction ) : Collider.Made();
         foreach( Collider c in colliders ){
            // the shape first, its world box before it: most colliders lie off the ray, which is found sooner than
            // whether they are live
            if( c.m_Destroyed || c.m_GameObject is null || ( broadPhase && !c.MayHit( origin, direction, slack ) ) ) continue;
            if( !c.RaycastShape( origin, direction, maxDistance, out float distance ) ) continue;
            if( c.IsLive && c.gameObject.layer != k_IgnoreRaycastLayer ) yield return (c, distance);
         }
      }

      // the nearest hit along the ray
      public static bool Raycast( Ray ray, out RaycastHit hitInfo ){
         hitInfo = default;
         bool hit = false;
         float best = float.PositiveInfinity;
         foreach( (Collider collider, float distance) in Hits( ray.origin, ray.direction, float.PositiveInfinity ) ){
            if( distance >= best ) continue;
            best = distance;
            hitInfo = new RaycastHit( collider, ray.GetPoint( distance ), distance );
            hit = true;
         }
         return hit;
      }

      // every collider the ray passes into, each with its nearest hit
      public static RaycastHit[] RaycastAll( Vector3 origin, Vector3 direction ){
         List<RaycastHit> result = new List<RaycastHit>();
         Vector3 unit = direction.normalized;
         foreach( (Collider collider, float distance) in Hits( origin, direction, float.PositiveInfinity ) ){
            result.Add( new RaycastHit( collider, origin + unit * distance, distance ) );
         }
         return result.ToArray();
      }
   }
}
