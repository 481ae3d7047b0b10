// Stand-in for the A* Pathfinding Project's Seeker and path modifiers: PostProcess turns a found path into
// the points to walk. The first and last points go to the exact start and end (on their nodes); then the
// modifiers on the seeker's object run in the library's order: the FunnelModifier pulls the path straight
// wherever the graph is open between points (splitAtEveryPortal adds a point at every cell the straight
// parts cross, at that cell's height), and the RaycastModifier (with useGraphRaycasting) drops every point
// that the graph lets the walker skip; how far it looks ahead follows its quality. Points on node links are
// always kept.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
   internal struct PathPoint {
      public Vector3 position;
      public NavGraph graph;

      public PathPoint( Vector3 position, NavGraph graph ){
         this.position = position;
         this.graph = graph;
      }
   }

   public abstract class MonoModifier : MonoBehaviour {
      // modifiers run from the lowest order up
      internal abstract int Order { get; }
      internal abstract void Apply( List<PathPoint> points );

      // drops points while the graph is open from the last kept point to a later one, looking at most
      // lookAhead points beyond the next
      internal static void Straighten( List<PathPoint> points, int lookAhead ){
         if( points.Count < 3 ) return;
         List<PathPoint> result = new List<PathPoint>{ points[0] };
         int i = 0;
         while( i < points.Count - 1 ){
            int next = i + 1;
            if( points[i].graph is RecastGraph graph ){
               for( int k = i + 2; k < points.Count && k - i - 1 <= lookAhead; k++ ){
                  if( points[k - 1].graph != graph || points[k].graph != graph || !graph.Linecast( points[i].position, points[k].position ) ) break;
                  next = k;
               }
            }
            result.Add( points[next] );
            i = next;
         }
         points.Clear();
         points.AddRange( result );
      }
   }

   public class FunnelModifier : MonoModifier {
      public bool unwrap = true;
      public bool splitAtEveryPortal;

      internal override int Order => 10;

      internal override void Apply( List<PathPoint> points ){
         Straighten( points, int.MaxValue );
         if( !splitAtEveryPortal ) return;
         List<PathPoint> result = new List<PathPoint>();
         for( int i = 0; i < points.Count; i++ ){
            result.Add( points[i] );
            if( i + 1 >= points.Count || points[i].graph is not RecastGraph graph || points[i + 1].graph != graph ) continue;
            Vector3 a = points[i].position, b = points[i + 1].position;
            int steps = Mathf.CeilToInt( Vector3.Distance( new Vector3( a.x, 0, a.z ), new Vector3( b.x, 0, b.z ) ) / graph.cell );
            for( int s = 1; s < steps; s++ ){
               Vector3 p = Vector3.Lerp( a, b, s / (float)steps );
               graph.LocalCell( graph.graphTransform.InverseTransform( p ), out int x, out int z );
               p.y = graph.NodePosition( z * graph.width + x ).y;
               result.Add( new PathPoint( p, graph ) );
            }
         }
         points.Clear();
         points.AddRange( result );
      }
   }

   public class RaycastModifier : MonoModifier {
      public enum Quality { Low, Medium, High, Highest }

      // the graph decides what can be skipped
      public bool useGraphRaycasting;
      // physics raycasts: there is no physics scene to hit here, so nothing is dropped by them
      public bool useRaycasting = true;
      public Quality quality = Quality.Medium;

      internal override int Order => 40;

      internal override void Apply( List<PathPoint> points ){
         if( !useGraphRaycasting ) return;
         int lookAhead = quality switch {
            Quality.Low => 1,
            Quality.Medium => 8,
            _ => int.MaxValue
         };
         Straighten( points, lookAhead );
      }
   }

   public class Seeker : MonoBehaviour {
      public GraphMask graphMask = GraphMask.everything;

      public void PostProcess( Path p ){
         if( p == null || p.error || p.path.Count == 0 ) return;
         List<PathPoint> points = new List<PathPoint>();
         foreach( GraphNode node in p.path ) points.Add( new PathPoint( node.graph.NodePosition( node.index ), node.graph ) );
         if( p is ABPath ab ){
            GraphNode first = p.path[0], last = p.path[p.path.Count - 1];
            PathPoint start = new PathPoint( first.ClosestPointOnNode( ab.originalStartPoint ), first.graph );
            PathPoint end = new PathPoint( last.ClosestPointOnNode( ab.originalEndPoint ), last.graph );
            if( points.Count == 1 ){
               points[0] = start;
               points.Add( end );
            } else {
               points[0] = start;
               points[points.Count - 1] = end;
            }
         }
         List<MonoModifier> modifiers = new List<MonoModifier>( GetComponents<MonoModifier>() );
         modifiers.Sort( ( a, b ) => a.Order.CompareTo( b.Order ) );
         foreach( MonoModifier modifier in modifiers ){
            if( modifier.enabled ) modifier.Apply( points );
         }
         p.vectorPath.Clear();
         foreach( PathPoint point in points ) p.vectorPath.Add( point.position );
      }
   }
}
