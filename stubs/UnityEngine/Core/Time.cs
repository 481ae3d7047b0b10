// Stand-in for the Unity engine: UnityEngine.Time, the clocks of the player loop (advanced once a frame).
using System.Diagnostics;

namespace UnityEngine {
   public static class Time {
      static readonly Stopwatch s_Clock = Stopwatch.StartNew();
      static double s_LastFrameStart = -1;
      static double s_Time, s_UnscaledTime;
      static float s_DeltaTime, s_UnscaledDeltaTime;
      static float s_TimeScale = 1f;

      public static float time => (float)s_Time;
      public static float unscaledTime => (float)s_UnscaledTime;
      public static float deltaTime => s_DeltaTime;
      public static float unscaledDeltaTime => s_UnscaledDeltaTime;
      // the longest step one frame takes, as Unity's default "Maximum Allowed Timestep"
      const float maximumDeltaTime = 0.3333333f;
      public static int frameCount { get; private set; }
      public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;
      public static double realtimeSinceStartupAsDouble => s_Clock.Elapsed.TotalSeconds;
      // the time stamp of an input event: the game's unscaled time while frames take a fixed step, so that a key held
      // for some frames is held for the game time they take
      internal static double inputEventTime => captureDeltaTime > 0f ? s_UnscaledTime : realtimeSinceStartupAsDouble;
      // when above zero, each frame advances the clocks by exactly this much, whatever real time passed
      public static float captureDeltaTime { get; set; }

      public static float timeScale {
         get => s_TimeScale;
         set {
            if( value < 0f ) throw new System.ArgumentException( "Time.timeScale can't be negative" );
            s_TimeScale = value;
         }
      }

      internal static void Begin(){
         if( s_LastFrameStart < 0 ) s_LastFrameStart = s_Clock.Elapsed.TotalSeconds;
      }

      internal static void BeginFrame(){
         double now = s_Clock.Elapsed.TotalSeconds;
         float delta = captureDeltaTime > 0f ? captureDeltaTime : (float)System.Math.Min( now - s_LastFrameStart, maximumDeltaTime );
         s_LastFrameStart = now;
         frameCount++;
         s_UnscaledDeltaTime = delta;
         s_DeltaTime = delta * s_TimeScale;
         s_UnscaledTime += delta;
         s_Time += s_DeltaTime;
      }
   }
}
