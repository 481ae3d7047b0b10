// Stand-in for the Unity engine: UnityEngine.ScriptableObject, a data object that lives outside the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine {
   public class ScriptableObject : Object {
      // every live ScriptableObject (for FindObjectsOfType)
      internal static readonly List<ScriptableObject> s_Live = new List<ScriptableObject>();

      /// <summary>
      /// A ScriptableObject made with new is listed here like one from CreateInstance, but it is
      /// never woken, while Unity warns that it must be made with CreateInstance.
      /// </summary>
      public ScriptableObject(){
         lock( s_Live ) s_Live.Add( this );
      }

      public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance( typeof( T ) );

      public static ScriptableObject CreateInstance( string className ){
         Type type = TypeFinder.Find( className );
         return type == null ? null : CreateInstance( type );
      }

      public static ScriptableObject CreateInstance( Type type ){
         ScriptableObject so = CreateUnawoken( type );
         so.Wake();
         return so;
      }

      // the object before its Awake/OnEnable (for loading: fields are filled in between)
      internal static ScriptableObject CreateUnawoken( Type type ){
         try {
            return (ScriptableObject)Activator.CreateInstance( type, true );
         } catch( System.Reflection.TargetInvocationException e ) when( e.InnerException != null ){
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
            throw;
         }
      }

      internal void Wake(){
         CallMessage( "Awake" );
         CallMessage( "OnEnable" );
      }

      void CallMessage( string name ){
         System.Reflection.MethodInfo m = MonoBehaviour.FindMessage( GetType(), name );
         if( m == null ) return;
         try {
            m.Invoke( this, null );
         } catch( System.Reflection.TargetInvocationException e ){
            Debug.LogException( e.InnerException ?? e, this );
         }
      }

      internal override void DestroyNow(){
         if( m_Destroyed ) return;
         CallMessage( "OnDisable" );
         CallMessage( "OnDestroy" );
         m_Destroyed = true;
         lock( s_Live ) s_Live.Remove( this );
      }
   }
}
