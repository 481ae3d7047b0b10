// Stand-in for the Unity engine: 3D colliders (Collider, BoxCollider, MeshCollider, TerrainCollider). Each tests a
// ray against its shape for real, placed by its transform: a box (center, size), a mesh's triangles (their front
// faces, as the engine's queries see them by default) or a terrain's height field.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine {
   public class Collider : Component {
      // every collider made (the physics queries go through the live ones), and the same as an array, made again
      // only after a collider was added; m_Serial is a collider's place in that order
      static readonly List<Collider> s_All = new List<Collider>();
      static Collider[] s_Made;
      static int s_Serials, s_Kept;
      [NonSerialized] internal int m_Serial;

      public Collider(){
         lock( s_All ){
            s_All.Add( this );
            m_Serial = s_Serials++;
            s_Made = null;
            // the queries through the grid do not call Made(): the destroyed colliders leave the list here too
            if( s_All.Count >= 2 * s_Kept + 1024 ){
               s_All.RemoveAll( c => {
                  if( !c.m_Destroyed ) return false;
                  c.BoxChanged();
                  return true;
               } );
               s_Kept = s_All.Count;
            }
         }
         BoxChanged();
      }

      public bool enabled { get; set; } = true;

      // enabled, on an active object of the scene
      internal bool IsLive => !m_Destroyed && enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

      internal static Collider[] Made(){
         lock( s_All ){
            if( s_Made == null ){
               s_All.RemoveAll( c => c.m_Destroyed );
               s_Made = s_All.ToArray();
            }
            SeeShapes();
            return s_Made;
         }
      }

      // a mesh's bounds or a terrain's size changed since the last query (under the lock on s_All): every collider
      // looks at its box again
      static void SeeShapes(){
         if( s_ShapesSeen == s_Shapes ) return;
         s_ShapesSeen = s_Shapes;
         foreach( Collider c in s_All ) c.BoxChanged();
      }

      public bool Raycast( Ray ray, out RaycastHit hitInfo, float maxDistance ){
         hitInfo = default;
         if( !IsLive ) return false;
         Vector3 direction = ray.direction;
         if( direction.sqrMagnitude < 1e-12f ) return false;
         if( !RaycastShape( ray.origin, direction.normalized, maxDistance, out float distance ) ) return false;
         hitInfo = new RaycastHit( this, ray.origin + direction.normalized * distance, distance );
         return true;
      }

      // the distance along the (unit) direction to the shape's surface, within maxDistance
      internal virtual bool RaycastShape( Vector3 origin, Vector3 direction, float maxDistance, out float distance ){
         distance = 0f;
         return false;
      }

      // the transform's world-to-local matrix, worked out again only once the transform or a parent moved
      Matrix4x4 m_WorldToLocal;
      long m_WorldToLocalStamp;

      // a world ray seen in the collider's local space: the same parameter t reaches the same point
      internal void ToLocal( Vector3 origin, Vector3 direction, out Vector3 localOrigin, out Vector3 localDirection ){
         long stamp = transform.NewestStamp();
         if( stamp != m_WorldToLocalStamp ){
            m_WorldToLocal = transform.worldToLocalMatrix;
            m_WorldToLocalStamp = stamp;
         }
         Matrix4x4 toLocal = m_WorldToLocal;
         localOrigin = toLocal.MultiplyPoint3x4( origin );
         localDirection = toLocal.MultiplyVector( direction );
      }

      // the box in the collider's space that the shape test first passes the ray through (none: no box is known)
      internal virtual bool ShapeBox( out Bounds box ){
         box = default;
         return false;
      }

      // the matrix that places the shape box in the world
      internal virtual Matrix4x4 Placement() => transform.localToWorldMatrix;

      // the world box around the shape box, a little wider so that rounding never hides a hit that the shape test
      // finds; looked at again once the transform or a parent moved (they tell it) or the shape changed
      [NonSerialized] internal bool m_BoxKnown;
      [NonSerialized] bool m_Unbounded = true;
      [NonSerialized] Bounds m_PlacedBox;
      [NonSerialized] Matrix4x4 m_Placement;
      [NonSerialized] Vector3 m_WorldMin, m_WorldMax;

      // a mesh's bounds or a terrain's size changed: every collider looks at its box again
      static int s_Shapes, s_ShapesSeen;
      internal static void ShapesChanged() => Interlocked.Increment( ref s_Shapes );

      void PlaceBox(){
         // the transforms tell of a move from now on, this one included
         for( Transform t = transform; t != null; t = t.m_Parent ){
            if( t.m_Colliders == null ) Interlocked.CompareExchange( ref t.m_Colliders, new HashSet<Collider>(), null );
            lock( t.m_Colliders ) t.m_Colliders.Add( this );
         }
         m_BoxKnown = true;
         bool wasUnbounded = m_Unbounded;
         m_Unbounded = true;
         if( !ShapeBox( out Bounds box ) ) return;
         Matrix4x4 placement = Placement();
         // set again to the same place (as the renderers do each frame)
         if( !wasUnbounded && box.Equals( m_PlacedBox ) && placement.Equals( m_Placement ) ){
            m_Unbounded = false;
            return;
         }
         m_PlacedBox = box;
         m_Placement = placement;
         Vector3 min = box.min, max = box.max;
         float reach = 0f;
         bool finite = true;
         for( int corner = 0; corner < 8; corner++ ){
            Vector3 p = placement.MultiplyPoint3x4( new Vector3( ( corner & 1 ) == 0 ? min.x : max.x, ( corner & 2 ) == 0 ? min.y : max.y, ( corner & 4 ) == 0 ? min.z : max.z ) );
            finite &= float.IsFinite( p.x ) && float.IsFinite( p.y ) && float.IsFinite( p.z );
            m_WorldMin = corner == 0 ? p : Vector3.Min( m_WorldMin, p );
            m_WorldMax = corner == 0 ? p : Vector3.Max( m_WorldMax, p );
            reach = Mathf.Max( reach, Mathf.Max( Mathf.Max( Mathf.Abs( p.x ), Mathf.Abs( p.y ) ), Mathf.Abs( p.z ) ) );
         }
         float pad = 1e-3f + 1e-4f * reach;
         m_WorldMin -= new Vector3( pad, pad, pad );
         m_WorldMax += new Vector3( pad, pad, pad );
         // a transform that cannot be inverted (a zero scale) gives the shape test rays that no box holds
         m_Unbounded = !finite || reach > 1e30f || placement.inverse == Matrix4x4.zero;
      }

      // whether the ray (unit direction, finite) can reach the shape: the queries' broad phase, before the shape
      // test; slack widens the box for the rounding that grows with the ray's origin
      internal bool MayHit( Vector3 origin, Vector3 direction, float slack ){
         if( !m_BoxKnown ) PlaceBox();
         if( m_Unbounded ) return true;
         float tMin = 0f, tMax = float.PositiveInfinity;
         return Slab( origin.x, direction.x, m_WorldMin.x - slack, m_WorldMax.x + slack, ref tMin, ref tMax ) &&
            Slab( origin.y, direction.y, m_WorldMin.y - slack, m_WorldMax.y + slack, ref tMin, ref tMax ) &&
            Slab( origin.z, direction.z, m_WorldMin.z - slack, m_WorldMax.z + slack, ref tMin, ref tMax );
      }

      // the ray queries' grid over the world's x and z: a cell holds the colliders whose world box, widened by
      // k_Margin, reaches into it; those without a box or over more than k_WideCells cells a side (a terrain) are
      // in s_Wide, which every ray meets. A collider whose box changed is put in its cells again before the next ray
      const float k_Cell = 8f, k_Margin = 1f;
      const int k_WideCells = 64;
      static readonly Dictionary<long, HashSet<Collider>> s_Cells = new Dictionary<long, HashSet<Collider>>();
      static readonly List<Collider> s_Wide = new List<Collider>();
      static List<Collider> s_Dirty = new List<Collider>();
      static readonly object s_DirtyLock = new object();
      // around every box put in the cells (it only grows)
      static Vector3 s_GridMin = new Vector3( float.MaxValue, float.MaxValue, float.MaxValue ), s_GridMax = -s_GridMin;
      static int s_Walks;
      [NonSerialized] bool m_Dirty, m_InCells, m_InWide;
      [NonSerialized] int m_X0, m_Z0, m_X1, m_Z1, m_Walk;

      internal void BoxChanged(){
         m_BoxKnown = false;
         if( m_Dirty ) return;
         lock( s_DirtyLock ){
            if( m_Dirty ) return;
            m_Dirty = true;
            s_Dirty.Add( this );
         }
      }

      static HashSet<Collider> CellAt( int x, int z, bool make ){
         long key = ( (long)x << 32 ) | (uint)z;
         if( !s_Cells.TryGetValue( key, out HashSet<Collider> cell ) && make ) s_Cells.Add( key, cell = new HashSet<Collider>() );
         return cell;
      }

      static int CellOf( float v ) => (int)Math.Floor( v / k_Cell );

      void Unbin(){
         if( m_InWide ) s_Wide.Remove( this );
         if( m_InCells ){
            for( int x = m_X0; x <= m_X1; x++ ){
               for( int z = m_Z0; z <= m_Z1; z++ ) CellAt( x, z, false )?.Remove( this );
            }
         }
         m_InWide = m_InCells = false;
      }

      // puts the collider in the cells its box reaches into now; false: it has no object yet
      bool Bin(){
         if( m_Destroyed ){
            Unbin();
            return true;
         }
         if( m_GameObject is null ) return false;
         if( !m_BoxKnown ) PlaceBox();
         Vector3 min = m_WorldMin - new Vector3( k_Margin, k_Margin, k_Margin ), max = m_WorldMax + new Vector3( k_Margin, k_Margin, k_Margin );
         bool wide = m_Unbounded || Math.Max( Math.Max( Math.Abs( min.x ), Math.Abs( max.x ) ), Math.Max( Math.Abs( min.z ), Math.Abs( max.z ) ) ) > 1e6f;
         int x0 = wide ? 0 : CellOf( min.x ), z0 = wide ? 0 : CellOf( min.z ), x1 = wide ? 0 : CellOf( max.x ), z1 = wide ? 0 : CellOf( max.z );
         wide |= x1 - x0 >= k_WideCells || z1 - z0 >= k_WideCells;
         if( wide ){
            if( m_InWide ) return true;
            Unbin();
            s_Wide.Add( this );
            m_InWide = true;
            return true;
         }
         s_GridMin = Vector3.Min( s_GridMin, min );
         s_GridMax = Vector3.Max( s_GridMax, max );
         if( m_InCells && x0 == m_X0 && z0 == m_Z0 && x1 == m_X1 && z1 == m_Z1 ) return true;
         Unbin();
         for( int x = x0; x <= x1; x++ ){
            for( int z = z0; z <= z1; z++ ) CellAt( x, z, true ).Add( this );
         }
         m_X0 = x0; m_Z0 = z0; m_X1 = x1; m_Z1 = z1;
         m_InCells = true;
         return true;
      }

      // the colliders that a ray (finite, unit direction) may hit, in the order of Made(): those in the cells it
      // passes through within the boxes put in the cells, and the wide ones
      internal static List<Collider> Along( Vector3 origin, Vector3 direction ){
         List<Collider> found = new List<Collider>();
         lock( s_All ) SeeShapes();
         lock( s_Cells ){
            List<Collider> dirty;
            lock( s_DirtyLock ){
               dirty = s_Dirty;
               s_Dirty = new List<Collider>();
               foreach( Collider c in dirty ) c.m_Dirty = false;
            }
            foreach( Collider c in dirty ){
               if( !c.Bin() ) c.BoxChanged();
            }
            int walk = ++s_Walks;
            s_Wide.RemoveAll( c => c.m_Destroyed );
            foreach( Collider c in s_Wide ){
               c.m_Walk = walk;
               found.Add( c );
            }
            float t0 = 0f, t1 = float.PositiveInfinity;
            if( s_GridMin.x <= s_GridMax.x && Slab( origin.x, direction.x, s_GridMin.x, s_GridMax.x, ref t0, ref t1 ) && Slab( origin.y, direction.y, s_GridMin.y, s_GridMax.y, ref t0, ref t1 ) &&
               Slab( origin.z, direction.z, s_GridMin.z, s_GridMax.z, ref t0, ref t1 ) ){
               // the cells along the ray's path over x and z, from where it enters those boxes to where it leaves them
               int x = CellOf( origin.x + direction.x * t0 ), z = CellOf( origin.z + direction.z * t0 );
               int stepX = direction.x > 0f ? 1 : -1, stepZ = direction.z > 0f ? 1 : -1;
               float nextX = Math.Abs( direction.x ) < 1e-12f ? float.PositiveInfinity : ( ( x + ( stepX > 0 ? 1 : 0 ) ) * k_Cell - origin.x ) / direction.x;
               float nextZ = Math.Abs( direction.z ) < 1e-12f ? float.PositiveInfinity : ( ( z + ( stepZ > 0 ? 1 : 0 ) ) * k_Cell - origin.z ) / direction.z;
               float deltaX = k_Cell / Math.Abs( direction.x ), deltaZ = k_Cell / Math.Abs( direction.z );
               int cellsLeft = CellOf( s_GridMax.x ) - CellOf( s_GridMin.x ) + CellOf( s_GridMax.z ) - CellOf( s_GridMin.z ) + 2;
               List<Collider> destroyed = null;
               while( cellsLeft-- > 0 ){
                  HashSet<Collider> cell = CellAt( x, z, false );
                  if( cell != null ){
                     foreach( Collider c in cell ){
                        if( c.m_Walk == walk ) continue;
                        c.m_Walk = walk;
                        if( c.m_Destroyed ) ( destroyed ??= new List<Collider>() ).Add( c );
                        else found.Add( c );
                     }
                  }
                  if( Math.Min( nextX, nextZ ) > t1 ) break;
                  if( nextX < nextZ ){ x += stepX; nextX += deltaX; } else { z += stepZ; nextZ += deltaZ; }
               }
               if( destroyed != null ) foreach( Collider c in destroyed ) c.Unbin();
            }
         }
         found.Sort( ( a, b ) => a.m_Serial.CompareTo( b.m_Serial ) );
         return found;
      }

      static bool Slab( float o, float d, float min, float max, ref float tMin, ref float tMax ){
         if( Math.Abs( d ) < 1e-12f ) return o >= min && o <= max;
         float t1 = ( min - o ) / d, t2 = ( max - o ) / d;
         if( t1 > t2 ){ float s = t1; t1 = t2; t2 = s; }
         if( t1 > tMin ) tMin = t1;
         if( t2 < tMax ) tMax = t2;
         return tMin <= tMax;
      }

      // the ray's entry into a box (slab test); tMin is 0 when it starts inside
      internal static bool RayBox( Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, float maxDistance, out float tMin ){
         tMin = 0f;
         float tMax = maxDistance;
         for( int axis = 0; axis < 3; axis++ ){
            float o = origin[axis], d = direction[axis];
            if( Mathf.Abs( d ) < 1e-12f ){
               if( o < min[axis] || o > max[axis] ) return false;
               continue;
            }
            float t1 = ( min[axis] - o ) / d, t2 = ( max[axis] - o ) / d;
            if( t1 > t2 ){ float s = t1; t1 = t2; t2 = s; }
            tMin = Mathf.Max( tMin, t1 );
            tMax = Mathf.Min( tMax, t2 );
            if( tMin > tMax ) return false;
         }
         return true;
      }

      // the ray's parameter at the front face of triangle (a, b, c), clockwise as the engine winds front faces
      internal static bool RayTriangle( Vector3 origin, Vector3 direction, Vector3 a, Vector3 b, Vector3 c, out float t ){
         t = 0f;
         Vector3 e1 = b - a, e2 = c - a;
         if( Vector3.Dot( direction, Vector3.Cross( e1, e2 ) ) >= 0f ) return false;
         Vector3 p = Vector3.Cross( direction, e2 );
         float det = Vector3.Dot( e1, p );
         if( Mathf.Abs( det ) < 1e-12f ) return false;
         float inv = 1f / det;
         Vector3 s = origin - a;
         float u = Vector3.Dot( s, p ) * inv;
         if( u < 0f || u > 1f ) return false;
         Vector3 q = Vector3.Cross( s, e1 );
         float v = Vector3.Dot( direction, q ) * inv;
         if( v < 0f || u + v > 1f ) return false;
         t = Vector3.Dot( e2, q ) * inv;
         return t >= 0f;
      }
   }

   public class BoxCollider : Collider {
      Vector3 m_Center = Vector3.zero, m_Size = Vector3.one;

      public Vector3 center {
         get => m_Center;
         set { m_Center = value; BoxChanged(); }
      }

      public Vector3 size {
         get => m_Size;
         set { m_Size = value; BoxChanged(); }
      }

      internal override bool RaycastShape( Vector3 origin, Vector3 direction, float maxDistance, out float distance ){
         ToLocal( origin, direction, out Vector3 o, out Vector3 d );
         Vector3 half = size * 0.5f;
         Vector3 min = center - Abs( half ), max = center + Abs( half );
         return RayBox( o, d, min, max, maxDistance, out distance );
      }

      internal override bool ShapeBox( out Bounds box ){
         Vector3 half = size * 0.5f;
         box = new Bounds();
         box.SetMinMax( center - Abs( half ), center + Abs( half ) );
         return true;
      }

      static Vector3 Abs( Vector3 v ) => new Vector3( Mathf.Abs( v.x ), Mathf.Abs( v.y ), Mathf.Abs( v.z ) );
   }

   public class MeshCollider : Collider {
      Mesh m_SharedMesh;

      public Mesh sharedMesh {
         get => m_SharedMesh;
         set { m_SharedMesh = value; BoxChanged(); }
      }

      internal override bool ShapeBox( out Bounds box ){
         box = default;
         Mesh mesh = sharedMesh;
         if( mesh == null ) return false;
         box = mesh.bounds;
         return true;
      }

      internal override bool RaycastShape( Vector3 origin, Vector3 direction, float maxDistance, out float distance ){
         distance = 0f;
         Mesh mesh = sharedMesh;
         if( mesh == null ) return false;
         ToLocal( origin, direction, out Vector3 o, out Vector3 d );
         mesh.GetGeometry( out Vector3[] vertices, out int[] triangles, out Bounds bounds );
         if( !RayBox( o, d, bounds.min, bounds.max, maxDistance, out _ ) ) return false;
         bool hit = false;
         float best = maxDistance;
         for( int i = 0; i + 2 < triangles.Length; i += 3 ){
            if( RayTriangle( o, d, vertices[triangles[i]], vertices[triangles[i + 1]], vertices[triangles[i + 2]], out float t ) && t <= best ){
               best = t;
               hit = true;
            }
         }
         distance = best;
         return hit;
      }
   }

   public class TerrainCollider : Collider {
      TerrainData m_TerrainData;

      public TerrainData terrainData {
         get => m_TerrainData;
         set { m_TerrainData = value; BoxChanged(); }
      }

      internal override bool ShapeBox( out Bounds box ){
         box = new Bounds();
         TerrainData data = terrainData;
         if( data == null ) return false;
         box.SetMinMax( Vector3.zero, data.size );
         return true;
      }

      internal override Matrix4x4 Placement() => Matrix4x4.Translate( transform.position );

      // the height field lies at the transform's position (a terrain is neither rotated nor scaled); each cell is
      // two triangles, the cells are walked along the ray
      internal override bool RaycastShape( Vector3 origin, Vector3 direction, float maxDistance, out float distance ){
         distance = 0f;
         TerrainData data = terrainData;
         if( data == null || data.heightmapResolution < 2 ) return false;
         Vector3 size = data.size, corner = transform.position;
         Vector3 o = origin - corner;
         if( !RayBox( o, direction, Vector3.zero, size, maxDistance, out float tEnter ) ) return false;
         float tExit = ExitDistance( o, direction, size, maxDistance );

         int cells = data.heightmapResolution - 1;
         float cellX = size.x / cells, cellZ = size.z / cells;
         Vector3 start = o + direction * tEnter;
         int x = Mathf.Clamp( (int)( start.x / cellX ), 0, cells - 1 ), z = Mathf.Clamp( (int)( start.z / cellZ ), 0, cells - 1 );
         int stepX = direction.x > 0f ? 1 : -1, stepZ = direction.z > 0f ? 1 : -1;
         float nextX = Mathf.Abs( direction.x ) < 1e-12f ? float.PositiveInfinity : ( ( x + ( stepX > 0 ? 1 : 0 ) ) * cellX - o.x ) / direction.x;
         float nextZ = Mathf.Abs( direction.z ) < 1e-12f ? float.PositiveInfinity : ( ( z + ( stepZ > 0 ? 1 : 0 ) ) * cellZ - o.z ) / direction.z;
         float deltaX = Mathf.Abs( direction.x ) < 1e-12f ? float.PositiveInfinity : cellX / Mathf.Abs( direction.x );
         float deltaZ = Mathf.Abs( direction.z ) < 1e-12f ? float.PositiveInfinity : cellZ / Mathf.Abs( direction.z );
         while( x >= 0 && x < cells && z >= 0 && z < cells ){
            Vector3 p00 = new Vector3( x * cellX, data.HeightAt( x, z ), z * cellZ );
            Vector3 p10 = new Vector3( ( x + 1 ) * cellX, data.HeightAt( x + 1, z ), z * cellZ );
            Vector3 p01 = new Vector3( x * cellX, data.HeightAt( x, z + 1 ), ( z + 1 ) * cellZ );
            Vector3 p11 = new Vector3( ( x + 1 ) * cellX, data.HeightAt( x + 1, z + 1 ), ( z + 1 ) * cellZ );
            float best = float.PositiveInfinity;
            if( RayTriangle( o, direction, p00, p01, p11, out float t1 ) ) best = t1;
            if( RayTriangle( o, direction, p00, p11, p10, out float t2 ) ) best = Mathf.Min( best, t2 );
            if( best < float.PositiveInfinity && best <= maxDistance ){
               distance = best;
               return true;
            }
            if( Mathf.Min( nextX, nextZ ) > tExit ) break;
            if( nextX < nextZ ){ x += stepX; nextX += deltaX; } else { z += stepZ; nextZ += deltaZ; }
         }
         return false;
      }

      static float ExitDistance( Vector3 o, Vector3 d, Vector3 size, float maxDistance ){
         float tMax = maxDistance;
         for( int axis = 0; axis < 3; axis++ ){
            if( Mathf.Abs( d[axis] ) < 1e-12f ) continue;
            float t1 = ( 0f - o[axis] ) / d[axis], t2 = ( size[axis] - o[axis] ) / d[axis];
            tMax = Mathf.Min( tMax, Mathf.Max( t1, t2 ) );
         }
         return tMax;
      }
   }
}
