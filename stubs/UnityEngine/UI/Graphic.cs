// Stand-in for Unity's UI package (UnityEngine.UI): Graphic and MaskableGraphic, the drawn elements Image,
// RawImage and Text, and the masks. Nothing is drawn: colors, sprites, textures, fill settings and texts keep
// the values set and are read back.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
   [RequireComponent( typeof( RectTransform ) )]
   public abstract class Graphic : UIBehaviour {
      [SerializeField] protected Material m_Material;
      [SerializeField] Color m_Color = Color.white;
      [SerializeField] bool m_RaycastTarget = true;
      [System.NonSerialized] RectTransform m_RectTransform;
      // the color a cross-fade ends at (the renderer's tint, which multiplies color when drawn)
      [System.NonSerialized] Color m_CrossFadeColor = Color.white;

      public virtual Color color {
         get => m_Color;
         set => m_Color = value;
      }

      public virtual bool raycastTarget {
         get => m_RaycastTarget;
         set => m_RaycastTarget = value;
      }

      static Material s_DefaultGraphicMaterial;

      // the material shared by the graphics that set none (Unity's default UI material)
      public static Material defaultGraphicMaterial => s_DefaultGraphicMaterial ??= new Material( Shader.Find( "UI/Default" ) ){ name = "Default UI Material" };

      public virtual Material material {
         get => m_Material != null ? m_Material : defaultGraphicMaterial;
         set => m_Material = value;
      }

      // the material the element is drawn with (the masks here change nothing)
      public virtual Material materialForRendering => material;

      public RectTransform rectTransform => m_RectTransform ??= transform as RectTransform;

      // the nearest canvas up the hierarchy
      public Canvas canvas => GetComponentInParent<Canvas>( true );

      public virtual void SetMaterialDirty(){ }

      // fades the renderer's tint to the color; nothing is drawn, so it ends there at once
      public virtual void CrossFadeColor( Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha ){
         m_CrossFadeColor = useAlpha ? targetColor : new Color( targetColor.r, targetColor.g, targetColor.b, m_CrossFadeColor.a );
      }
   }

   // a graphic that masks clip (nothing is drawn, so nothing is clipped)
   public abstract class MaskableGraphic : Graphic {
   }

   public class Image : MaskableGraphic {
      public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
      public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
      public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
      public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
      public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

      [SerializeField] Sprite m_Sprite;
      [SerializeField] Type m_Type = Type.Simple;
      [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
      [SerializeField] float m_FillAmount = 1f;
      [SerializeField] bool m_FillClockwise = true;
      [SerializeField] int m_FillOrigin;

      public Sprite sprite {
         get => m_Sprite;
         set => m_Sprite = value;
      }

      public Type type {
         get => m_Type;
         set => m_Type = value;
      }

      public FillMethod fillMethod {
         get => m_FillMethod;
         set => m_FillMethod = value;
      }

      public float fillAmount {
         get => m_FillAmount;
         set => m_FillAmount = Mathf.Clamp01( value );
      }

      public bool fillClockwise {
         get => m_FillClockwise;
         set => m_FillClockwise = value;
      }

      public int fillOrigin {
         get => m_FillOrigin;
         set => m_FillOrigin = value;
      }
   }

   public class RawImage : MaskableGraphic {
      [SerializeField] Texture m_Texture;
      [SerializeField] Rect m_UVRect = new Rect( 0f, 0f, 1f, 1f );

      public Texture texture {
         get => m_Texture;
         set => m_Texture = value;
      }

      public Rect uvRect {
         get => m_UVRect;
         set => m_UVRect = value;
      }
   }

   public class Text : MaskableGraphic {
      [SerializeField] protected string m_Text = "";
      [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
      [SerializeField] int m_FontSize = 14;

      public virtual string text {
         get => m_Text;
         set => m_Text = value ?? "";
      }

      public TextAnchor alignment {
         get => m_Alignment;
         set => m_Alignment = value;
      }

      public int fontSize {
         get => m_FontSize;
         set => m_FontSize = value;
      }
   }

   // clips its children to its graphic (nothing is drawn, so nothing is clipped)
   [RequireComponent( typeof( RectTransform ) )]
   public class Mask : UIBehaviour {
   }

   // clips its children to its rectangle (nothing is drawn, so nothing is clipped)
   [RequireComponent( typeof( RectTransform ) )]
   public class RectMask2D : UIBehaviour {
   }
}
