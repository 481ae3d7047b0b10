// Stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates and UnityEvent). A UnityEvent calls
// its persistent listeners (serialized: target object and method name) and the listeners added at run time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events {
   public delegate void UnityAction();
   public delegate void UnityAction<T0>( T0 arg0 );
   public delegate void UnityAction<T0, T1>( T0 arg0, T1 arg1 );
   public delegate void UnityAction<T0, T1, T2>( T0 arg0, T1 arg1, T2 arg2 );
   public delegate void UnityAction<T0, T1, T2, T3>( T0 arg0, T1 arg1, T2 arg2, T3 arg3 );

   // a listener set up in a prefab: a method of an object, called with the event's arguments (or with none)
   [Serializable]
   public class PersistentCall {
      [SerializeField] Object m_Target;
      [SerializeField] string m_MethodName;

      /// <summary>
      /// Calls the first method of that name that takes either no parameters or as many as the
      /// event passes; Unity's persistent calls instead hold a fixed argument mode and value and a
      /// call state such as off or runtime only, which this stub does not have.
      /// </summary>
      internal void Invoke( object[] args ){
         if( m_Target == null || string.IsNullOrEmpty( m_MethodName ) ) return;
         const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
         foreach( MethodInfo m in m_Target.GetType().GetMethods( flags ) ){
            if( m.Name != m_MethodName ) continue;
            ParameterInfo[] ps = m.GetParameters();
            if( ps.Length == 0 ){
               m.Invoke( m_Target, null );
               return;
            }
            if( ps.Length == args.Length ){
               m.Invoke( m_Target, args );
               return;
            }
         }
      }
   }

   [Serializable]
   public abstract class UnityEventBase {
      [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
      [NonSerialized] readonly List<Delegate> m_Listeners = new List<Delegate>();

      protected void AddDelegate( Delegate call ){
         if( call != null ) m_Listeners.Add( call );
      }

      protected void RemoveDelegate( Delegate call ){
         // Removes only the last matching listener, while Unity's RemoveListener removes every
         // registration of that delegate.
         int index = m_Listeners.FindLastIndex( d => d.Equals( call ) );
         if( index >= 0 ) m_Listeners.RemoveAt( index );
      }

      public void RemoveAllListeners() => m_Listeners.Clear();

      // calls every listener; the list is copied first, so listeners may add or remove listeners
      protected void InvokeAll( object[] args, Action<Delegate> callRuntime ){
         foreach( PersistentCall call in m_PersistentCalls.ToArray() ) call.Invoke( args );
         foreach( Delegate d in m_Listeners.ToArray() ) callRuntime( d );
      }
   }

   [Serializable]
   public class UnityEvent : UnityEventBase {
      public void AddListener( UnityAction call ) => AddDelegate( call );
      public void RemoveListener( UnityAction call ) => RemoveDelegate( call );
      public void Invoke() => InvokeAll( Array.Empty<object>(), d => ( (UnityAction)d )() );
   }

   [Serializable]
   public class UnityEvent<T0> : UnityEventBase {
      public void AddListener( UnityAction<T0> call ) => AddDelegate( call );
      public void RemoveListener( UnityAction<T0> call ) => RemoveDelegate( call );
      public void Invoke( T0 arg0 ) => InvokeAll( new object[]{ arg0 }, d => ( (UnityAction<T0>)d )( arg0 ) );
   }

   [Serializable]
   public class UnityEvent<T0, T1> : UnityEventBase {
      public void AddListener( UnityAction<T0, T1> call ) => AddDelegate( call );
      public void RemoveListener( UnityAction<T0, T1> call ) => RemoveDelegate( call );
      public void Invoke( T0 arg0, T1 arg1 ) => InvokeAll( new object[]{ arg0, arg1 }, d => ( (UnityAction<T0, T1>)d )( arg0, arg1 ) );
   }

   [Serializable]
   public class UnityEvent<T0, T1, T2> : UnityEventBase {
      public void AddListener( UnityAction<T0, T1, T2> call ) => AddDelegate( call );
      public void RemoveListener( UnityAction<T0, T1, T2> call ) => RemoveDelegate( call );
      public void Invoke( T0 arg0, T1 arg1, T2 arg2 ) => InvokeAll( new object[]{ arg0, arg1, arg2 }, d => ( (UnityAction<T0, T1, T2>)d )( arg0, arg1, arg2 ) );
   }

   [Serializable]
   public class UnityEvent<T0, T1, T2, T3> : UnityEventBase {
      public void AddListener( UnityAction<T0, T1, T2, T3> call ) => AddDelegate( call );
      public void RemoveListener( UnityAction<T0, T1, T2, T3> call ) => RemoveDelegate( call );
      public void Invoke( T0 arg0, T1 arg1, T2 arg2, T3 arg3 ) => InvokeAll( new object[]{ arg0, arg1, arg2, arg3 }, d => ( (UnityAction<T0, T1, T2, T3>)d )( arg0, arg1, arg2, arg3 ) );
   }
}
