// Stand-in for the Unity engine: UnityEngine.MonoBehaviour, a script component that gets the engine's
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
   public class MonoBehaviour : Behaviour {
      internal bool m_Awoken, m_Started, m_OnEnableCalled;
      // kept by FrameLoop: in its list of behaviours that get Start/Update/LateUpdate
      internal bool m_InLoop, m_InLoopList;
      Action m_Update, m_LateUpdate;
      bool m_UpdateLookedUp;
      // ---------------- messages ----------------

      internal override void Internal_Activate(){
         if( !m_Awoken ){
            m_Awoken = true;
            CallMessage( "Awake" );
            if( m_Destroyed || !m_GameObject.activeInHierarchy ) return;
         }
         if( m_Enabled && !m_OnEnableCalled ){
            m_OnEnableCalled = true;
            FrameLoop.Register( this );
            CallMessage( "OnEnable" );
         }
      }

      internal override void Internal_Disable(){
         if( !m_OnEnableCalled ) return;
         m_OnEnableCalled = false;
         FrameLoop.Unregister( this );
         CallMessage( "OnDisable" );
      }

      internal override void Internal_Deactivate(){
         Internal_Disable();
         StopAllCoroutines();
      }

      internal override void Internal_OnDestroy(){
         StopAllCoroutines();
         FrameLoop.CancelInvoke( this );
         if( m_Awoken ) CallMessage( "OnDestroy" );
      }

      internal void CallStart(){
         m_Started = true;
         MethodInfo m = FindMessage( GetType(), "Start" );
         if( m == null ) return;
         try {
            object result = m.Invoke( this, null );
            if( result is IEnumerator routine ) StartCoroutine( routine );
         } catch( TargetInvocationException e ){
            Debug.LogException( e.InnerException ?? e, this );
         }
      }

      internal Action UpdateMethod { get { LookUpUpdate(); return m_Update; } }
      internal Action LateUpdateMethod { get { LookUpUpdate(); return m_LateUpdate; } }

      void LookUpUpdate(){
         if( m_UpdateLookedUp ) return;
         m_UpdateLookedUp = true;
         m_Update = CreateMessageDelegate( "Update" );
         m_LateUpdate = CreateMessageDelegate( "LateUpdate" );
      }

      Action CreateMessageDelegate( string name ){
         MethodInfo m = FindMessage( GetType(), name );
         return m == null || m.ReturnType != typeof( void ) ? null : (Action)Delegate.CreateDelegate( typeof( Action ), this, m );
      }

      // calls a message without arguments, logging what it throws as Unity's console does
      internal void CallMessage( string name ){
         MethodInfo m = FindMessage( GetType(), name );
         if( m == null ) return;
         try {
            m.Invoke( this, null );
         } catch( TargetInvocationException e ){
            Debug.LogException( e.InnerException ?? e, this );
         }
      }

      static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

      // the message method as Unity finds it: the most derived parameterless method of that name, private ones too
      internal static MethodInfo FindMessage( Type type, string name ){
         lock( s_Messages ){
            if( s_Messages.TryGetValue( (type, name), out MethodInfo found ) ) return found;
            for( Type t = type; t != null && t != typeof( MonoBehaviour ) && t != typeof( ScriptableObject ); t = t.BaseType ){
               MethodInfo m = t.GetMethod( name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null );
               if( m != null && !m.IsAbstract && !m.ContainsGenericParameters ){
                  found = m;
                  break;
               }
            }
            s_Messages[(type, name)] = found;
            return found;
         }
      }

      // ---------------- coroutines ----------------

      public Coroutine StartCoroutine( IEnumerator routine ){
         if( routine == null ) throw new NullReferenceException( "routine is null" );
         if( m_Destroyed || !m_GameObject.activeInHierarchy ){
            Debug.LogError( "Coroutine couldn't be started because the the game object '" + m_GameObject.name + "' is inactive!", this );
            return null;
         }
         return FrameLoop.StartCoroutine( this, routine );
      }

      public void StopCoroutine( Coroutine routine ){
         if( routine != null && routine.m_Owner == this ) FrameLoop.StopCoroutine( routine );
      }

      // stops the coroutines of this behaviour that were started with this enumerator
      public void StopCoroutine( IEnumerator routine ){
         if( routine == null ) return;
         foreach( Coroutine co in FrameLoop.CoroutinesOf( this ) ){
            if( co.m_Routine == routine ) FrameLoop.StopCoroutine( co );
         }
      }

      public void StopAllCoroutines(){
         foreach( Coroutine co in FrameLoop.CoroutinesOf( this ) ) FrameLoop.StopCoroutine( co );
      }

      // ---------------- Invoke ----------------

      public void Invoke( string methodName, float time ) => FrameLoop.AddInvoke( this, methodName, time );
   }

   public class UnityException : Exception {
      public UnityException(){ }
      public UnityException( string message ) : base( message ){ }
      public UnityException( string message, Exception innerException ) : base( message, innerException ){ }
   }
}
