// Stand-in for the Unity engine: UnityEngine.SystemInfo, the machine's values (memory sizes in megabytes).
using System;

namespace UnityEngine {
   public static class SystemInfo {
      public static int systemMemorySize => (int)( GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / ( 1024 * 1024 ) );
      // there is no graphics card here: the size a common one has
      public static int graphicsMemorySize => 8192;
      // nothing draws here, as with Unity's -nographics player
      public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
   }
}
