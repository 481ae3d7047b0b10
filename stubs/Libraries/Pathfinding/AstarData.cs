// Stand-in for the A* Pathfinding Project's AstarData: the graphs of the scene (a removed graph leaves its
// slot empty, so the other graphs keep their indices), the areas (nodes that connections join, across
// graphs through node links, share an area number) and graphs added from saved graph data.
//
// Saved graph data, as DeserializeGraphsAdditive reads it, is UTF-8 JSON: one graph object, an array of
// them or { "graphs": [ ... ] }. A graph object: "type" ("RecastGraph", the default), "name",
// "forcedBoundsCenter", "forcedBoundsSize" and "rotation" ({ "x", "y", "z" }), "cellSize",
// "initialPenalty", "enableNavmeshCutting", and optionally "walkable" (0/1 per cell, row by row, x fastest)
// and "heights" (local height per cell) for the cell grid that the bounds and cell size give.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Pathfinding {
   public class AstarData {
      // how far the first, close search for the nearest node looks
      const float NEAR_SEARCH = 10f;

      public NavGraph[] graphs = Array.Empty<NavGraph>();

      // goes up when graphs are added, removed, scanned or moved: navmesh cuts then cut anew
      internal int version;
      bool m_AreasDirty = true;

      // the first point graph
      public PointGraph pointGraph => graphs.OfType<PointGraph>().FirstOrDefault();

      public NavGraph AddGraph( Type type ){
         NavGraph graph = (NavGraph)Activator.CreateInstance( type );
         Add( graph );
         return graph;
      }

      void Add( NavGraph graph ){
         int slot = Array.IndexOf( graphs, null );
         if( slot < 0 ){
            slot = graphs.Length;
            Array.Resize( ref graphs, slot + 1 );
         }
         graphs[slot] = graph;
         graph.graphIndex = (uint)slot;
         graph.data = this;
         version++;
         m_AreasDirty = true;
      }

      public int GetGraphIndex( NavGraph graph ) => graph == null ? -1 : Array.IndexOf( graphs, graph );

      public bool RemoveGraph( NavGraph graph ){
         int slot = GetGraphIndex( graph );
         if( slot < 0 ) return false;
         graphs[slot] = null;
         graph.data = null;
         // connections into the removed graph go with it
         foreach( NavGraph other in graphs ){
            if( other == null ) continue;
            foreach( List<Edge> edges in other.links.Values ) edges.RemoveAll( e => e.to.graph == graph );
            other.localAreasDirty = true;
         }
         version++;
         m_AreasDirty = true;
         return true;
      }

      public void DeserializeGraphsAdditive( byte[] bytes ){
         if( bytes == null || bytes.Length == 0 ) throw new ArgumentException( "No graph data to load" );
         JToken root = JToken.Parse( Encoding.UTF8.GetString( bytes ) );
         IEnumerable<JToken> items = root is JArray array ? array : root["graphs"] is JArray list ? list : new[]{ root };
         foreach( JToken item in items ){
            string type = (string)item["type"] ?? nameof( RecastGraph );
            if( type != nameof( RecastGraph ) ) throw new ArgumentException( "Unsupported graph type " + type );
            RecastGraph graph = new RecastGraph();
            graph.name = (string)item["name"] ?? graph.name;
            graph.forcedBoundsCenter = ReadVector( item["forcedBoundsCenter"], graph.forcedBoundsCenter );
            graph.forcedBoundsSize = ReadVector( item["forcedBoundsSize"], graph.forcedBoundsSize );
            graph.rotation = ReadVector( item["rotation"], graph.rotation );
            graph.cellSize = (float?)item["cellSize"] ?? graph.cellSize;
            graph.initialPenalty = (uint?)item["initialPenalty"] ?? graph.initialPenalty;
            graph.enableNavmeshCutting = (bool?)item["enableNavmeshCutting"] ?? graph.enableNavmeshCutting;
            bool[] walkable = item["walkable"] is JArray w ? w.Select( v => (int)v != 0 ).ToArray() : null;
            float[] heights = item["heights"] is JArray h ? h.Select( v => (float)v ).ToArray() : null;
            graph.Load( walkable, heights );
            Add( graph );
         }
      }

      static Vector3 ReadVector( JToken token, Vector3 fallback ){
         if( token == null ) return fallback;
         return new Vector3( (float?)token["x"] ?? 0f, (float?)token["y"] ?? 0f, (float?)token["z"] ?? 0f );
      }

      internal void OnGraphScanned( NavGraph graph ){
         graph.localAreasDirty = true;
         version++;
         m_AreasDirty = true;
      }

      internal void OnGraphMoved( NavGraph graph ){
         version++;
      }

      // ---------------- connections made by node links ----------------

      internal void Connect( NodeRef from, NodeRef to, uint cost ){
         if( !from.graph.links.TryGetValue( from.index, out List<Edge> edges ) ){
            edges = new List<Edge>();
            from.graph.links[from.index] = edges;
         }
         edges.Add( new Edge( to, cost ) );
         if( from.graph == to.graph ) from.graph.localAreasDirty = true;
         m_AreasDirty = true;
      }

      internal void Disconnect( NodeRef from, NodeRef to ){
         if( from.graph.data != this || !from.graph.links.TryGetValue( from.index, out List<Edge> edges ) ) return;
         edges.RemoveAll( e => e.to.Equals( to ) );
         if( edges.Count == 0 ) from.graph.links.Remove( from.index );
         from.graph.localAreasDirty = true;
         m_AreasDirty = true;
      }

      // ---------------- areas ----------------

      internal uint GetArea( NavGraph graph, int node ){
         EnsureAreas();
         if( node < 0 || node >= graph.localArea.Length ) return 0;
         return graph.globalArea[graph.localArea[node]];
      }

      void EnsureAreas(){
         bool changed = m_AreasDirty;
         foreach( NavGraph graph in graphs ){
            if( graph == null || !graph.localAreasDirty && graph.localArea.Length == graph.NodeCount ) continue;
            graph.ComputeLocalAreas();
            changed = true;
         }
         if( !changed ) return;

         // the graphs' own parts (numbered one after the other), joined where links connect them
         int total = 0;
         foreach( NavGraph graph in graphs ){
            if( graph == null ) continue;
            graph.areaOffset = total;
            total += graph.localAreaCount;
         }
         int[] parent = new int[total + 1];
         for( int i = 0; i <= total; i++ ) parent[i] = i;
         int Find( int i ){
            int root = i;
            while( parent[root] != root ) root = parent[root];
            while( parent[i] != root ){
               int next = parent[i];
               parent[i] = root;
               i = next;
            }
            return root;
         }
         foreach( NavGraph graph in graphs ){
            if( graph == null ) continue;
            foreach( KeyValuePair<int, List<Edge>> pair in graph.links ){
               int a = graph.localArea[pair.Key];
               if( a == 0 ) continue;
               foreach( Edge e in pair.Value ){
                  NavGraph other = e.to.graph;
                  if( other.data != this || e.to.index >= other.localArea.Length ) continue;
                  int b = other.localArea[e.to.index];
                  if( b == 0 ) continue;
                  int ra = Find( graph.areaOffset + a ), rb = Find( other.areaOffset + b );
                  if( ra != rb ) parent[ra] = rb;
               }
            }
         }
         uint[] numbers = new uint[total + 1];
         uint next = 0;
         foreach( NavGraph graph in graphs ){
            if( graph == null ) continue;
            graph.globalArea = new uint[graph.localAreaCount + 1];
            for( int local = 1; local <= graph.localAreaCount; local++ ){
               int root = Find( graph.areaOffset + local );
               if( numbers[root] == 0 ) numbers[root] = ++next;
               graph.globalArea[local] = numbers[root];
            }
         }
         m_AreasDirty = false;
      }

      // ---------------- nearest node ----------------

      internal NNInfo GetNearest( Vector3 position, NNConstraint constraint, float maxDistance ){
         constraint ??= NNConstraint.None;
         float limit = constraint.constrainDistance ? maxDistance : float.PositiveInfinity;
         GraphNode best = null;
         Vector3 bestPosition = Vector3.zero;
         float bestSqr = float.PositiveInfinity;
         // first close by only, so that a graph far from the point is then searched no farther than the
         // node already found
         for( int pass = 0; pass < 2; pass++ ){
            foreach( NavGraph graph in graphs ){
               if( graph == null || !constraint.graphMask.Contains( graph.graphIndex ) ) continue;
               float graphLimit = Math.Min( pass == 0 ? Math.Min( limit, NEAR_SEARCH ) : limit, (float)Math.Sqrt( bestSqr ) );
               if( !graph.FindNearest( position, node => constraint.Suitable( graph, node ), graphLimit, out int found, out Vector3 clamped ) ) continue;
               float sqr = ( clamped - position ).sqrMagnitude;
               if( sqr < bestSqr || best == null ){
                  bestSqr = sqr;
                  best = graph.Node( found );
                  bestPosition = clamped;
               }
            }
         }
         return new NNInfo( best, bestPosition );
      }
   }
}
