// Stand-in for the Unity player: starts the game's code and runs its frames.
// Usage: dotnet run --project stubs/Player [-- --frames N]
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Player {
   public static partial class Program {
      // the game time that a frame takes under a command script (and in the tests): one 60 Hz frame
      public const float FrameStep = 1f / 60f;

      public static int Main( string[] args ){
         int frames = -1;
         for( int i = 0; i < args.Length; i++ ){
            if( args[i] == "--frames" && i + 1 < args.Length ) frames = int.Parse( args[++i] );
         }

         FrameLoop.Begin();
         RunInitializers( Assembly.Load( "Game" ) );

         Stopwatch clock = Stopwatch.StartNew();
         for( int frame = 0; frames < 0 || frame < frames; frame++ ){
            double frameStart = clock.Elapsed.TotalSeconds;

            InputStep( args, frame );

            try {
               FrameLoop.RunFrame();
            } catch( Exception e ){
               UnityEngine.Debug.LogException( e );
            }
            if( FrameLoop.hasQuit ) break;
            Pace( clock, frameStart );
         }
         FrameLoop.Shutdown();
         // the player ends here, whatever threads the game still runs
         Environment.Exit( FrameLoop.exitCode );
         return FrameLoop.exitCode;
      }

      // the per-frame input step, before the frame runs (the input commands, stubs/Player/Input*.cs, implement it)
      static partial void InputStep( string[] args, int frame );

      // calls every [RuntimeInitializeOnLoadMethod] of the game, in the engine's order of load types
      static void RunInitializers( Assembly game ){
         RuntimeInitializeLoadType[] order = {
            RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded,
            RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad,
            RuntimeInitializeLoadType.AfterSceneLoad
         };
         List<(MethodInfo method, RuntimeInitializeLoadType loadType)> methods = new List<(MethodInfo, RuntimeInitializeLoadType)>();
         foreach( Type type in game.GetTypes() ){
            if( type.ContainsGenericParameters ) continue;
            foreach( MethodInfo m in type.GetMethods( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ){
               RuntimeInitializeOnLoadMethodAttribute attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
               if( attr != null && m.GetParameters().Length == 0 ) methods.Add( (m, attr.loadType) );
            }
         }
         foreach( RuntimeInitializeLoadType loadType in order ){
            foreach( (MethodInfo method, RuntimeInitializeLoadType methodLoadType) in methods ){
               if( methodLoadType != loadType ) continue;
               try {
                  method.Invoke( null, null );
               } catch( TargetInvocationException e ){
                  UnityEngine.Debug.LogException( e.InnerException ?? e );
               }
            }
         }
      }

      // waits out the rest of the frame: Application.targetFrameRate, else the display refresh (60 Hz) when vSync is on
      static void Pace( Stopwatch clock, double frameStart ){
         double frameTime = Application.targetFrameRate > 0 ? 1.0 / Application.targetFrameRate
            : QualitySettings.vSyncCount > 0 ? QualitySettings.vSyncCount / 60.0 : 0.0;
         double wait = frameStart + frameTime - clock.Elapsed.TotalSeconds;
         if( wait > 0 ) Thread.Sleep( TimeSpan.FromSeconds( wait ) );
      }
   }
}
