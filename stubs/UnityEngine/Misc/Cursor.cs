// Stand-in for the Unity engine: UnityEngine.Cursor. There is no mouse pointer to show: the cursor keeps its image,
// hotspot and lock state.
namespace UnityEngine {
   public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
   public enum CursorMode { Auto = 0, ForceSoftware = 1 }

   public static class Cursor {
      static Texture2D s_Texture;
      static Vector2 s_Hotspot;

      public static CursorLockMode lockState { get; set; } = CursorLockMode.None;

      // null texture: the system's arrow
      public static void SetCursor( Texture2D texture, Vector2 hotspot, CursorMode cursorMode ){
         s_Texture = texture;
         s_Hotspot = texture == null ? Vector2.zero : hotspot;
      }
   }
}
