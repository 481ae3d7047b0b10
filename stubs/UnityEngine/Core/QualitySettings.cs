// Stand-in for the Unity engine: UnityEngine.QualitySettings, the values of the quality settings
// (the Player paces its frames by vSyncCount).
namespace UnityEngine {
   public static class QualitySettings {
      // 0: no waiting for the display; 1: one frame per display refresh (60 Hz), 2: every second refresh ...
      public static int vSyncCount { get; set; } = 1;
   }
}
