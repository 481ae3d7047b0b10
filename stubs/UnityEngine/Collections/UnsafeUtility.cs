// Stand-in for Unity.Collections.LowLevel.Unsafe: UnsafeUtility (reinterpreting references) and the
// leak detection mode (nothing leaks here: native arrays are managed memory).
namespace Unity.Collections {
   public enum NativeLeakDetectionMode { Disabled = 1, Enabled = 2, EnabledWithStackTrace = 3 }
}

namespace Unity.Collections.LowLevel.Unsafe {
   public static class UnsafeUtility {
      static NativeLeakDetectionMode s_LeakDetectionMode = NativeLeakDetectionMode.Enabled;

      public static void SetLeakDetectionMode( NativeLeakDetectionMode value ){ s_LeakDetectionMode = value; }

      // the same memory seen as another type
      public static ref U As<T, U>( ref T from ) => ref System.Runtime.CompilerServices.Unsafe.As<T, U>( ref from );
   }
}
