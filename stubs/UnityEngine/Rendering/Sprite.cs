// Stand-in for the Unity engine: UnityEngine.Sprite, a rectangle of a texture with a pivot. Nothing is drawn;
// the sprite keeps its texture and geometry.
namespace UnityEngine {
   public class Sprite : Object {
      Texture2D m_Texture;
      Rect m_Rect;
      Vector2 m_Pivot;
      float m_PixelsPerUnit = 100f;
      Vector4 m_Border;

      // a blank placeholder (missing art): a 1x1 texture
      Sprite(){
         m_Texture = new Texture2D( 1, 1 );
         m_Rect = new Rect( 0f, 0f, 1f, 1f );
         m_Pivot = new Vector2( 0.5f, 0.5f );
      }

      Sprite( Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, Vector4 border ){
         m_Texture = texture;
         m_Rect = rect;
         m_Pivot = new Vector2( pivot.x * rect.width, pivot.y * rect.height );
         m_PixelsPerUnit = pixelsPerUnit;
         m_Border = border;
      }

      // pivot is relative to the rect (0..1)
      public static Sprite Create( Texture2D texture, Rect rect, Vector2 pivot ) => Create( texture, rect, pivot, 100f );

      public static Sprite Create( Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit ){
         if( texture == null ) throw new System.ArgumentNullException( nameof( texture ) );
         if( rect.x < 0f || rect.y < 0f || rect.xMax > texture.width + 0.001f || rect.yMax > texture.height + 0.001f ){
            Debug.LogError( "Could not create a sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture." );
            return null;
         }
         return new Sprite( texture, rect, pivot, pixelsPerUnit, Vector4.zero );
      }

      public Texture2D texture => m_Texture;
      // the sprite's rectangle in its texture, in pixels
      public Rect rect => m_Rect;
      public Rect textureRect => m_Rect;
      // in pixels, from the rect's lower left corner
      public Vector2 pivot => m_Pivot;
      public float pixelsPerUnit => m_PixelsPerUnit;
      // left, bottom, right, top, in pixels
      public Vector4 border => m_Border;

      // the texture coordinates of the sprite's corners (its mesh is the rectangle)
      public Vector2[] uv {
         get {
            float w = m_Texture != null && m_Texture.width > 0 ? m_Texture.width : 1f, h = m_Texture != null && m_Texture.height > 0 ? m_Texture.height : 1f;
            return new[]{
               new Vector2( m_Rect.xMin / w, m_Rect.yMax / h ), new Vector2( m_Rect.xMax / w, m_Rect.yMax / h ),
               new Vector2( m_Rect.xMax / w, m_Rect.yMin / h ), new Vector2( m_Rect.xMin / w, m_Rect.yMin / h )
            };
         }
      }
   }
}
