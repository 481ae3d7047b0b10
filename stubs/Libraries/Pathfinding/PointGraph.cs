// Stand-in for the A* Pathfinding Project's PointGraph: free-standing nodes at given points. Node links
// (NodeLink2) put their two end nodes here and connect them to each other and to the graphs they join.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
   /// <summary>
   /// Keeps point nodes in parallel lists by index; RemoveNode marks a node dead, drops its links
   /// and frees its index for the next AddNode, while FindNearest returns the nearest accepted node
   /// within maxDistance, with the lowest index winning ties.
   /// </summary>
   public class PointGraph : NavGraph {
      readonly List<Vector3> m_Positions = new List<Vector3>();
      readonly List<bool> m_Alive = new List<bool>();
      readonly List<uint> m_Penalties = new List<uint>();
      readonly Stack<int> m_Free = new Stack<int>();

      internal override int NodeCount => m_Positions.Count;
      internal override bool IsTraversable( int node ) => m_Alive[node];
      internal override Vector3 NodePosition( int node ) => m_Positions[node];
      internal override uint GetPenalty( int node ) => m_Penalties[node];
      internal override void SetPenalty( int node, uint penalty ){ m_Penalties[node] = penalty; }
      internal override Vector3 ClosestPointOnNode( int node, Vector3 p ) => m_Positions[node];

      // a point node has no connections but those that links gave it
      internal override void GetOwnConnections( int node, List<Edge> result ){ }

      internal override bool FindNearest( Vector3 p, Func<int, bool> accept, float maxDistance, out int node, out Vector3 clamped ){
         node = -1;
         clamped = Vector3.zero;
         float bestSqr = maxDistance * maxDistance;
         for( int i = 0; i < m_Positions.Count; i++ ){
            if( !accept( i ) ) continue;
            float sqr = ( m_Positions[i] - p ).sqrMagnitude;
            if( sqr < bestSqr || node < 0 && sqr <= bestSqr ){
               bestSqr = sqr;
               node = i;
               clamped = m_Positions[i];
            }
         }
         return node >= 0;
      }

      internal int AddNode( Vector3 position ){
         int node;
         if( m_Free.Count > 0 ){
            node = m_Free.Pop();
            m_Positions[node] = position;
            m_Alive[node] = true;
            m_Penalties[node] = initialPenalty;
         } else {
            node = m_Positions.Count;
            m_Positions.Add( position );
            m_Alive.Add( true );
            m_Penalties.Add( initialPenalty );
         }
         localAreasDirty = true;
         return node;
      }

      internal void RemoveNode( int node ){
         if( !m_Alive[node] ) return;
         m_Alive[node] = false;
         links.Remove( node );
         m_Free.Push( node );
         localAreasDirty = true;
      }
   }
}
