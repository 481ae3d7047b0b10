// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object
// (name, instance id, Instantiate, Destroy, Find, and Unity's rule that a destroyed object equals null).
using System;
using System.Collections.Generic;

namespace UnityEngine {
   [Flags]
   public enum HideFlags {
      None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
      DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
   }

   public class Object {
      static int s_NextInstanceId;

      readonly int m_InstanceID;
      internal string m_Name = "";
      // true once the object is really gone (after the end-of-frame destruction or DestroyImmediate)
      internal bool m_Destroyed;
      // Destroy was called; the object goes at the end of the frame
      internal bool m_DestroyRequested;
      // an asset loaded by Resources (a prefab's objects are never active in the scene and get no messages)
      internal bool m_IsAsset;

      public Object(){
         // Instance ids here count up from 1 for every object made, assets included, while Unity
         // gives objects created at run time negative ids, so only the uniqueness of an id matches
         // the engine.
         m_InstanceID = System.Threading.Interlocked.Increment( ref s_NextInstanceId );
      }

      // a component shares the name of its GameObject
      public string name {
         get {
            ThrowIfDestroyed();
            return this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name;
         }
         set {
            ThrowIfDestroyed();
            if( this is Component c && c.m_GameObject != null ) c.m_GameObject.m_Name = value ?? "";
            else m_Name = value ?? "";
         }
      }

      public HideFlags hideFlags { get; set; }

      public int GetInstanceID() => m_InstanceID;

      public override int GetHashCode() => m_InstanceID;

      public override bool Equals( object other ){
         if( other is Object o ) return this == o;
         return other == null && m_Destroyed;
      }

      public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

      internal void ThrowIfDestroyed(){
         if( m_Destroyed ){
            throw new MissingReferenceException( "The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it." );
         }
      }

      internal bool IsAlive => !m_Destroyed;

      static bool IsNull( Object o ) => ReferenceEquals( o, null ) || o.m_Destroyed;

      public static implicit operator bool( Object exists ) => !IsNull( exists );

      public static bool operator ==( Object x, Object y ){
         bool xNull = IsNull( x ), yNull = IsNull( y );
         if( xNull || yNull ) return xNull && yNull;
         return ReferenceEquals( x, y );
      }

      public static bool operator !=( Object x, Object y ) => !( x == y );

      // ---------------- Instantiate ----------------

      public static Object Instantiate( Object original ) => CloneObject( original, null, false, null, null );
      public static Object Instantiate( Object original, Transform parent ) => CloneObject( original, parent, false, null, null );
      public static Object Instantiate( Object original, Transform parent, bool instantiateInWorldSpace ) => CloneObject( original, parent, instantiateInWorldSpace, null, null );
      public static Object Instantiate( Object original, Vector3 position, Quaternion rotation ) => CloneObject( original, null, true, position, rotation );
      public static Object Instantiate( Object original, Vector3 position, Quaternion rotation, Transform parent ) => CloneObject( original, parent, true, position, rotation );

      public static T Instantiate<T>( T original ) where T : Object => (T)CloneObject( original, null, false, null, null );
      public static T Instantiate<T>( T original, Transform parent ) where T : Object => (T)CloneObject( original, parent, false, null, null );
      public static T Instantiate<T>( T original, Transform parent, bool worldPositionStays ) where T : Object => (T)CloneObject( original, parent, worldPositionStays, null, null );
      public static T Instantiate<T>( T original, Vector3 position, Quaternion rotation ) where T : Object => (T)CloneObject( original, null, true, position, rotation );
      public static T Instantiate<T>( T original, Vector3 position, Quaternion rotation, Transform parent ) where T : Object => (T)CloneObject( original, parent, true, position, rotation );

      static Object CloneObject( Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation ){
         if( IsNull( original ) ) throw new ArgumentException( "The Object you want to instantiate is null." );
         if( original is GameObject go ){
            return ObjectCloner.CloneGameObject( go, parent, worldPositionStays, position, rotation );
         }
         if( original is Component c ){
            GameObject clone = ObjectCloner.CloneGameObject( c.gameObject, parent, worldPositionStays, position, rotation );
            int index = c.gameObject.m_Components.IndexOf( c );
            return clone.m_Components[index];
         }
         Object copy = ObjectCloner.CloneAsset( original );
         copy.name = original.name + "(Clone)";
         return copy;
      }

      // ---------------- Destroy ----------------

      public static void Destroy( Object obj ) => Destroy( obj, 0f );

      public static void Destroy( Object obj, float t ){
         if( IsNull( obj ) ) return;
         if( IsAsset( obj ) ){
            Debug.LogError( "Destroying assets is not permitted to avoid data loss." );
            return;
         }
         if( t > 0f ){
            FrameLoop.DestroyLater( obj, t );
            return;
         }
         FrameLoop.RequestDestroy( obj );
      }

      public static void DestroyImmediate( Object obj ) => DestroyImmediate( obj, false );

      public static void DestroyImmediate( Object obj, bool allowDestroyingAssets ){
         if( IsNull( obj ) ) return;
         if( IsAsset( obj ) && !allowDestroyingAssets ){
            Debug.LogError( "Destroying assets is not permitted to avoid data loss." );
            return;
         }
         obj.DestroyNow();
      }

      static bool IsAsset( Object obj ) => obj.m_IsAsset || obj is Component c && c.m_GameObject != null && c.m_GameObject.m_IsAsset;

      // really destroys the object (called at the end of the frame or by DestroyImmediate)
      internal virtual void DestroyNow(){
         m_Destroyed = true;
      }

      // keeps the object when another scene loads; here there is one scene, which is never unloaded
      public static void DontDestroyOnLoad( Object target ){
         // Apart from this null check nothing happens here, while Unity also moves the object's
         // root GameObject into its separate DontDestroyOnLoad scene.
         if( IsNull( target ) ) throw new ArgumentException( "The Object you want to keep is null." );
      }

      // ---------------- Find ----------------

      public static T FindObjectOfType<T>() where T : Object {
         foreach( Object o in FindAll( typeof( T ), false ) ) return (T)o;
         return null;
      }

      public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>( false );

      public static T[] FindObjectsOfType<T>( bool includeInactive ) where T : Object {
         List<T> result = new List<T>();
         foreach( Object o in FindAll( typeof( T ), includeInactive ) ) result.Add( (T)o );
         return result.ToArray();
      }


      // every live scene object of the type (assets such as prefabs loaded by Resources are not in the scene)
      static IEnumerable<Object> FindAll( Type type, bool includeInactive ){
         if( typeof( GameObject ).IsAssignableFrom( type ) || typeof( Component ).IsAssignableFrom( type ) || type.IsInterface || type == typeof( Object ) ){
            foreach( GameObject go in GameObject.s_SceneObjects.ToArray() ){
               if( go.m_Destroyed || ( !includeInactive && !go.activeInHierarchy ) ) continue;
               if( type.IsInstanceOfType( go ) ) yield return go;
               foreach( Component c in go.m_Components.ToArray() ){
                  if( !c.m_Destroyed && type.IsInstanceOfType( c ) ) yield return c;
               }
            }
         }
         if( !typeof( GameObject ).IsAssignableFrom( type ) && !typeof( Component ).IsAssignableFrom( type ) ){
            foreach( ScriptableObject so in ScriptableObject.s_Live.ToArray() ){
               if( !so.m_Destroyed && !so.m_IsAsset && type.IsInstanceOfType( so ) ) yield return so;
            }
         }
      }
   }

   public class MissingReferenceException : Exception {
      public MissingReferenceException(){ }
      public MissingReferenceException( string message ) : base( message ){ }
   }
}
