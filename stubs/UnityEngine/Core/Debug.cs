// Stand-in for the Unity engine: UnityEngine.Debug, logging to the console (as Unity's player log does);
// drawing helpers draw nothing.
using System;

namespace UnityEngine {
   public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

   public static class Debug {
      static readonly object s_Lock = new object();

      /// <summary>
      /// This is always true in this stub; Unity gives false in non-development player builds.
      /// </summary>
      public static bool isDebugBuild => true;

      public static void Log( object message ) => Write( LogType.Log, message, null );
      public static void Log( object message, Object context ) => Write( LogType.Log, message, context );
      public static void LogWarning( object message ) => Write( LogType.Warning, message, null );
      public static void LogWarning( object message, Object context ) => Write( LogType.Warning, message, context );
      public static void LogError( object message ) => Write( LogType.Error, message, null );
      public static void LogError( object message, Object context ) => Write( LogType.Error, message, context );

      public static void LogException( Exception exception ) => LogException( exception, null );

      public static void LogException( Exception exception, Object context ){
         if( exception == null ) return;
         Emit( LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString() );
      }

      /// <summary>
      /// These Assert overloads always check here; Unity's Debug.Assert calls are compiled out
      /// unless UNITY_ASSERTIONS is defined.
      /// </summary>
      public static void Assert( bool condition ){
         if( !condition ) Write( LogType.Assert, "Assertion failed", null );
      }

      public static void Assert( bool condition, object message ){
         if( !condition ) Write( LogType.Assert, message, null );
      }

      public static void Assert( bool condition, object message, Object context ){
         if( !condition ) Write( LogType.Assert, message, context );
      }

      public static void DrawLine( Vector3 start, Vector3 end ){ }
      public static void DrawLine( Vector3 start, Vector3 end, Color color ){ }
      public static void DrawLine( Vector3 start, Vector3 end, Color color, float duration ){ }
      public static void DrawLine( Vector3 start, Vector3 end, Color color, float duration, bool depthTest ){ }
      public static void DrawRay( Vector3 start, Vector3 dir ){ }
      public static void DrawRay( Vector3 start, Vector3 dir, Color color ){ }
      public static void DrawRay( Vector3 start, Vector3 dir, Color color, float duration ){ }
      public static void DrawRay( Vector3 start, Vector3 dir, Color color, float duration, bool depthTest ){ }

      static void Write( LogType type, object message, Object context ){
         string text = message == null ? "Null" : message is Object o && o == null ? "null" : message.ToString();
         // Plain Log messages carry an empty stack trace here, while Unity by default attaches one
         // to them too.
         Emit( type, text, type == LogType.Log ? "" : Environment.StackTrace );
      }

      // writes the entry to the console and tells Application.logMessageReceived(Threaded)
      static void Emit( LogType type, string condition, string stackTrace ){
         lock( s_Lock ){
            if( type == LogType.Log ){
               Console.Out.WriteLine( condition );
            } else {
               string prefix = type == LogType.Warning ? "Warning: " : type == LogType.Log ? "" : type + ": ";
               Console.Error.WriteLine( type == LogType.Exception ? stackTrace : prefix + condition );
            }
         }
         Application.RaiseLogMessage( condition, stackTrace, type );
      }
   }
}
