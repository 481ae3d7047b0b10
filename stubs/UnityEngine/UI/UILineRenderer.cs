// Stand-in for the UI line renderer of the Unity UI Extensions (a graphic that draws a line through its points),
// named by the game in UnityEngine.UI. Nothing is drawn; the points are kept and read back.
namespace UnityEngine.UI {
   public class UILineRenderer : MaskableGraphic {
      [SerializeField] Vector2[] m_points = new Vector2[0];

      // the points of the line, in the graphic's local space
      public Vector2[] Points {
         get => m_points;
         set => m_points = value ?? new Vector2[0];
      }
   }
}
