// Stand-in for the Unity engine: UnityEngine.TextCore glyph metrics and glyph rectangles (plain values).
namespace UnityEngine.TextCore {
   // a glyph's size and placement on the baseline, in pixels
   public struct GlyphMetrics {
      public GlyphMetrics( float width, float height, float bearingX, float bearingY, float advance ){
         this.width = width;
         this.height = height;
         horizontalBearingX = bearingX;
         horizontalBearingY = bearingY;
         horizontalAdvance = advance;
      }

      public float width { get; set; }
      public float height { get; set; }
      public float horizontalBearingX { get; set; }
      public float horizontalBearingY { get; set; }
      public float horizontalAdvance { get; set; }
   }

   // a glyph's rectangle in its atlas texture, in whole pixels
   public struct GlyphRect {
      public GlyphRect( Rect rect ){
         x = (int)rect.x;
         y = (int)rect.y;
         width = (int)rect.width;
         height = (int)rect.height;
      }

      public int x { get; set; }
      public int y { get; set; }
      public int width { get; set; }
      public int height { get; set; }
   }
}
