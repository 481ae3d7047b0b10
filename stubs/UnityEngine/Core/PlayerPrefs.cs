// Stand-in for the Unity engine: UnityEngine.PlayerPrefs, small settings kept in a file
// (<persistentDataPath>/PlayerPrefs.json), written by Save and when the player quits.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
   public static class PlayerPrefs {
      static Dictionary<string, object> s_Values;
      static bool s_Dirty;

      static string FilePath => Path.Combine( Application.persistentDataPath, "PlayerPrefs.json" );

      static Dictionary<string, object> Values {
         get {
            if( s_Values != null ) return s_Values;
            s_Values = new Dictionary<string, object>();
            if( !File.Exists( FilePath ) ) return s_Values;
            using JsonDocument doc = JsonDocument.Parse( File.ReadAllText( FilePath ) );
            foreach( JsonProperty p in doc.RootElement.EnumerateObject() ){
               // each value is stored with its kind: {"int": 1}, {"float": 0.5} or {"string": "x"}
               foreach( JsonProperty v in p.Value.EnumerateObject() ){
                  s_Values[p.Name] = v.Name switch {
                     "int" => v.Value.GetInt32(),
                     "float" => v.Value.GetSingle(),
                     _ => v.Value.GetString()
                  };
               }
            }
            return s_Values;
         }
      }

      static void Set( string key, object value ){
         Values[key] = value;
         s_Dirty = true;
      }

      public static void SetInt( string key, int value ) => Set( key, value );
      public static void SetFloat( string key, float value ) => Set( key, value );
      public static void SetString( string key, string value ) => Set( key, value ?? "" );

      public static int GetInt( string key ) => GetInt( key, 0 );
      public static int GetInt( string key, int defaultValue ) => Values.TryGetValue( key, out object v ) && v is int i ? i : defaultValue;
      public static float GetFloat( string key ) => GetFloat( key, 0f );
      public static float GetFloat( string key, float defaultValue ) => Values.TryGetValue( key, out object v ) && v is float f ? f : defaultValue;
      public static string GetString( string key ) => GetString( key, "" );
      public static string GetString( string key, string defaultValue ) => Values.TryGetValue( key, out object v ) && v is string s ? s : defaultValue;

      public static bool HasKey( string key ) => Values.ContainsKey( key );

      public static void DeleteKey( string key ){
         if( Values.Remove( key ) ) s_Dirty = true;
      }

      public static void DeleteAll(){
         Values.Clear();
         s_Dirty = true;
      }

      public static void Save(){
         if( !s_Dirty ) return;
         Directory.CreateDirectory( Application.persistentDataPath );
         using MemoryStream stream = new MemoryStream();
         using( Utf8JsonWriter w = new Utf8JsonWriter( stream, new JsonWriterOptions{ Indented = true } ) ){
            w.WriteStartObject();
            foreach( KeyValuePair<string, object> kv in Values ){
               w.WriteStartObject( kv.Key );
               switch( kv.Value ){
                  case int i: w.WriteNumber( "int", i ); break;
                  case float f: w.WriteNumber( "float", f ); break;
                  default: w.WriteString( "string", (string)kv.Value ); break;
               }
               w.WriteEndObject();
            }
            w.WriteEndObject();
         }
         File.WriteAllBytes( FilePath, stream.ToArray() );
         s_Dirty = false;
      }
   }
}
