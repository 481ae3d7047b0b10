// Stand-in for the Unity engine: UnityEngine.Profiling.Profiler. Sampling is a no-op (there is no profiler).
namespace UnityEngine.Profiling {
   public static class Profiler {
      public static void BeginSample( string name ){ }
      public static void BeginSample( string name, Object targetObject ){ }
      public static void EndSample(){ }
   }
}
