// Stand-in for the A* Pathfinding Project's paths: an ABPath goes from a start point to an end point. It
// starts at the node nearest the start and searches (A*, costs in thousandths of a world unit plus node
// penalties, straight-line heuristic) through every connection, across graphs where node links join them,
// to the node nearest the end. Where the end cannot be reached the path fails, or, with calculatePartial,
// ends at the reached node nearest the end. AstarPath computes queued paths on the frame loop and then
// calls their callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
   public delegate void OnPathDelegate( Path p );

   public abstract class Path {
      static ushort s_NextPathID;
      static int s_Search;

      public readonly ushort pathID;
      public bool error;
      public string errorLog = "";
      // the nodes the path goes through
      public List<GraphNode> path = new List<GraphNode>();
      // the points to walk, in the world
      public List<Vector3> vectorPath = new List<Vector3>();
      public NNConstraint nnConstraint = new NNConstraint();

      internal OnPathDelegate callback;

      protected Path(){
         unchecked {
            if( ++s_NextPathID == 0 ) s_NextPathID = 1;
         }
         pathID = s_NextPathID;
      }

      internal abstract void Calculate( AstarData data, float maxNearestNodeDistance );

      protected void Fail( string message ){
         error = true;
         errorLog = message;
         path.Clear();
         vectorPath.Clear();
      }

      // A* from start towards end; the node list is empty when the end was not reached and no partial
      // path is wanted
      private protected static List<NodeRef> Search( AstarData data, NodeRef start, NodeRef end, Vector3 endPoint, bool partial ){
         int search = ++s_Search;
         foreach( NavGraph graph in data.graphs ) graph?.EnsureSearchScratch();
         PriorityQueue<NodeRef, long> open = new PriorityQueue<NodeRef, long>();
         List<Edge> edges = new List<Edge>();
         Visit( start, 0, default, search );
         open.Enqueue( start, Heuristic( start, endPoint ) );
         NodeRef closest = start;
         long closestH = Heuristic( start, endPoint );
         bool reached = false;
         while( open.TryDequeue( out NodeRef node, out _ ) ){
            NavGraph g = node.graph;
            if( g.searchClosed[node.index] == search ) continue;
            g.searchClosed[node.index] = search;
            if( node.Equals( end ) ){
               reached = true;
               break;
            }
            long h = Heuristic( node, endPoint );
            if( h < closestH ){
               closestH = h;
               closest = node;
            }
            long cost = g.searchCost[node.index];
            g.GetConnections( node.index, edges );
            foreach( Edge e in edges ){
               NodeRef next = e.to;
               if( !next.IsValid ) continue;
               NavGraph ng = next.graph;
               if( ng.searchClosed[next.index] == search ) continue;
               long nextCost = cost + e.cost + ng.GetPenalty( next.index );
               if( ng.searchSeen[next.index] == search && ng.searchCost[next.index] <= nextCost ) continue;
               Visit( next, nextCost, node, search );
               open.Enqueue( next, nextCost + Heuristic( next, endPoint ) );
            }
         }
         List<NodeRef> result = new List<NodeRef>();
         if( !reached && !partial ) return result;
         for( NodeRef n = reached ? end : closest; n.graph != null; n = n.graph.searchParent[n.index] ) result.Add( n );
         result.Reverse();
         return result;
      }

      static void Visit( NodeRef node, long cost, NodeRef parent, int search ){
         NavGraph g = node.graph;
         g.searchSeen[node.index] = search;
         g.searchCost[node.index] = cost;
         g.searchParent[node.index] = parent;
      }

      static long Heuristic( NodeRef node, Vector3 target ) => (long)( ( node.Position - target ).magnitude * 1000f );
   }

   public class ABPath : Path {
      public Vector3 originalStartPoint;
      public Vector3 originalEndPoint;
      public Vector3 startPoint;
      public Vector3 endPoint;
      public GraphNode startNode;
      public GraphNode endNode;
      // when the end cannot be reached, go to the reachable node nearest to it instead of failing
      public bool calculatePartial;

      public static ABPath Construct( Vector3 start, Vector3 end, OnPathDelegate callback = null ){
         ABPath p = new ABPath();
         p.Setup( start, end, callback );
         return p;
      }

      protected void Setup( Vector3 start, Vector3 end, OnPathDelegate callback ){
         originalStartPoint = start;
         originalEndPoint = end;
         this.callback = callback;
      }

      internal override void Calculate( AstarData data, float maxNearestNodeDistance ){
         NNInfo startInfo = data.GetNearest( originalStartPoint, nnConstraint, maxNearestNodeDistance );
         if( startInfo.node == null ){
            Fail( "Couldn't find a node close to the start point" );
            return;
         }
         NNInfo endInfo = data.GetNearest( originalEndPoint, nnConstraint, maxNearestNodeDistance );
         if( endInfo.node == null ){
            Fail( "Couldn't find a node close to the end point" );
            return;
         }
         startNode = startInfo.node;
         endNode = endInfo.node;
         startPoint = startInfo.position;
         endPoint = endInfo.position;
         if( !calculatePartial && startNode.Area != endNode.Area ){
            Fail( "The node closest to the end point could not be reached from the start node (they are in different areas)" );
            return;
         }
         List<NodeRef> nodes = Search( data, startNode.Ref, endNode.Ref, endPoint, calculatePartial );
         if( nodes.Count == 0 ){
            Fail( "Searched all reachable nodes, but could not find the target" );
            return;
         }
         NodeRef last = nodes[nodes.Count - 1];
         if( !last.Equals( endNode.Ref ) ){
            // partial: the path ends at the reached node nearest the end
            endNode = last.graph.Node( last.index );
            endPoint = endNode.ClosestPointOnNode( originalEndPoint );
         }
         path.Clear();
         vectorPath.Clear();
         foreach( NodeRef n in nodes ){
            path.Add( n.graph.Node( n.index ) );
            vectorPath.Add( n.Position );
         }
      }
   }

   // the path of an expedition, which may end partway where its goal lies beyond what can be reached
   public class ExpeditionABPath : ABPath {
      public static new ExpeditionABPath Construct( Vector3 start, Vector3 end, OnPathDelegate callback = null ){
         ExpeditionABPath p = new ExpeditionABPath();
         p.Setup( start, end, callback );
         return p;
      }
   }
}
