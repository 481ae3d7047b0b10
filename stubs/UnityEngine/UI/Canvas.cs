// Stand-in for Unity's UI module and package: Canvas (the root of a UI, its render mode and scale), CanvasGroup
// (alpha and interactivity of a subtree), ICanvasRaycastFilter, CanvasScaler and GraphicRaycaster. Nothing is
// drawn; the values are kept, a root canvas's rectangle spans the screen, and a disabled raycaster (or a
// CanvasGroup that blocks no raycasts or is not interactable) keeps the Player's clicks off its UI.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine {
   public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

   [RequireComponent( typeof( RectTransform ) )]
   public sealed class Canvas : Behaviour {
      [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
      [SerializeField] Camera m_Camera;
      [SerializeField] float m_ScaleFactor = 1f;
      [SerializeField] int m_SortingOrder;

      public RenderMode renderMode {
         get => m_RenderMode;
         set { m_RenderMode = value; DriveRootRect(); }
      }

      public Camera worldCamera {
         get => m_Camera;
         set { m_Camera = value; DriveRootRect(); }
      }

      public int sortingOrder {
         get => m_SortingOrder;
         set => m_SortingOrder = value;
      }

      public float scaleFactor {
         get => m_ScaleFactor;
         set { m_ScaleFactor = value; DriveRootRect(); }
      }

      public bool isRootCanvas {
         get {
            for( Transform t = transform.parent; t != null; t = t.parent ){
               if( t.GetComponent<Canvas>() != null ) return false;
            }
            return true;
         }
      }

      // the outermost canvas this one is part of
      public Canvas rootCanvas {
         get {
            Canvas root = this;
            for( Transform t = transform.parent; t != null; t = t.parent ){
               Canvas c = t.GetComponent<Canvas>();
               if( c != null ) root = c;
            }
            return root;
         }
      }

      internal override void Internal_Activate(){
         base.Internal_Activate();
         DriveRootRect();
      }

      // a root screen-space canvas covers the screen, or the view of the camera that draws it
      void DriveRootRect(){
         if( m_RenderMode == RenderMode.WorldSpace || !isRootCanvas ) return;
         if( transform is RectTransform rt ) rt.DriveAsRootCanvas( m_ScaleFactor, m_RenderMode == RenderMode.ScreenSpaceCamera && m_Camera != null ? this : null );
      }
   }

   public sealed class CanvasGroup : Behaviour {
      [SerializeField] float m_Alpha = 1f;
      [SerializeField] bool m_Interactable = true;
      [SerializeField] bool m_BlocksRaycasts = true;
      [SerializeField] bool m_IgnoreParentGroups;

      public float alpha {
         get => m_Alpha;
         set => m_Alpha = Mathf.Clamp01( value );
      }

      public bool interactable {
         get => m_Interactable;
         set => m_Interactable = value;
      }

      public bool blocksRaycasts {
         get => m_BlocksRaycasts;
         set => m_BlocksRaycasts = value;
      }

      public bool ignoreParentGroups {
         get => m_IgnoreParentGroups;
         set => m_IgnoreParentGroups = value;
      }
   }

   public interface ICanvasRaycastFilter {
      bool IsRaycastLocationValid( Vector2 sp, Camera eventCamera );
   }
}

namespace UnityEngine.UI {
   [RequireComponent( typeof( Canvas ) )]
   public class CanvasScaler : UIBehaviour {
      public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }

      [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
      [SerializeField] Vector2 m_ReferenceResolution = new Vector2( 800f, 600f );
      [SerializeField] float m_MatchWidthOrHeight;

      public Vector2 referenceResolution {
         get => m_ReferenceResolution;
         set => m_ReferenceResolution = value;
      }

      protected override void OnEnable(){
         base.OnEnable();
         Handle();
      }

      protected virtual void Update() => Handle();

      // sets the canvas's scale for the screen size, as Unity's scaler does
      void Handle(){
         Canvas canvas = GetComponent<Canvas>();
         if( canvas == null || !canvas.isRootCanvas ) return;
         float scale = 1f;
         if( m_UiScaleMode == ScaleMode.ScaleWithScreenSize && m_ReferenceResolution.x > 0f && m_ReferenceResolution.y > 0f ){
            float logWidth = Mathf.Log( Screen.width / m_ReferenceResolution.x, 2f );
            float logHeight = Mathf.Log( Screen.height / m_ReferenceResolution.y, 2f );
            scale = Mathf.Pow( 2f, Mathf.Lerp( logWidth, logHeight, m_MatchWidthOrHeight ) );
         }
         if( canvas.scaleFactor != scale ) canvas.scaleFactor = scale;
      }
   }

   // Finds the graphics of its canvas under the pointer: those that are raycast targets, whose rectangle holds
   // the point and whose raycast filters accept it, not under a CanvasGroup that blocks no raycasts. Later drawn
   // graphics (further down the hierarchy) are in front. While disabled, its canvas takes no clicks.
   [RequireComponent( typeof( Canvas ) )]
   public class GraphicRaycaster : BaseRaycaster {
      public override Camera eventCamera {
         get {
            Canvas canvas = GetComponent<Canvas>();
            if( canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ) return null;
            return canvas.worldCamera;
         }
      }

      public override void Raycast( PointerEventData eventData, List<RaycastResult> resultAppendList ){
         Canvas canvas = GetComponent<Canvas>();
         if( canvas == null ) return;
         Camera cam = eventCamera;
         int depth = 0;
         foreach( Graphic g in GetComponentsInChildren<Graphic>() ){
            depth++;
            if( !g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null ) continue;
            if( !RectTransformUtility.RectangleContainsScreenPoint( g.rectTransform, eventData.position, cam ) ) continue;
            if( !PassesFilters( g.gameObject, eventData.position, cam ) ) continue;
            resultAppendList.Add( new RaycastResult{ gameObject = g.gameObject, module = this, depth = depth, sortingOrder = canvas.sortingOrder, screenPosition = eventData.position } );
         }
      }

      // the raycast filters (and blocking CanvasGroups) from the graphic up to its canvas
      static bool PassesFilters( GameObject go, Vector2 screenPosition, Camera cam ){
         bool ignoreParentGroups = false;
         for( Transform t = go.transform; t != null; t = t.parent ){
            foreach( Component c in t.GetComponents<Component>() ){
               if( c is Behaviour b && !b.isActiveAndEnabled ) continue;
               if( c is CanvasGroup group ){
                  if( ignoreParentGroups ) continue;
                  if( !group.blocksRaycasts ) return false;
                  if( group.ignoreParentGroups ) ignoreParentGroups = true;
               } else if( c is ICanvasRaycastFilter filter && !filter.IsRaycastLocationValid( screenPosition, cam ) ){
                  return false;
               }
            }
            if( t.GetComponent<Canvas>() != null && t.parent == null ) break;
         }
         return true;
      }
   }
}
