// Stand-in for the A* Pathfinding Project's RecastGraph (a navmesh rasterized from the terrain): here the
// walkable surface inside the graph's bounds is a grid of square cells, each a node. A scan samples the
// terrain that HeightmapGathererData holds at every cell: the cell is walkable where the terrain's ground
// type is one of the valid ground types (set before the scan) and its slope is below maxSlope. Cells are
// at least cellSize wide (coarser where the bounds would need more than 1024 cells a side). Navmesh cuts
// take cells away; moves go to the 8 neighbouring cells (diagonally only past two open cells) while the
// height step stays within walkableClimb. The graph lies in the world by its transform (bounds centre and
// rotation), so it can be moved without a rescan (RelocateNodes).
using System;
using System.Collections.Generic;
using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding {
   public class RecastGraph : NavGraph {
      const int MAX_CELLS_PER_AXIS = 1024;

      static readonly int[] s_Dx = { 1, -1, 0, 0, 1, 1, -1, -1 };
      static readonly int[] s_Dz = { 0, 0, 1, -1, 1, -1, 1, -1 };

      // rasterization settings (the terrain is all this stand-in rasterizes)
      public bool rasterizeTerrain = true;
      public int terrainSampleSize = 3;
      public bool rasterizeColliders;
      public bool rasterizeMeshes = true;
      public bool rasterizeTrees = true;
      public bool useTiles = true;
      public int editorTileSize = 128;
      public float cellSize = 0.5f;
      public float characterRadius = 1.5f;
      // steepest walkable slope in degrees
      public float maxSlope = 30;
      public float walkableHeight = 2;
      // highest step between two neighbouring cells that can be walked
      public float walkableClimb = 0.5f;
      public float minRegionSize = 3;
      public float maxEdgeLength = 20;
      public float contourMaxError = 2;
      public bool enableNavmeshCutting = true;

      public Vector3 forcedBoundsCenter;
      public Vector3 forcedBoundsSize = new Vector3( 100, 40, 100 );
      // euler angles of the graph
      public Vector3 rotation;

      // the cell grid (local space: centred on the bounds centre)
      internal int width, depth;
      internal float cell = 1f;
      internal float[] heights = Array.Empty<float>();
      internal bool[] walkable = Array.Empty<bool>();
      internal ushort[] cuts = Array.Empty<ushort>();
      internal uint[] penalties = Array.Empty<uint>();
      internal GraphTransform graphTransform = new GraphTransform( Matrix4x4.identity );
      int[] m_ValidGroundTypes = Array.Empty<int>();

      public GraphTransform CalculateTransform() => new GraphTransform( Matrix4x4.TRS( forcedBoundsCenter, Quaternion.Euler( rotation ), Vector3.one ) );

      // moves the nodes to where the transform puts the graph
      public void RelocateNodes( GraphTransform newTransform ){
         graphTransform = newTransform;
         data?.OnGraphMoved( this );
      }

      float HalfX => width * cell * 0.5f;
      float HalfZ => depth * cell * 0.5f;

      internal override int NodeCount => walkable.Length;
      internal override bool IsTraversable( int node ) => walkable[node] && cuts[node] == 0;
      internal override uint GetPenalty( int node ) => penalties[node];
      internal override void SetPenalty( int node, uint penalty ){ penalties[node] = penalty; }

      internal Vector3 LocalCenter( int node ) => new Vector3( ( node % width + 0.5f ) * cell - HalfX, heights[node], ( node / width + 0.5f ) * cell - HalfZ );

      internal override Vector3 NodePosition( int node ) => graphTransform.Transform( LocalCenter( node ) );

      internal override Vector3 ClosestPointOnNode( int node, Vector3 p ){
         Vector3 local = graphTransform.InverseTransform( p );
         float x0 = node % width * cell - HalfX, z0 = node / width * cell - HalfZ;
         return graphTransform.Transform( new Vector3( Mathf.Clamp( local.x, x0, x0 + cell ), heights[node], Mathf.Clamp( local.z, z0, z0 + cell ) ) );
      }

      // the cell a local point lies over, clamped into the grid
      internal void LocalCell( Vector3 local, out int x, out int z ){
         x = Mathf.Clamp( Mathf.FloorToInt( ( local.x + HalfX ) / cell ), 0, width - 1 );
         z = Mathf.Clamp( Mathf.FloorToInt( ( local.z + HalfZ ) / cell ), 0, depth - 1 );
      }

      internal override void GetOwnConnections( int node, List<Edge> result ){
         int x = node % width, z = node / width;
         for( int d = 0; d < 8; d++ ){
            int nx = x + s_Dx[d], nz = z + s_Dz[d];
            if( nx < 0 || nz < 0 || nx >= width || nz >= depth ) continue;
            int n = nz * width + nx;
            if( !IsTraversable( n ) ) continue;
            if( d >= 4 && ( !IsTraversable( z * width + nx ) || !IsTraversable( nz * width + x ) ) ) continue;
            float dh = heights[n] - heights[node];
            if( Math.Abs( dh ) > walkableClimb ) continue;
            float dx = s_Dx[d] * cell, dz = s_Dz[d] * cell;
            result.Add( new Edge( new NodeRef( this, n ), (uint)Math.Round( Math.Sqrt( dx * dx + dh * dh + dz * dz ) * 1000.0 ) ) );
         }
      }

      internal override bool FindNearest( Vector3 p, Func<int, bool> accept, float maxDistance, out int node, out Vector3 clamped ){
         node = -1;
         clamped = Vector3.zero;
         if( width == 0 || depth == 0 ) return false;
         LocalCell( graphTransform.InverseTransform( p ), out int cx, out int cz );
         float bestSqr = maxDistance * maxDistance;
         int maxRing = Math.Max( width, depth );
         for( int r = 0; r <= maxRing; r++ ){
            // no cell of this ring or beyond lies nearer than (r - 1) cells
            float lower = ( r - 1 ) * cell;
            if( lower > 0f && lower * lower >= bestSqr ) break;
            for( int z = cz - r; z <= cz + r; z++ ){
               if( z < 0 || z >= depth ) continue;
               bool edgeRow = z == cz - r || z == cz + r;
               for( int x = cx - r; x <= cx + r; x += edgeRow || r == 0 ? 1 : 2 * r ){
                  if( x < 0 || x >= width ) continue;
                  int n = z * width + x;
                  if( !accept( n ) ) continue;
                  Vector3 c = ClosestPointOnNode( n, p );
                  float sqr = ( c - p ).sqrMagnitude;
                  if( sqr < bestSqr || node < 0 && sqr <= bestSqr ){
                     bestSqr = sqr;
                     node = n;
                     clamped = c;
                  }
               }
            }
         }
         return node >= 0;
      }

      // true when a walker can go straight from a to b over open cells of this graph
      internal bool Linecast( Vector3 a, Vector3 b ){
         Vector3 la = graphTransform.InverseTransform( a ), lb = graphTransform.InverseTransform( b );
         float ax = ( la.x + HalfX ) / cell, az = ( la.z + HalfZ ) / cell;
         float bx = ( lb.x + HalfX ) / cell, bz = ( lb.z + HalfZ ) / cell;
         int x = Mathf.FloorToInt( ax ), z = Mathf.FloorToInt( az );
         int ex = Mathf.FloorToInt( bx ), ez = Mathf.FloorToInt( bz );
         if( !InGrid( x, z ) || !InGrid( ex, ez ) ) return false;
         int prev = z * width + x;
         if( !IsTraversable( prev ) ) return false;
         float dx = bx - ax, dz = bz - az;
         int stepX = Math.Sign( dx ), stepZ = Math.Sign( dz );
         float tDeltaX = stepX != 0 ? 1f / Math.Abs( dx ) : float.PositiveInfinity;
         float tDeltaZ = stepZ != 0 ? 1f / Math.Abs( dz ) : float.PositiveInfinity;
         float tMaxX = stepX > 0 ? ( x + 1 - ax ) * tDeltaX : stepX < 0 ? ( ax - x ) * tDeltaX : float.PositiveInfinity;
         float tMaxZ = stepZ > 0 ? ( z + 1 - az ) * tDeltaZ : stepZ < 0 ? ( az - z ) * tDeltaZ : float.PositiveInfinity;
         for( int guard = width + depth + 4; guard > 0 && ( x != ex || z != ez ); guard-- ){
            if( Math.Min( tMaxX, tMaxZ ) > 1f ) break;
            if( Math.Abs( tMaxX - tMaxZ ) < 1e-5f ){
               // through a corner: both cells beside it must be open
               if( !Open( x + stepX, z, prev ) || !Open( x, z + stepZ, prev ) ) return false;
               x += stepX;
               z += stepZ;
               tMaxX += tDeltaX;
               tMaxZ += tDeltaZ;
            } else if( tMaxX < tMaxZ ){
               x += stepX;
               tMaxX += tDeltaX;
            } else {
               z += stepZ;
               tMaxZ += tDeltaZ;
            }
            if( !Open( x, z, prev ) ) return false;
            prev = z * width + x;
         }
         return true;
      }

      bool InGrid( int x, int z ) => x >= 0 && z >= 0 && x < width && z < depth;

      bool Open( int x, int z, int from ){
         if( !InGrid( x, z ) ) return false;
         int n = z * width + x;
         return IsTraversable( n ) && Math.Abs( heights[n] - heights[from] ) <= walkableClimb;
      }

      // the flood fill of the base graph, over the grid directly (it runs after every cut)
      internal override void ComputeLocalAreas(){
         int count = NodeCount;
         if( localArea.Length != count ) localArea = new int[count];
         else Array.Clear( localArea, 0, count );
         localAreaCount = 0;
         int[] stack = new int[Math.Max( 16, count / 4 )];
         for( int start = 0; start < count; start++ ){
            if( localArea[start] != 0 || !IsTraversable( start ) ) continue;
            int area = ++localAreaCount;
            localArea[start] = area;
            int top = 0;
            stack[top++] = start;
            while( top > 0 ){
               int node = stack[--top];
               int x = node % width, z = node / width;
               for( int d = 0; d < 8; d++ ){
                  int nx = x + s_Dx[d], nz = z + s_Dz[d];
                  if( nx < 0 || nz < 0 || nx >= width || nz >= depth ) continue;
                  int n = nz * width + nx;
                  if( localArea[n] != 0 || !IsTraversable( n ) || Math.Abs( heights[n] - heights[node] ) > walkableClimb ) continue;
                  if( d >= 4 && ( !IsTraversable( z * width + nx ) || !IsTraversable( nz * width + x ) ) ) continue;
                  localArea[n] = area;
                  if( top == stack.Length ) Array.Resize( ref stack, stack.Length * 2 );
                  stack[top++] = n;
               }
               if( links.Count == 0 || !links.TryGetValue( node, out List<Edge> linked ) ) continue;
               foreach( Edge e in linked ){
                  if( e.to.graph != this || localArea[e.to.index] != 0 || !IsTraversable( e.to.index ) ) continue;
                  localArea[e.to.index] = area;
                  if( top == stack.Length ) Array.Resize( ref stack, stack.Length * 2 );
                  stack[top++] = e.to.index;
               }
            }
         }
         localAreasDirty = false;
      }

      // ---------------- building the grid ----------------

      // sizes the grid to the bounds and places it
      void Layout(){
         float size = Math.Max( forcedBoundsSize.x, forcedBoundsSize.z );
         cell = Math.Max( Math.Max( cellSize, 0.01f ), size / MAX_CELLS_PER_AXIS );
         width = Math.Max( 1, Mathf.CeilToInt( forcedBoundsSize.x / cell - 0.001f ) );
         depth = Math.Max( 1, Mathf.CeilToInt( forcedBoundsSize.z / cell - 0.001f ) );
         int count = width * depth;
         heights = new float[count];
         walkable = new bool[count];
         cuts = new ushort[count];
         penalties = new uint[count];
         for( int i = 0; i < count; i++ ) penalties[i] = initialPenalty;
         graphTransform = CalculateTransform();
         localAreasDirty = true;
      }

      // the scan, in steps (the fraction done after each)
      internal IEnumerable<float> Scan(){
         Layout();
         m_ValidGroundTypes = HeightmapGathererData.ValidGroundTypes;
         int half = depth / 2;
         Rasterize( 0, 0, width - 1, half - 1 );
         yield return 0.5f;
         Rasterize( 0, half, width - 1, depth - 1 );
         FilterSlopes( 0, 0, width - 1, depth - 1 );
         yield return 1f;
      }

      // rebuilds the cells within the world bounds from the terrain, as a graph update does
      internal void RescanArea( Bounds bounds ){
         if( width == 0 || depth == 0 ) return;
         int x0 = width, z0 = depth, x1 = -1, z1 = -1;
         Vector3 min = bounds.min, max = bounds.max;
         foreach( Vector3 corner in new[]{ new Vector3( min.x, 0, min.z ), new Vector3( min.x, 0, max.z ), new Vector3( max.x, 0, min.z ), new Vector3( max.x, 0, max.z ) } ){
            Vector3 local = graphTransform.InverseTransform( corner );
            int x = Mathf.FloorToInt( ( local.x + HalfX ) / cell ), z = Mathf.FloorToInt( ( local.z + HalfZ ) / cell );
            x0 = Math.Min( x0, x );
            z0 = Math.Min( z0, z );
            x1 = Math.Max( x1, x );
            z1 = Math.Max( z1, z );
         }
         x0 = Math.Max( x0, 0 );
         z0 = Math.Max( z0, 0 );
         x1 = Math.Min( x1, width - 1 );
         z1 = Math.Min( z1, depth - 1 );
         if( x0 > x1 || z0 > z1 ) return;
         Rasterize( x0, z0, x1, z1 );
         for( int z = z0; z <= z1; z++ ){
            for( int x = x0; x <= x1; x++ ) penalties[z * width + x] = initialPenalty;
         }
         FilterSlopes( Math.Max( x0 - 1, 0 ), Math.Max( z0 - 1, 0 ), Math.Min( x1 + 1, width - 1 ), Math.Min( z1 + 1, depth - 1 ) );
         localAreasDirty = true;
      }

      void Rasterize( int x0, int z0, int x1, int z1 ){
         for( int z = z0; z <= z1; z++ ){
            for( int x = x0; x <= x1; x++ ){
               int n = z * width + x;
               Vector3 world = graphTransform.Transform( new Vector3( ( x + 0.5f ) * cell - HalfX, 0f, ( z + 0.5f ) * cell - HalfZ ) );
               if( HeightmapGathererData.Sample( world.x, world.z, m_ValidGroundTypes, out float height, out bool open ) ){
                  walkable[n] = open;
                  heights[n] = graphTransform.InverseTransform( new Vector3( world.x, height, world.z ) ).y;
               } else {
                  walkable[n] = false;
                  heights[n] = graphTransform.InverseTransform( new Vector3( world.x, 0f, world.z ) ).y;
               }
            }
         }
      }

      // cells steeper than maxSlope towards a neighbour are not walkable
      void FilterSlopes( int x0, int z0, int x1, int z1 ){
         float maxStep = (float)Math.Tan( Mathf.Clamp( maxSlope, 0f, 89.9f ) * Mathf.Deg2Rad ) * cell;
         for( int z = z0; z <= z1; z++ ){
            for( int x = x0; x <= x1; x++ ){
               int n = z * width + x;
               if( !walkable[n] ) continue;
               for( int d = 0; d < 4; d++ ){
                  int nx = x + s_Dx[d], nz = z + s_Dz[d];
                  if( !InGrid( nx, nz ) ) continue;
                  if( Math.Abs( heights[nz * width + nx] - heights[n] ) > maxStep ){
                     walkable[n] = false;
                     break;
                  }
               }
            }
         }
      }

      // a graph from saved data: the grid is laid over the bounds and the cells take the saved
      // walkability (all walkable when none is saved) and heights (local; the bottom of the bounds when
      // none are saved)
      internal void Load( bool[] savedWalkable, float[] savedHeights ){
         Layout();
         for( int i = 0; i < walkable.Length; i++ ){
            walkable[i] = savedWalkable == null || i < savedWalkable.Length && savedWalkable[i];
            heights[i] = savedHeights != null && i < savedHeights.Length ? savedHeights[i] : -forcedBoundsSize.y * 0.5f;
         }
      }
   }
}
