// Stand-in for the A* Pathfinding Project's graphs and nodes: a graph is a set of nodes with positions,
// penalties and connections (its own, plus those that node links add between graphs); a node is handed out
// as a GraphNode that names its graph and index. Nodes joined by connections share an area.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
   // a node as stored by its graph
   internal readonly struct NodeRef : IEquatable<NodeRef> {
      public readonly NavGraph graph;
      public readonly int index;

      public NodeRef( NavGraph graph, int index ){
         this.graph = graph;
         this.index = index;
      }

      public bool IsValid => graph != null && graph.data != null && index < graph.NodeCount && graph.IsTraversable( index );
      public Vector3 Position => graph.NodePosition( index );

      public bool Equals( NodeRef other ) => graph == other.graph && index == other.index;
      public override bool Equals( object other ) => other is NodeRef node && Equals( node );
      public override int GetHashCode() => ( graph?.id ?? 0 ) * 16777619 ^ index;
   }

   // a connection to another node; the cost is in thousandths of a world unit (plus the target's penalty
   // when it is taken)
   internal readonly struct Edge {
      public readonly NodeRef to;
      public readonly uint cost;

      public Edge( NodeRef to, uint cost ){
         this.to = to;
         this.cost = cost;
      }
   }

   public class GraphNode : IEquatable<GraphNode> {
      internal readonly NavGraph graph;
      internal readonly int index;

      internal GraphNode( NavGraph graph, int index ){
         this.graph = graph;
         this.index = index;
      }

      public NavGraph Graph => graph;

      // nodes with the same area are connected; 0: the node lies in no area (it is gone)
      public uint Area => graph.data == null ? 0 : graph.data.GetArea( graph, index );

      // added to the cost of every move onto this node
      public uint Penalty {
         get => graph.GetPenalty( index );
         set => graph.SetPenalty( index, value );
      }

      public Vector3 ClosestPointOnNode( Vector3 p ) => graph.ClosestPointOnNode( index, p );

      internal NodeRef Ref => new NodeRef( graph, index );

      public bool Equals( GraphNode other ) => other is not null && graph == other.graph && index == other.index;
      public override bool Equals( object other ) => other is GraphNode node && Equals( node );
      public override int GetHashCode() => Ref.GetHashCode();
      public static bool operator ==( GraphNode lhs, GraphNode rhs ) => lhs is null ? rhs is null : lhs.Equals( rhs );
      public static bool operator !=( GraphNode lhs, GraphNode rhs ) => !( lhs == rhs );
   }

   public abstract class NavGraph {
      static int s_NextId;

      public string name;
      // the graph's slot in AstarData.graphs
      public uint graphIndex;
      // the penalty every node starts with
      public uint initialPenalty;

      internal readonly int id = ++s_NextId;
      // the data that holds the graph; null once it was removed
      internal AstarData data;

      // connections that node links added, from a node of this graph (to this or another graph)
      internal readonly Dictionary<int, List<Edge>> links = new Dictionary<int, List<Edge>>();

      // connected parts of this graph alone (0: untraversable), numbered from 1
      internal int[] localArea = Array.Empty<int>();
      internal int localAreaCount;
      internal bool localAreasDirty = true;
      // the area of each part (index: local area), and where the graph's parts start among all graphs' parts
      internal uint[] globalArea = { 0 };
      internal int areaOffset;

      // scratch of the path search
      internal int[] searchSeen = Array.Empty<int>();
      internal int[] searchClosed = Array.Empty<int>();
      internal long[] searchCost = Array.Empty<long>();
      internal NodeRef[] searchParent = Array.Empty<NodeRef>();

      internal abstract int NodeCount { get; }
      internal abstract bool IsTraversable( int node );
      internal abstract Vector3 NodePosition( int node );
      internal abstract uint GetPenalty( int node );
      internal abstract void SetPenalty( int node, uint penalty );
      internal abstract Vector3 ClosestPointOnNode( int node, Vector3 p );
      // the graph's own connections from a traversable node to traversable nodes
      internal abstract void GetOwnConnections( int node, List<Edge> result );
      // the nearest node that the filter accepts, no farther than maxDistance
      internal abstract bool FindNearest( Vector3 p, Func<int, bool> accept, float maxDistance, out int node, out Vector3 clamped );

      internal GraphNode Node( int node ) => new GraphNode( this, node );

      internal void GetConnections( int node, List<Edge> result ){
         result.Clear();
         GetOwnConnections( node, result );
         if( links.TryGetValue( node, out List<Edge> linked ) ) result.AddRange( linked );
      }

      public virtual NNInfoInternal GetNearest( Vector3 position, NNConstraint constraint ){
         constraint ??= NNConstraint.None;
         if( data == null || !FindNearest( position, node => constraint.Suitable( this, node ), float.PositiveInfinity, out int found, out Vector3 clamped ) ) return new NNInfoInternal();
         return new NNInfoInternal{ node = Node( found ), clampedPosition = clamped };
      }

      internal void EnsureSearchScratch(){
         int count = NodeCount;
         if( searchSeen.Length >= count ) return;
         int size = Math.Max( count, searchSeen.Length * 2 );
         Array.Resize( ref searchSeen, size );
         Array.Resize( ref searchClosed, size );
         Array.Resize( ref searchCost, size );
         Array.Resize( ref searchParent, size );
      }

      // flood fills the graph's own connections (and links inside the graph)
      internal virtual void ComputeLocalAreas(){
         int count = NodeCount;
         if( localArea.Length != count ) localArea = new int[count];
         else Array.Clear( localArea, 0, count );
         localAreaCount = 0;
         List<Edge> edges = new List<Edge>();
         Stack<int> open = new Stack<int>();
         for( int start = 0; start < count; start++ ){
            if( localArea[start] != 0 || !IsTraversable( start ) ) continue;
            int area = ++localAreaCount;
            localArea[start] = area;
            open.Push( start );
            while( open.Count > 0 ){
               int node = open.Pop();
               GetConnections( node, edges );
               foreach( Edge e in edges ){
                  if( e.to.graph != this || localArea[e.to.index] != 0 || !IsTraversable( e.to.index ) ) continue;
                  localArea[e.to.index] = area;
                  open.Push( e.to.index );
               }
            }
         }
         localAreasDirty = false;
      }
   }
}

namespace Pathfinding.Util {
   // where a graph lies in the world: its local space (centred on its bounds) to world space
   public class GraphTransform {
      readonly Matrix4x4 m_Matrix;
      readonly Matrix4x4 m_Inverse;

      public GraphTransform( Matrix4x4 matrix ){
         m_Matrix = matrix;
         m_Inverse = matrix.inverse;
      }

      internal Vector3 Transform( Vector3 local ) => m_Matrix.MultiplyPoint3x4( local );
      internal Vector3 InverseTransform( Vector3 world ) => m_Inverse.MultiplyPoint3x4( world );
   }
}
