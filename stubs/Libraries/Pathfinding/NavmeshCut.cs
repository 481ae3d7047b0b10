// Stand-in for the A* Pathfinding Project's navmesh cutting: an enabled NavmeshCut takes away the cells of
// the recast graphs in its graph mask (those with enableNavmeshCutting) that its outline overlaps within its
// height, so no path goes there; disabling or destroying it gives them back. The outline is a rectangle
// (centre, rectangleSize) or, for NavmeshCutCustom, the given outlines, placed by the object's transform
// (with rotation and scale when useRotationAndScale is set, else by its position alone). Cuts follow their
// object: AstarPath's navmesh updates re-cut every cut that moved or changed each frame, or at once on
// ForceUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
   public class NavmeshCut : MonoBehaviour {
      public enum MeshType { Rectangle }

      public MeshType type = MeshType.Rectangle;
      public Vector3 center;
      public Vector2 rectangleSize = new Vector2( 1, 1 );
      public float height = 1;
      public bool useRotationAndScale;
      // also a walkable surface of its own in the real library; here the cut alone
      public bool isDual;
      public GraphMask graphMask = GraphMask.everything;

      // the cells it took away: per graph, the cut counters it raised and the cells
      internal readonly List<(RecastGraph graph, ushort[] counters, List<int> cells)> applied = new List<(RecastGraph, ushort[], List<int>)>();
      internal string state;

      void OnEnable(){
         NavmeshUpdates.Register( this );
      }

      void OnDisable(){
         NavmeshUpdates.Unregister( this );
      }

      // cuts anew at the next navmesh update, whether or not anything changed
      public void ForceUpdate(){
         state = null;
      }

      // the outlines in the cut's own space
      internal virtual IEnumerable<Vector3[]> LocalOutlines(){
         float x = rectangleSize.x * 0.5f, z = rectangleSize.y * 0.5f;
         yield return new[]{
            center + new Vector3( -x, 0, -z ), center + new Vector3( -x, 0, z ),
            center + new Vector3( x, 0, z ), center + new Vector3( x, 0, -z )
         };
      }

      internal virtual string Shape() => type + " " + center + " " + rectangleSize;

      internal Vector3 ToWorld( Vector3 local ) => useRotationAndScale ? transform.TransformPoint( local ) : transform.position + local;

      // what the cut covers now; a change means it has to cut anew
      internal string CurrentState( int dataVersion ) =>
         dataVersion + "|" + transform.position + transform.rotation + transform.lossyScale + "|" + height + useRotationAndScale + graphMask.GetHashCode() + "|" + Shape();

      // the world heights it cuts between
      internal void HeightRange( out float min, out float max ){
         float mid = ToWorld( center ).y;
         float half = height * 0.5f * ( useRotationAndScale ? Math.Abs( transform.lossyScale.y ) : 1f );
         min = mid - half;
         max = mid + half;
      }
   }

   // a cut along outlines given in the cut's own space
   public class NavmeshCutCustom : NavmeshCut {
      Vector3[][] m_Outlines = Array.Empty<Vector3[]>();

      public void SetOutlines( Vector3[][] outlines ){
         m_Outlines = outlines ?? Array.Empty<Vector3[]>();
         ForceUpdate();
      }

      internal override IEnumerable<Vector3[]> LocalOutlines() => m_Outlines;

      internal override string Shape(){
         int hash = 17;
         foreach( Vector3[] outline in m_Outlines ){
            if( outline == null ) continue;
            foreach( Vector3 p in outline ) hash = hash * 31 + p.GetHashCode();
         }
         return "custom " + m_Outlines.Length + " " + hash;
      }
   }

   public class NavmeshUpdates {
      static readonly List<NavmeshCut> s_Cuts = new List<NavmeshCut>();
      static readonly List<NavmeshCut> s_Removed = new List<NavmeshCut>();

      internal AstarPath astar;

      internal static void Register( NavmeshCut cut ){
         s_Removed.Remove( cut );
         if( !s_Cuts.Contains( cut ) ) s_Cuts.Add( cut );
         cut.state = null;
      }

      internal static void Unregister( NavmeshCut cut ){
         s_Cuts.Remove( cut );
         if( !s_Removed.Contains( cut ) ) s_Removed.Add( cut );
      }

      // applies every cut change now
      public void ForceUpdate() => Update();

      internal void Update(){
         foreach( NavmeshCut cut in s_Removed ) Uncut( cut );
         s_Removed.Clear();
         if( astar == null ) return;
         AstarData data = astar.data;
         foreach( NavmeshCut cut in s_Cuts.ToArray() ){
            if( cut == null ) continue;
            string state = cut.CurrentState( data.version );
            if( state == cut.state ) continue;
            Uncut( cut );
            Cut( cut, data );
            cut.state = state;
         }
      }

      static void Uncut( NavmeshCut cut ){
         foreach( (RecastGraph graph, ushort[] counters, List<int> cells) in cut.applied ){
            // a rescanned graph has fresh counters; the old ones are gone with its cells
            if( graph.cuts != counters ) continue;
            foreach( int c in cells ) counters[c]--;
            graph.localAreasDirty = true;
         }
         cut.applied.Clear();
         cut.state = null;
      }

      static void Cut( NavmeshCut cut, AstarData data ){
         List<Vector3[]> worldOutlines = new List<Vector3[]>();
         foreach( Vector3[] outline in cut.LocalOutlines() ){
            if( outline == null || outline.Length < 3 ) continue;
            Vector3[] world = new Vector3[outline.Length];
            for( int i = 0; i < outline.Length; i++ ) world[i] = cut.ToWorld( outline[i] );
            worldOutlines.Add( world );
         }
         if( worldOutlines.Count == 0 ) return;
         cut.HeightRange( out float minY, out float maxY );
         foreach( NavGraph navGraph in data.graphs ){
            if( navGraph is not RecastGraph graph || !graph.enableNavmeshCutting || !cut.graphMask.Contains( graph.graphIndex ) || graph.width == 0 ) continue;
            HashSet<int> covered = new HashSet<int>();
            foreach( Vector3[] world in worldOutlines ) CutOutline( graph, world, minY, maxY, covered );
            if( covered.Count == 0 ) continue;
            List<int> cells = new List<int>( covered );
            foreach( int c in cells ) graph.cuts[c]++;
            graph.localAreasDirty = true;
            cut.applied.Add( (graph, graph.cuts, cells) );
         }
      }

      // the cells of the graph that the outline overlaps (tested at 3x3 points of each cell and at the
      // outline's corners), within the height range
      static void CutOutline( RecastGraph graph, Vector3[] world, float minY, float maxY, HashSet<int> cells ){
         Vector2[] poly = new Vector2[world.Length];
         float x0 = float.MaxValue, z0 = float.MaxValue, x1 = float.MinValue, z1 = float.MinValue;
         float half = graph.width * graph.cell * 0.5f, halfZ = graph.depth * graph.cell * 0.5f;
         for( int i = 0; i < world.Length; i++ ){
            Vector3 local = graph.graphTransform.InverseTransform( world[i] );
            poly[i] = new Vector2( ( local.x + half ) / graph.cell, ( local.z + halfZ ) / graph.cell );
            x0 = Math.Min( x0, poly[i].x );
            z0 = Math.Min( z0, poly[i].y );
            x1 = Math.Max( x1, poly[i].x );
            z1 = Math.Max( z1, poly[i].y );
         }
         int cx0 = Math.Max( 0, (int)Math.Floor( x0 ) ), cz0 = Math.Max( 0, (int)Math.Floor( z0 ) );
         int cx1 = Math.Min( graph.width - 1, (int)Math.Floor( x1 ) ), cz1 = Math.Min( graph.depth - 1, (int)Math.Floor( z1 ) );
         for( int z = cz0; z <= cz1; z++ ){
            for( int x = cx0; x <= cx1; x++ ){
               if( !Overlaps( poly, x, z ) ) continue;
               int n = z * graph.width + x;
               float y = graph.NodePosition( n ).y;
               if( y >= minY && y <= maxY ) cells.Add( n );
            }
         }
      }

      static bool Overlaps( Vector2[] poly, int x, int z ){
         foreach( Vector2 p in poly ){
            if( p.x >= x && p.x < x + 1 && p.y >= z && p.y < z + 1 ) return true;
         }
         for( int i = 0; i < 3; i++ ){
            for( int j = 0; j < 3; j++ ){
               if( Inside( poly, x + ( 1 + 2 * i ) / 6f, z + ( 1 + 2 * j ) / 6f ) ) return true;
            }
         }
         return false;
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
