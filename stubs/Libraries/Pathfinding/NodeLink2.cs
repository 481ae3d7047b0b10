// Stand-in for the A* Pathfinding Project's node links: a NodeLink2 joins the graph nodes nearest its start
// (its own position) and its end (the end transform) with a connection of its own, through two nodes in
// the point graph (made when missing). The link's connection costs its length times costFactor and runs
// one way when oneWay is set. NodeLink2Custom joins a node of one set of graphs to a node of another. Links
// are (re)made when enabled, after scans and graph updates, and when asked to (Apply); disabling or
// destroying the link removes them.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
   // a component that the pathfinding system tells about scans and graph updates
   public abstract class GraphModifier : MonoBehaviour {
      static readonly List<GraphModifier> s_Active = new List<GraphModifier>();

      protected virtual void OnEnable(){
         if( !s_Active.Contains( this ) ) s_Active.Add( this );
      }

      protected virtual void OnDisable(){
         s_Active.Remove( this );
      }

      public virtual void OnPostScan(){ }

      public virtual void OnGraphsPostUpdate(){ }

      internal static void TriggerPostScan(){
         foreach( GraphModifier modifier in s_Active.ToArray() ) modifier.OnPostScan();
      }

      internal static void TriggerPostUpdate(){
         foreach( GraphModifier modifier in s_Active.ToArray() ) modifier.OnGraphsPostUpdate();
      }
   }

   public class NodeLink2 : GraphModifier {
      static readonly Dictionary<NodeRef, NodeLink2> s_ByNode = new Dictionary<NodeRef, NodeLink2>();

      public Transform end;
      public float costFactor = 1f;
      public bool oneWay;
      // the graphs whose nodes the link joins
      public GraphMask graphsToAffect = GraphMask.everything;

      NodeRef m_StartNode, m_EndNode, m_Connected1, m_Connected2;
      PointGraph m_PointGraph;

      // the link that a node of the point graph belongs to, if any
      public static NodeLink2 GetNodeLink( GraphNode node ) => node != null && s_ByNode.TryGetValue( node.Ref, out NodeLink2 link ) ? link : null;

      // the graphs the end joins
      protected virtual GraphMask EndGraphs => graphsToAffect;

      protected override void OnEnable(){
         base.OnEnable();
         if( AstarPath.active != null ) AstarPath.active.AddWorkItem( new AstarWorkItem( _ => Apply( true ) ) );
      }

      protected override void OnDisable(){
         base.OnDisable();
         RemoveConnections();
      }

      void OnDestroy(){
         RemoveConnections();
      }

      public override void OnPostScan() => Apply( true );

      public override void OnGraphsPostUpdate() => Apply( true );

      // makes the link's connections anew where the link and the graphs are now
      public void Apply( bool forceNewCheck ){
         RemoveConnections();
         if( !isActiveAndEnabled || end == null || AstarPath.active == null ) return;
         AstarData data = AstarPath.active.data;
         NNConstraint startConstraint = new NNConstraint{ graphMask = graphsToAffect, constrainDistance = false };
         NNConstraint endConstraint = new NNConstraint{ graphMask = EndGraphs, constrainDistance = false };
         if( !NearestOnGraphs( data, transform.position, startConstraint, out m_Connected1 ) || !NearestOnGraphs( data, end.position, endConstraint, out m_Connected2 ) ) return;
         m_PointGraph = data.pointGraph ?? (PointGraph)data.AddGraph( typeof( PointGraph ) );
         m_StartNode = new NodeRef( m_PointGraph, m_PointGraph.AddNode( transform.position ) );
         m_EndNode = new NodeRef( m_PointGraph, m_PointGraph.AddNode( end.position ) );
         s_ByNode[m_StartNode] = this;
         s_ByNode[m_EndNode] = this;
         uint linkCost = Cost( transform.position, end.position, costFactor );
         data.Connect( m_StartNode, m_EndNode, linkCost );
         if( !oneWay ) data.Connect( m_EndNode, m_StartNode, linkCost );
         uint startCost = Cost( transform.position, m_Connected1.Position, 1f );
         data.Connect( m_StartNode, m_Connected1, startCost );
         data.Connect( m_Connected1, m_StartNode, startCost );
         uint endCost = Cost( end.position, m_Connected2.Position, 1f );
         data.Connect( m_EndNode, m_Connected2, endCost );
         data.Connect( m_Connected2, m_EndNode, endCost );
      }

      // the nearest node of the link's graphs, the point graph left out
      static bool NearestOnGraphs( AstarData data, Vector3 position, NNConstraint constraint, out NodeRef node ){
         node = default;
         float bestSqr = float.PositiveInfinity;
         foreach( NavGraph graph in data.graphs ){
            if( graph == null || graph is PointGraph || !constraint.graphMask.Contains( graph.graphIndex ) ) continue;
            if( !graph.FindNearest( position, n => constraint.Suitable( graph, n ), float.PositiveInfinity, out int found, out Vector3 clamped ) ) continue;
            float sqr = ( clamped - position ).sqrMagnitude;
            if( sqr < bestSqr ){
               bestSqr = sqr;
               node = new NodeRef( graph, found );
            }
         }
         return node.graph != null;
      }

      static uint Cost( Vector3 a, Vector3 b, float factor ) => (uint)Mathf.RoundToInt( ( a - b ).magnitude * factor * 1000f );

      void RemoveConnections(){
         if( m_PointGraph == null ) return;
         AstarData data = m_PointGraph.data;
         if( data != null ){
            data.Disconnect( m_Connected1, m_StartNode );
            data.Disconnect( m_Connected2, m_EndNode );
         }
         s_ByNode.Remove( m_StartNode );
         s_ByNode.Remove( m_EndNode );
         m_PointGraph.RemoveNode( m_StartNode.index );
         m_PointGraph.RemoveNode( m_EndNode.index );
         m_PointGraph = null;
      }
   }

   // a link whose end joins other graphs than its start
   public class NodeLink2Custom : NodeLink2 {
      public GraphMask endGraphsToAffect = GraphMask.everything;

      protected override GraphMask EndGraphs => endGraphsToAffect;
   }
}
