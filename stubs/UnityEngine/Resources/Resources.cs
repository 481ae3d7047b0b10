// Stand-in for the Unity engine: UnityEngine.Resources, loading the assets of the game's Resources folder.
// An asset is a JSON file, src/Resources/<path>.json (see AssetReader); a missing file gives null, as in Unity.
// A loaded asset is kept, so loading the same path again gives the same object.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
   public static class Resources {
      static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

      public static Object Load( string path ) => Load( path, typeof( Object ) );

      public static T Load<T>( string path ) where T : Object => Load( path, typeof( T ) ) as T;

      public static Object Load( string path, Type systemTypeInstance ){
         path = Normalize( path );
         Object asset;
         lock( s_Loaded ){
            if( !s_Loaded.TryGetValue( path, out asset ) || asset == null ){
               string file = Path.Combine( Application.dataPath, "Resources", path + ".json" );
               if( !File.Exists( file ) ) return null;
               asset = AssetReader.Read( file, path, systemTypeInstance, loaded => s_Loaded[path] = loaded );
               if( asset == null ) return null;
            }
         }
         // a prefab asked for by one of its components: the component of the prefab's root
         if( asset is GameObject go && typeof( Component ).IsAssignableFrom( systemTypeInstance ) ) return go.GetComponent( systemTypeInstance );
         return systemTypeInstance.IsInstanceOfType( asset ) ? asset : null;
      }

      public static ResourceRequest LoadAsync( string path ) => LoadAsync( path, typeof( Object ) );

      public static ResourceRequest LoadAsync<T>( string path ) where T : Object => LoadAsync( path, typeof( T ) );

      public static ResourceRequest LoadAsync( string path, Type type ){
         ResourceRequest request = new ResourceRequest( Load( path, type ) );
         request.Complete();
         return request;
      }

      // the asset is forgotten: the next Load reads it again
      public static void UnloadAsset( Object assetToUnload ){
         lock( s_Loaded ){
            foreach( KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>( s_Loaded ) ){
               if( ReferenceEquals( pair.Value, assetToUnload ) ) s_Loaded.Remove( pair.Key );
            }
         }
      }

      static string Normalize( string path ) => path.Replace( '\\', '/' ).Trim( '/' );
   }

   public class ResourceRequest : AsyncOperation {
      readonly Object m_Asset;

      internal ResourceRequest( Object asset ){ m_Asset = asset; }

      public Object asset => m_Asset;
   }
}
