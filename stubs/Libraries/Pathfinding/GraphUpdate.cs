// Stand-in for the A* Pathfinding Project's graph updates: a GraphUpdateObject asks AstarPath to rebuild the
// cells of the graphs in its constraint's mask within its bounds from the terrain; a GraphUpdateScene
// changes the penalty (and, with modifyWalkability, makes them unwalkable) of the cells inside its polygon
// (points in the object's space) when it starts.
using UnityEngine;

namespace Pathfinding {
   public class GraphUpdateObject {
      public Bounds bounds;
      public NNConstraint nnConstraint = NNConstraint.None;

      public GraphUpdateObject( Bounds b ){
         bounds = b;
      }
   }

   public class GraphUpdateScene : MonoBehaviour {
      public Vector3[] points;
      public bool updatePhysics;
      public bool updateErosion = true;
      public bool convex = true;
      public bool applyOnStart = true;
      public bool applyOnScan = true;
      public bool modifyWalkability;
      public int penaltyDelta;
      public bool modifyTag;

      void Start(){
         if( applyOnStart ) Apply();
      }

      void Apply(){
         if( AstarPath.active == null || points == null || points.Length < 3 ) return;
         Vector2[] poly = new Vector2[points.Length];
         for( int i = 0; i < points.Length; i++ ){
            Vector3 p = transform.TransformPoint( points[i] );
            poly[i] = new Vector2( p.x, p.z );
         }
         foreach( NavGraph navGraph in AstarPath.active.data.graphs ){
            if( navGraph is not RecastGraph graph ) continue;
            for( int n = 0; n < graph.NodeCount; n++ ){
               Vector3 position = graph.NodePosition( n );
               if( !Inside( poly, position.x, position.z ) ) continue;
               graph.penalties[n] = (uint)Mathf.Max( 0, (int)graph.penalties[n] + penaltyDelta );
               if( modifyWalkability ){
                  graph.walkable[n] = false;
                  graph.localAreasDirty = true;
               }
            }
         }
      }

      static bool Inside( Vector2[] poly, float px, float pz ){
         bool inside = false;
         for( int i = 0, j = poly.Length - 1; i < poly.Length; j = i++ ){
            if( ( poly[i].y > pz ) != ( poly[j].y > pz ) && px < ( poly[j].x - poly[i].x ) * ( pz - poly[i].y ) / ( poly[j].y - poly[i].y ) + poly[i].x ) inside = !inside;
         }
         return inside;
      }
   }
}
