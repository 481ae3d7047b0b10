// Stand-in for the Unity engine: UnityEngine.Assertions.Assert.
namespace UnityEngine.Assertions {
   public static class Assert {
      // when false, a failed assertion is logged instead of thrown
      public static bool raiseExceptions = true;
   }
}
