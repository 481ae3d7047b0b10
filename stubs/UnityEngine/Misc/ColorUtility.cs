// Stand-in for the Unity engine: UnityEngine.ColorUtility (a colour as an HTML hex string).
namespace UnityEngine {
   public static class ColorUtility {
      // "RRGGBB", upper case, of the colour's 8-bit channels
      public static string ToHtmlStringRGB( Color color ){
         Color32 c = color;
         return c.r.ToString( "X2" ) + c.g.ToString( "X2" ) + c.b.ToString( "X2" );
      }
   }
}
