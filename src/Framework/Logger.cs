using UnityEngine;

namespace Framework {
   /// <summary>
   /// The game's log: every message goes to the engine's console (Debug), at the level the
   /// method names.
   /// </summary>
   public static class Logger {
      public static void Log( string message ){
         Debug.Log( message );
      }

      public static void Warning( string message ){
         Debug.LogWarning( message );
      }

      public static void Error( string message ){
         Debug.LogError( message );
      }
   }
}
