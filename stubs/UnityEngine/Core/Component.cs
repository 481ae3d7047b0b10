// Stand-in for the Unity engine: UnityEngine.Component and UnityEngine.Behaviour, the parts of a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine {
   public class Component : Object {
      [ThreadStatic] static GameObject s_Constructing;

      internal GameObject m_GameObject;

      public Component(){
         // set by Create, so that the component knows its GameObject while its constructor runs
         m_GameObject = s_Constructing;
      }

      internal static Component Create( Type type, GameObject owner ){
         GameObject previous = s_Constructing;
         s_Constructing = owner;
         try {
            Component c = (Component)Activator.CreateInstance( type, true );
            c.m_GameObject = owner;
            return c;
         } catch( System.Reflection.TargetInvocationException e ) when( e.InnerException != null ){
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
            throw;
         } finally {
            s_Constructing = previous;
         }
      }

      public GameObject gameObject { get { ThrowIfDestroyed(); return m_GameObject; } }
      public Transform transform { get { ThrowIfDestroyed(); return m_GameObject.m_Transform; } }

      public string tag {
         get => gameObject.tag;
         set => gameObject.tag = value;
      }

      public bool CompareTag( string tag ) => gameObject.CompareTag( tag );

      public T GetComponent<T>() => gameObject.GetComponent<T>();
      public Component GetComponent( Type type ) => gameObject.GetComponent( type );
      public bool TryGetComponent<T>( out T component ) => gameObject.TryGetComponent( out component );
      public T[] GetComponents<T>() => gameObject.GetComponents<T>();
      public void GetComponents<T>( List<T> results ) => gameObject.GetComponents( results );
      public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>( false );
      public T GetComponentInChildren<T>( bool includeInactive ) => gameObject.GetComponentInChildren<T>( includeInactive );
      public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>( false );
      public T[] GetComponentsInChildren<T>( bool includeInactive ) => gameObject.GetComponentsInChildren<T>( includeInactive );
      public void GetComponentsInChildren<T>( List<T> results ) => gameObject.GetComponentsInChildren( false, results );
      public void GetComponentsInChildren<T>( bool includeInactive, List<T> results ) => gameObject.GetComponentsInChildren( includeInactive, results );
      public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>( false );
      public T GetComponentInParent<T>( bool includeInactive ) => gameObject.GetComponentInParent<T>( includeInactive );

      // the GameObject became active in the hierarchy (or the component was added to an active one)
      internal virtual void Internal_Activate(){ }
      // the GameObject stops being active in the hierarchy
      internal virtual void Internal_Deactivate(){ }
      // the component is being destroyed (its GameObject is already inactive or the component disabled)
      internal virtual void Internal_OnDestroy(){ }

      internal override void DestroyNow(){
         if( m_Destroyed ) return;
         if( this is Transform ){
            Debug.LogError( "Can't destroy Transform component of '" + m_GameObject.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead." );
            return;
         }
         if( m_GameObject.activeInHierarchy ) Internal_Deactivate();
         Internal_OnDestroy();
         m_Destroyed = true;
         m_GameObject.RemoveComponent( this );
      }
   }

   public class Behaviour : Component {
      internal bool m_Enabled = true;

      public bool enabled {
         get => m_Enabled;
         set {
            if( m_Enabled == value ) return;
            m_Enabled = value;
            if( !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy && value ) Internal_Activate();
            // also while its GameObject is being deactivated (an OnDisable can switch it off, or move it away, before
            // the deactivation reaches it): a behaviour switched off leaves the frame loop
            else if( !m_Destroyed && m_GameObject != null && !value ) Internal_Disable();
         }
      }

      public bool isActiveAndEnabled => !m_Destroyed && m_Enabled && m_GameObject.activeInHierarchy;

      // the behaviour was switched off
      internal virtual void Internal_Disable(){ }
   }
}
