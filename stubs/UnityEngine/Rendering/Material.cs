// Stand-in for the Unity engine: Shader, Material and MaterialPropertyBlock. Nothing is drawn; a material keeps
// its shader, the properties and keywords that the game sets, and gives them back. A shader is a GPU program: here
// it is only its name (Shader.Find gives one for every name, the same object each time).
using System;
using System.Collections.Generic;

namespace UnityEngine {
   public class Shader : Object {
      static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
      static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
      // the global properties that every shader sees
      static readonly PropertyStore s_Globals = new PropertyStore();

      Shader(){ }

      /// <summary>
      /// Unity returns null for a shader it cannot find, but this stub never does for a non-empty
      /// name: it makes the shader on the first request for that name. Only a null or empty name
      /// gives null here.
      /// </summary>
      public static Shader Find( string name ){
         if( string.IsNullOrEmpty( name ) ) return null;
         lock( s_Shaders ){
            if( !s_Shaders.TryGetValue( name, out Shader shader ) || shader == null ){
               shader = new Shader{ name = name };
               s_Shaders[name] = shader;
            }
            return shader;
         }
      }

      // the same number for the same name, for the whole run
      public static int PropertyToID( string name ){
         if( name == null ) throw new ArgumentNullException( nameof( name ) );
         lock( s_PropertyIds ){
            if( !s_PropertyIds.TryGetValue( name, out int id ) ){
               id = s_PropertyIds.Count + 1;
               s_PropertyIds[name] = id;
            }
            return id;
         }
      }

      public static void SetGlobalTexture( string name, Texture value ) => s_Globals.Set( PropertyToID( name ), value );
      public static void SetGlobalTexture( int nameID, Texture value ) => s_Globals.Set( nameID, value );
      public static void SetGlobalVector( string name, Vector4 value ) => s_Globals.Set( PropertyToID( name ), value );
      public static void SetGlobalVector( int nameID, Vector4 value ) => s_Globals.Set( nameID, value );
   }

   // the named values of a material or property block
   internal sealed class PropertyStore {
      readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

      internal void Set( int id, object value ){
         lock( m_Values ) m_Values[id] = value;
      }

      internal T Get<T>( int id, T fallback ){
         lock( m_Values ) return m_Values.TryGetValue( id, out object v ) && v is T t ? t : fallback;
      }

      internal void CopyFrom( PropertyStore other ){
         lock( m_Values ){
            m_Values.Clear();
            lock( other.m_Values ){
               foreach( KeyValuePair<int, object> pair in other.m_Values ) m_Values[pair.Key] = pair.Value is Array a ? a.Clone() : pair.Value;
            }
         }
      }
   }

   public class Material : Object {
      static readonly int s_MainTexST = Shader.PropertyToID( "_MainTex_ST" );

      readonly PropertyStore m_Properties = new PropertyStore();
      readonly HashSet<string> m_Keywords = new HashSet<string>();

      // a blank placeholder (missing art)
      Material(){ }

      public Material( Shader shader ){
         if( shader == null ) throw new ArgumentNullException( nameof( shader ), "Creating a material requires a shader." );
         this.shader = shader;
      }

      // a copy of the material: shader, properties and keywords
      public Material( Material source ){
         if( source == null ) throw new ArgumentNullException( nameof( source ) );
         shader = source.shader;
         name = source.name;
         enableInstancing = source.enableInstancing;
         m_Properties.CopyFrom( source.m_Properties );
         m_Keywords.UnionWith( source.m_Keywords );
      }

      public Shader shader { get; set; }
      public bool enableInstancing { get; set; }

      // the scale of the main texture (the xy of "_MainTex_ST")
      public Vector2 mainTextureScale {
         get { Vector4 st = m_Properties.Get( s_MainTexST, new Vector4( 1f, 1f, 0f, 0f ) ); return new Vector2( st.x, st.y ); }
         set { Vector4 st = m_Properties.Get( s_MainTexST, new Vector4( 1f, 1f, 0f, 0f ) ); m_Properties.Set( s_MainTexST, new Vector4( value.x, value.y, st.z, st.w ) ); }
      }

      public void SetFloat( string name, float value ) => m_Properties.Set( Shader.PropertyToID( name ), value );
      public void SetFloat( int nameID, float value ) => m_Properties.Set( nameID, value );
      public void SetVector( string name, Vector4 value ) => m_Properties.Set( Shader.PropertyToID( name ), value );
      public void SetVector( int nameID, Vector4 value ) => m_Properties.Set( nameID, value );
      public void SetTexture( string name, Texture value ) => m_Properties.Set( Shader.PropertyToID( name ), value );
      public void SetTexture( int nameID, Texture value ) => m_Properties.Set( nameID, value );
      public void SetBuffer( string name, GraphicsBuffer value ) => m_Properties.Set( Shader.PropertyToID( name ), value );
      public void SetBuffer( int nameID, GraphicsBuffer value ) => m_Properties.Set( nameID, value );

      public void EnableKeyword( string keyword ){
         lock( m_Keywords ) m_Keywords.Add( keyword );
      }

      public void DisableKeyword( string keyword ){
         lock( m_Keywords ) m_Keywords.Remove( keyword );
      }

      public bool IsKeywordEnabled( string keyword ){
         lock( m_Keywords ) return m_Keywords.Contains( keyword );
      }
   }

   // per-renderer or per-draw values that override a material's
   public sealed class MaterialPropertyBlock {
      internal readonly PropertyStore m_Properties = new PropertyStore();

      public void SetFloat( string name, float value ) => m_Properties.Set( Shader.PropertyToID( name ), value );
      public void SetFloat( int nameID, float value ) => m_Properties.Set( nameID, value );
      public void SetMatrix( string name, Matrix4x4 value ) => m_Properties.Set( Shader.PropertyToID( name ), value );
      public void SetMatrix( int nameID, Matrix4x4 value ) => m_Properties.Set( nameID, value );
      public void SetBuffer( string name, GraphicsBuffer value ) => m_Properties.Set( Shader.PropertyToID( name ), value );
      public void SetBuffer( int nameID, GraphicsBuffer value ) => m_Properties.Set( nameID, value );
      public void SetVectorArray( string name, Vector4[] values ) => m_Properties.Set( Shader.PropertyToID( name ), values?.Clone() );
      public void SetVectorArray( int nameID, Vector4[] values ) => m_Properties.Set( nameID, values?.Clone() );
   }
}
