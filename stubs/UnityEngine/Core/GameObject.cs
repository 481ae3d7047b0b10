// Stand-in for the Unity engine: UnityEngine.GameObject, a node of the scene holding components,
// active state, tag and layer.
using System;
using System.Collections.Generic;

namespace UnityEngine {
   public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

   /// <summary>
   /// The tag setter takes any string and turns null or empty into "Untagged", whereas Unity throws
   /// a UnityException for a tag that is not defined in the project's tag list; the layer setter
   /// likewise stores any int, where Unity logs an error for a layer outside 0 to 31.
   /// </summary>
   public sealed class GameObject : Object {
      // every GameObject of the scene (not the prefab assets that Resources loads)
      internal static readonly List<GameObject> s_SceneObjects = new List<GameObject>();

      internal readonly List<Component> m_Components = new List<Component>();
      internal Transform m_Transform;
      internal bool m_ActiveSelf = true;
      string m_Tag = "Untagged";

      public GameObject() : this( "New Game Object" ){ }

      public GameObject( string name ) : this( name, false ){ }

      public GameObject( string name, params Type[] components ) : this( name, false ){
         foreach( Type t in components ) AddComponent( t );
      }

      internal GameObject( string name, bool isAsset ){
         this.name = name;
         m_IsAsset = isAsset;
         AddComponentInternal( typeof( Transform ) );
         if( !isAsset ) s_SceneObjects.Add( this );
      }

      public Transform transform { get { ThrowIfDestroyed(); return m_Transform; } }
      public GameObject gameObject => this;
      public int layer { get; set; }

      public string tag {
         get => m_Tag;
         set => m_Tag = string.IsNullOrEmpty( value ) ? "Untagged" : value;
      }

      public bool CompareTag( string tag ) => m_Tag == tag;

      public bool activeSelf => m_ActiveSelf;

      public bool activeInHierarchy {
         get {
            if( m_Destroyed || m_IsAsset || !m_ActiveSelf ) return false;
            Transform p = m_Transform.m_Parent;
            return p == null || p.gameObject.activeInHierarchy;
         }
      }

      public void SetActive( bool value ){
         ThrowIfDestroyed();
         if( m_ActiveSelf == value ) return;
         bool was = activeInHierarchy;
         m_ActiveSelf = value;
         bool now = activeInHierarchy;
         if( was != now ) PropagateActivation( now );
      }

      // Awake/OnEnable (or OnDisable) for the components of this object and of its children that follow it
      internal void PropagateActivation( bool active ){
         foreach( Component c in m_Components.ToArray() ){
            if( c.m_Destroyed ) continue;
            if( active ) c.Internal_Activate(); else c.Internal_Deactivate();
         }
         foreach( Transform child in m_Transform.m_Children.ToArray() ){
            if( child.gameObject.m_ActiveSelf ) child.gameObject.PropagateActivation( active );
         }
      }

      // ---------------- components ----------------

      public T AddComponent<T>() where T : Component => (T)AddComponent( typeof( T ) );

      public Component AddComponent( Type componentType ){
         ThrowIfDestroyed();
         if( typeof( Transform ).IsAssignableFrom( componentType ) ){
            if( m_Transform.GetType() == componentType ) return null;
            return ReplaceTransform( componentType );
         }
         foreach( RequireComponent req in componentType.GetCustomAttributes( typeof( RequireComponent ), true ) ){
            foreach( Type t in new[]{ req.m_Type0, req.m_Type1, req.m_Type2 } ){
               if( t != null && GetComponent( t ) == null ) AddComponent( t );
            }
         }
         Component c = AddComponentInternal( componentType );
         if( activeInHierarchy ) c.Internal_Activate();
         return c;
      }

      // creates the component without any message
      internal Component AddComponentInternal( Type componentType ){
         if( componentType.IsAbstract ) throw new ArgumentException( "Cannot add component of abstract type " + componentType.Name );
         Component c = Component.Create( componentType, this );
         if( c is Transform t ){
            m_Transform = t;
            m_Components.Insert( 0, t );
         } else {
            m_Components.Add( c );
         }
         return c;
      }

      // a RectTransform (or other Transform kind) takes the place of the plain Transform, as in Unity
      internal Transform ReplaceTransform( Type transformType ){
         Transform old = m_Transform;
         Transform t = (Transform)Component.Create( transformType, this );
         t.TakeOver( old );
         m_Components[m_Components.IndexOf( old )] = t;
         m_Transform = t;
         old.m_Destroyed = true;
         return t;
      }

      internal void RemoveComponent( Component c ){
         m_Components.Remove( c );
      }

