// Stand-in for the terrain gatherer that the recast graphs rasterize from: it holds the terrain maps the
// game hands over (a heightmap whose red channel times maxHeight is the height, a map whose alpha channel
// times 255 is the detail mesh ID of each pixel, and the ground type of each mesh ID), laid as a square of
// mapSize world units centred on the offset. A point is walkable where its ground type is one of the valid
// ground types set before a scan (or always, for maps added with ignoreGroundTypes).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
   public static class HeightmapGathererData {
      sealed class Map {
         public Texture2D heightmap;
         public Texture2D meshIDMap;
         public int mapSize;
         public float maxHeight;
         public Vector2 offset;
         public bool ignoreGroundTypes;
         public byte[] meshIDs = Array.Empty<byte>();
      }

      static readonly List<Map> s_Maps = new List<Map>();
      static int[] s_MeshIDToGroundType = Array.Empty<int>();

      // the ground types the next scan treats as walkable
      internal static int[] ValidGroundTypes { get; private set; } = Array.Empty<int>();

      public static void Clear(){
         s_Maps.Clear();
      }

      public static void SetMeshIDToGroundType( int[] meshIDToGroundType ){
         s_MeshIDToGroundType = meshIDToGroundType ?? Array.Empty<int>();
      }

      public static void SetValidGroundTypes( int[] validGroundTypes ){
         ValidGroundTypes = validGroundTypes == null ? Array.Empty<int>() : (int[])validGroundTypes.Clone();
      }

      public static void Add( Texture2D heightmap, Texture2D meshIDMap, int mapSize, float maxHeight, Vector2 offset, bool ignoreGroundTypes ){
         Map map = new Map{ heightmap = heightmap, meshIDMap = meshIDMap, mapSize = mapSize, maxHeight = maxHeight, offset = offset, ignoreGroundTypes = ignoreGroundTypes };
         ReadMeshIDs( map );
         s_Maps.Add( map );
      }

      // reads the mesh IDs again, after the game changed the map (roads, say)
      public static void UpdateMeshIDs(){
         foreach( Map map in s_Maps ) ReadMeshIDs( map );
      }

      static void ReadMeshIDs( Map map ){
         Texture2D tex = map.meshIDMap;
         if( tex == null || tex.width == 0 || tex.height == 0 ){
            map.meshIDs = Array.Empty<byte>();
            return;
         }
         if( map.meshIDs.Length != tex.width * tex.height ) map.meshIDs = new byte[tex.width * tex.height];
         for( int y = 0; y < tex.height; y++ ){
            for( int x = 0; x < tex.width; x++ ) map.meshIDs[y * tex.width + x] = (byte)Mathf.Clamp( Mathf.RoundToInt( tex.GetPixel( x, y ).a * 255f ), 0, 255 );
         }
      }

      // the terrain height at a world point and whether its ground is walkable; false outside every map
      internal static bool Sample( float worldX, float worldZ, int[] validGroundTypes, out float height, out bool walkable ){
         foreach( Map map in s_Maps ){
            if( map.mapSize <= 0 || map.heightmap == null ) continue;
            float u = ( worldX - map.offset.x ) / map.mapSize + 0.5f;
            float v = ( worldZ - map.offset.y ) / map.mapSize + 0.5f;
            if( u < 0f || u > 1f || v < 0f || v > 1f ) continue;
            height = map.heightmap.GetPixelBilinear( u, v ).r * map.maxHeight;
            walkable = map.ignoreGroundTypes || Array.IndexOf( validGroundTypes, GroundType( map, u, v ) ) >= 0;
            return true;
         }
         height = 0f;
         walkable = false;
         return false;
      }

      static int GroundType( Map map, float u, float v ){
         Texture2D tex = map.meshIDMap;
         if( map.meshIDs.Length == 0 ) return 0;
         int x = Mathf.Clamp( (int)( u * tex.width ), 0, tex.width - 1 );
         int y = Mathf.Clamp( (int)( v * tex.height ), 0, tex.height - 1 );
         int meshID = map.meshIDs[y * tex.width + x];
         return meshID < s_MeshIDToGroundType.Length ? s_MeshIDToGroundType[meshID] : 0;
      }
   }
}
