// Stand-in for the Unity engine: UnityEngine.Terrain and TerrainData. Nothing is drawn; the terrain data keeps its
// height field (heights 0..1 of size.y, heightmapResolution samples a side) and answers height queries from it.
using System;
using System.Collections.Generic;

namespace UnityEngine {
   public sealed class Terrain : Behaviour {
      static readonly List<Terrain> s_Terrains = new List<Terrain>();

      public Terrain(){
         lock( s_Terrains ) s_Terrains.Add( this );
      }

      // the first enabled terrain on an active object
      public static Terrain activeTerrain {
         get {
            lock( s_Terrains ){
               s_Terrains.RemoveAll( t => t.m_Destroyed );
               foreach( Terrain t in s_Terrains ){
                  if( t.isActiveAndEnabled ) return t;
               }
            }
            return null;
         }
      }

      public TerrainData terrainData { get; set; }
      public float heightmapPixelError { get; set; } = 5f;
      public Material materialTemplate { get; set; }

      // the terrain's corner (its transform's position)
      public Vector3 GetPosition() => transform.position;

      // a new object "Terrain" with a Terrain and a TerrainCollider for the data
      public static GameObject CreateTerrainGameObject( TerrainData assignTerrain ){
         GameObject go = new GameObject( "Terrain" );
         go.AddComponent<Terrain>().terrainData = assignTerrain;
         go.AddComponent<TerrainCollider>().terrainData = assignTerrain;
         return go;
      }
   }

   public sealed class TerrainData : Object {
      int m_Resolution = 33;
      // [z, x], 0..1
      float[,] m_Heights = new float[33, 33];

      public TerrainData(){ }

      Vector3 m_Size = new Vector3( 1000f, 600f, 1000f );
      public Vector3 size {
         get => m_Size;
         set { m_Size = value; Collider.ShapesChanged(); }
      }
      public int baseMapResolution { get; set; } = 1024;

      // samples along a side: a power of two plus one, 33 to 4097; setting it clears the heights
      public int heightmapResolution {
         get => m_Resolution;
         set {
            int n = Mathf.Clamp( value, 33, 4097 ) - 1;
            int power = 32;
            while( power < n ) power *= 2;
            m_Resolution = power + 1;
            m_Heights = new float[m_Resolution, m_Resolution];
         }
      }

      // heights[z, x] (0..1) from sample (xBase, yBase); what reaches past the edge is an error
      public void SetHeights( int xBase, int yBase, float[,] heights ){
         if( heights == null ) throw new ArgumentNullException( nameof( heights ) );
         int rows = heights.GetLength( 0 ), columns = heights.GetLength( 1 );
         if( xBase < 0 || yBase < 0 || xBase + columns > m_Resolution || yBase + rows > m_Resolution ){
            throw new ArgumentException( "X or Y base out of bounds. Setting up to " + ( xBase + columns ) + "x" + ( yBase + rows ) + " while map size is " + m_Resolution + "x" + m_Resolution );
         }
         for( int z = 0; z < rows; z++ ){
            for( int x = 0; x < columns; x++ ) m_Heights[yBase + z, xBase + x] = Mathf.Clamp01( heights[z, x] );
         }
      }

      // the height (world units above the terrain's corner) at sample (x, z)
      internal float HeightAt( int x, int z ) => m_Heights[Mathf.Clamp( z, 0, m_Resolution - 1 ), Mathf.Clamp( x, 0, m_Resolution - 1 )] * size.y;

      // the height at normalized coordinates (0..1 across the terrain), between the four nearest samples
      public float GetInterpolatedHeight( float x, float y ){
         float fx = Mathf.Clamp01( x ) * ( m_Resolution - 1 ), fz = Mathf.Clamp01( y ) * ( m_Resolution - 1 );
         int x0 = Mathf.Min( (int)fx, m_Resolution - 2 ), z0 = Mathf.Min( (int)fz, m_Resolution - 2 );
         float tx = fx - x0, tz = fz - z0;
         float h0 = Mathf.Lerp( HeightAt( x0, z0 ), HeightAt( x0 + 1, z0 ), tx );
         float h1 = Mathf.Lerp( HeightAt( x0, z0 + 1 ), HeightAt( x0 + 1, z0 + 1 ), tx );
         return Mathf.Lerp( h0, h1, tz );
      }
   }
}