      public T GetComponent<T>(){
         foreach( Component c in m_Components ){
            if( c is T t && !c.m_Destroyed ) return t;
         }
         return default;
      }

      public Component GetComponent( Type type ){
         foreach( Component c in m_Components ){
            if( type.IsInstanceOfType( c ) && !c.m_Destroyed ) return c;
         }
         return null;
      }

      public bool TryGetComponent<T>( out T component ){
         component = GetComponent<T>();
         return component != null;
      }

      public T[] GetComponents<T>(){
         List<T> result = new List<T>();
         GetComponents( result );
         return result.ToArray();
      }

      public void GetComponents<T>( List<T> results ){
         results.Clear();
         foreach( Component c in m_Components ){
            if( c is T t && !c.m_Destroyed ) results.Add( t );
         }
      }

      public T GetComponentInChildren<T>() => GetComponentInChildren<T>( false );

      public T GetComponentInChildren<T>( bool includeInactive ){
         foreach( T t in EnumerateInChildren<T>( this, includeInactive ) ) return t;
         return default;
      }

      public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>( false );

      public T[] GetComponentsInChildren<T>( bool includeInactive ) => new List<T>( EnumerateInChildren<T>( this, includeInactive ) ).ToArray();

      public void GetComponentsInChildren<T>( List<T> results ) => GetComponentsInChildren( false, results );

      public void GetComponentsInChildren<T>( bool includeInactive, List<T> results ){
         results.Clear();
         results.AddRange( EnumerateInChildren<T>( this, includeInactive ) );
      }

      // depth first, this object first; without includeInactive only objects active in the hierarchy
      // what the component searches count as active: for a prefab asset, its own active flags
      static bool ActiveForSearch( GameObject go ){
         if( !go.m_IsAsset ) return go.activeInHierarchy;
         for( Transform t = go.m_Transform; t != null; t = t.m_Parent ){
            if( !t.m_GameObject.m_ActiveSelf ) return false;
         }
         return true;
      }

      static IEnumerable<T> EnumerateInChildren<T>( GameObject go, bool includeInactive ){
         if( !includeInactive && !ActiveForSearch( go ) ) yield break;
         foreach( Component c in go.m_Components.ToArray() ){
            if( c is T t && !c.m_Destroyed ) yield return t;
         }
         foreach( Transform child in go.m_Transform.m_Children.ToArray() ){
            foreach( T t in EnumerateInChildren<T>( child.gameObject, includeInactive ) ) yield return t;
         }
      }

      public T GetComponentInParent<T>() => GetComponentInParent<T>( false );

      public T GetComponentInParent<T>( bool includeInactive ){
         foreach( T t in EnumerateInParent<T>( this, includeInactive ) ) return t;
         return default;
      }

      static IEnumerable<T> EnumerateInParent<T>( GameObject go, bool includeInactive ){
         for( Transform t = go.m_Transform; t != null; t = t.m_Parent ){
            GameObject g = t.gameObject;
            if( !includeInactive && !ActiveForSearch( g ) ) continue;
            foreach( Component c in g.m_Components.ToArray() ){
               if( c is T r && !c.m_Destroyed ) yield return r;
            }
         }
      }

      // a GameObject of that shape (its mesh drawn by a MeshRenderer, a collider of the shape) named after it
      public static GameObject CreatePrimitive( PrimitiveType type ){
         // Only the components whose types TypeFinder finds are added, and no mesh or material is
         // assigned, whereas Unity's CreatePrimitive gives the object its built-in mesh and
         // default material.
         GameObject go = new GameObject( type.ToString() );
         string collider = type == PrimitiveType.Sphere ? "SphereCollider" : type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder ? "CapsuleCollider" :
            type == PrimitiveType.Cube ? "BoxCollider" : "MeshCollider";
         foreach( string component in new[]{ "MeshFilter", "MeshRenderer", collider } ){
            Type t = TypeFinder.Find( "UnityEngine." + component );
            if( t != null && typeof( Component ).IsAssignableFrom( t ) ) go.AddComponent( t );
         }
         return go;
      }

      // ---------------- destruction ----------------

      internal override void DestroyNow(){
         if( m_Destroyed ) return;
         if( activeInHierarchy ) PropagateActivation( false );
         DestroyTree();
         m_Transform.SetParentInternal( null );
      }

      void DestroyTree(){
         foreach( Transform child in m_Transform.m_Children.ToArray() ) child.gameObject.DestroyTree();
         foreach( Component c in m_Components.ToArray() ){
            if( !c.m_Destroyed ) c.Internal_OnDestroy();
            c.m_Destroyed = true;
         }
         m_Destroyed = true;
         s_SceneObjects.Remove( this );
      }
   }
}
