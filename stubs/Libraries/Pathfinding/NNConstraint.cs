// Stand-in for the A* Pathfinding Project's nearest-node queries: which graphs a query looks at (GraphMask,
// one bit per graph index), what a found node must satisfy (NNConstraint: walkable, in a given area,
// within the maximum distance) and what a query returns (NNInfo, NNInfoInternal).
using System;
using UnityEngine;

namespace Pathfinding {
   public struct GraphMask : IEquatable<GraphMask> {
      readonly int m_Value;

      GraphMask( int value ){
         m_Value = value;
      }

      public static GraphMask everything => new GraphMask( -1 );

      // a mask has 32 bits: graphs from index 32 on are in no mask but everything
      public static GraphMask FromGraph( NavGraph graph ) => graph == null || graph.graphIndex >= 32 ? new GraphMask( 0 ) : new GraphMask( 1 << (int)graph.graphIndex );

      // the first graph of that name; no such graph gives an empty mask
      public static GraphMask FromGraphName( string graphName ){
         NavGraph[] graphs = AstarPath.active != null ? AstarPath.active.data.graphs : Array.Empty<NavGraph>();
         foreach( NavGraph graph in graphs ){
            if( graph != null && graph.name == graphName ) return FromGraph( graph );
         }
         return new GraphMask( 0 );
      }

      internal bool Contains( uint graphIndex ) => graphIndex < 32 ? ( m_Value >> (int)graphIndex & 1 ) != 0 : m_Value == -1;

      public static GraphMask operator |( GraphMask lhs, GraphMask rhs ) => new GraphMask( lhs.m_Value | rhs.m_Value );

      public bool Equals( GraphMask other ) => m_Value == other.m_Value;
      public override bool Equals( object other ) => other is GraphMask mask && Equals( mask );
      public override int GetHashCode() => m_Value;
   }

   public class NNConstraint {
      public GraphMask graphMask = GraphMask.everything;
      // only nodes of this area
      public bool constrainArea;
      public int area = -1;
      // only nodes within AstarPath.maxNearestNodeDistance
      public bool constrainDistance = true;

      // walkable nodes near enough
      public static NNConstraint Walkable => new NNConstraint();

      // any node at any distance
      public static NNConstraint None => new NNConstraint { constrainDistance = false };

      // a navmesh has no nodes where nothing can walk (unwalkable ground, cut away), so only
      // traversable nodes are ever found
      internal bool Suitable( NavGraph graph, int node ){
         if( !graph.IsTraversable( node ) ) return false;
         if( constrainArea && area >= 0 && graph.data.GetArea( graph, node ) != (uint)area ) return false;
         return true;
      }
   }

   public readonly struct NNInfo {
      public readonly GraphNode node;
      // the closest point on the node
      public readonly Vector3 position;

      internal NNInfo( GraphNode node, Vector3 position ){
         this.node = node;
         this.position = position;
      }
   }

   public struct NNInfoInternal {
      public GraphNode node;
      public Vector3 clampedPosition;
   }
}
