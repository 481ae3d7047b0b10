// Stand-in for Unity's UI package (UnityEngine.UI): the auto layout. Layout groups (horizontal, vertical,
// grid), LayoutElement, ContentSizeFitter and AspectRatioFitter keep their settings, and a layout rebuild
// (LayoutRebuilder, immediately or for a rectangle marked for rebuild before the next frame) sizes and places
// the children with Unity's rules. Texts and images have no measured size here (no fonts or drawing): an
// element's sizes come from its LayoutElement and layout groups.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
   public interface ILayoutElement {
      void CalculateLayoutInputHorizontal();
      void CalculateLayoutInputVertical();
      float minWidth { get; }
      float preferredWidth { get; }
      float flexibleWidth { get; }
      float minHeight { get; }
      float preferredHeight { get; }
      float flexibleHeight { get; }
      int layoutPriority { get; }
   }

   public interface ILayoutController {
      void SetLayoutHorizontal();
      void SetLayoutVertical();
   }

   public interface ILayoutGroup : ILayoutController { }
   public interface ILayoutSelfController : ILayoutController { }

   public static class LayoutUtility {
      public static float GetMinSize( RectTransform rect, int axis ) => axis == 0 ? GetLayoutProperty( rect, e => e.minWidth, 0 ) : GetLayoutProperty( rect, e => e.minHeight, 0 );

      public static float GetPreferredSize( RectTransform rect, int axis ) => axis == 0
         ? Mathf.Max( GetLayoutProperty( rect, e => e.minWidth, 0 ), GetLayoutProperty( rect, e => e.preferredWidth, 0 ) )
         : Mathf.Max( GetLayoutProperty( rect, e => e.minHeight, 0 ), GetLayoutProperty( rect, e => e.preferredHeight, 0 ) );

      public static float GetFlexibleSize( RectTransform rect, int axis ) => axis == 0 ? GetLayoutProperty( rect, e => e.flexibleWidth, 0 ) : GetLayoutProperty( rect, e => e.flexibleHeight, 0 );

      // the value of the layout element with the highest priority that sets it (negative values are unset)
      public static float GetLayoutProperty( RectTransform rect, Func<ILayoutElement, float> property, float defaultValue ){
         if( rect == null ) return 0;
         float min = defaultValue;
         int maxPriority = int.MinValue;
         foreach( Component c in rect.GetComponents<Component>() ){
            if( !( c is ILayoutElement e ) ) continue;
            if( c is Behaviour b && !b.isActiveAndEnabled ) continue;
            int priority = e.layoutPriority;
            if( priority < maxPriority ) continue;
            float value = property( e );
            if( value < 0 ) continue;
            if( priority > maxPriority ){
               min = value;
               maxPriority = priority;
            } else if( value > min ){
               min = value;
            }
         }
         return min;
      }
   }

   [RequireComponent( typeof( RectTransform ) )]
   public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup {
      [SerializeField] protected RectOffset m_Padding = new RectOffset();
      [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
      [NonSerialized] RectTransform m_Rect;
      [NonSerialized] readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
      [NonSerialized] Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;

      public RectOffset padding {
         get => m_Padding;
         set { m_Padding = value; SetDirty(); }
      }

      public TextAnchor childAlignment {
         get => m_ChildAlignment;
         set { m_ChildAlignment = value; SetDirty(); }
      }

      protected RectTransform rectTransform => m_Rect ??= transform as RectTransform;

      // the children that take part in the layout (active ones without a LayoutElement that ignores layout)
      protected List<RectTransform> rectChildren => m_RectChildren;

      public virtual void CalculateLayoutInputHorizontal(){
         m_RectChildren.Clear();
         foreach( Transform child in transform ){
            if( !( child is RectTransform rect ) || !child.gameObject.activeInHierarchy ) continue;
            // Only a LayoutElement can take a child out of the layout here; Unity asks every
            // active component that implements ILayoutIgnorer.
            LayoutElement ignorer = child.GetComponent<LayoutElement>();
            if( ignorer != null && ignorer.isActiveAndEnabled && ignorer.ignoreLayout ) continue;
            m_RectChildren.Add( rect );
         }
      }

      public abstract void CalculateLayoutInputVertical();
      public abstract void SetLayoutHorizontal();
      public abstract void SetLayoutVertical();

      public virtual float minWidth => m_TotalMinSize.x;
      public virtual float preferredWidth => m_TotalPreferredSize.x;
      public virtual float flexibleWidth => m_TotalFlexibleSize.x;
      public virtual float minHeight => m_TotalMinSize.y;
      public virtual float preferredHeight => m_TotalPreferredSize.y;
      public virtual float flexibleHeight => m_TotalFlexibleSize.y;
      public virtual int layoutPriority => 0;

      protected float GetTotalMinSize( int axis ) => m_TotalMinSize[axis];
      protected float GetTotalPreferredSize( int axis ) => m_TotalPreferredSize[axis];
      protected float GetTotalFlexibleSize( int axis ) => m_TotalFlexibleSize[axis];

      protected void SetLayoutInputForAxis( float totalMin, float totalPreferred, float totalFlexible, int axis ){
         m_TotalMinSize[axis] = totalMin;
         m_TotalPreferredSize[axis] = totalPreferred;
         m_TotalFlexibleSize[axis] = totalFlexible;
      }

      // where content of the required size starts, by the padding and the child alignment
      protected float GetStartOffset( int axis, float requiredSpaceWithoutPadding ){
         float requiredSpace = requiredSpaceWithoutPadding + ( axis == 0 ? padding.horizontal : padding.vertical );
         float availableSpace = rectTransform.rect.size[axis];
         float surplusSpace = availableSpace - requiredSpace;
         return ( axis == 0 ? padding.left : padding.top ) + surplusSpace * GetAlignmentOnAxis( axis );
      }

      protected float GetAlignmentOnAxis( int axis ) => axis == 0 ? ( (int)childAlignment % 3 ) * 0.5f : ( (int)childAlignment / 3 ) * 0.5f;

      // places the child pos from the left (axis 0) or top (axis 1) edge, keeping its size
      protected void SetChildAlongAxis( RectTransform rect, int axis, float pos ){
         if( rect != null ) Place( rect, axis, pos, rect.sizeDelta[axis], 1f );
      }

      protected void SetChildAlongAxis( RectTransform rect, int axis, float pos, float size ){
         if( rect != null ) Place( rect, axis, pos, size, 1f );
      }

      protected void SetChildAlongAxisWithScale( RectTransform rect, int axis, float pos, float scaleFactor ){
         if( rect != null ) Place( rect, axis, pos, rect.sizeDelta[axis], scaleFactor );
      }

      protected void SetChildAlongAxisWithScale( RectTransform rect, int axis, float pos, float size, float scaleFactor ){
         if( rect != null ) Place( rect, axis, pos, size, scaleFactor );
      }

      // anchored to the parent's upper left corner, with the size and the distance from the edge
      static void Place( RectTransform rect, int axis, float pos, float size, float scaleFactor ){
         rect.anchorMin = Vector2.up;
         rect.anchorMax = Vector2.up;
         Vector2 sizeDelta = rect.sizeDelta;
         sizeDelta[axis] = size;
         rect.sizeDelta = sizeDelta;
         Vector2 anchoredPosition = rect.anchoredPosition;
         anchoredPosition[axis] = axis == 0 ? pos + size * rect.pivot[axis] * scaleFactor : -pos - size * ( 1f - rect.pivot[axis] ) * scaleFactor;
         rect.anchoredPosition = anchoredPosition;
      }

      protected void SetDirty(){
         if( IsActive() ) LayoutRebuilder.MarkLayoutForRebuild( rectTransform );
      }

      /// <summary>
      /// Only enabling and the padding, alignment and spacing setters mark the group for rebuild
      /// here; Unity's group also does when disabled, when its children change and when its
      /// rectangle is resized.
      /// </summary>
      protected override void OnEnable(){
         base.OnEnable();
         SetDirty();
      }
   }

   public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup {
      [SerializeField] protected float m_Spacing;
      [SerializeField] protected bool m_ChildForceExpandWidth = true;
      [SerializeField] protected bool m_ChildForceExpandHeight = true;
      [SerializeField] protected bool m_ChildControlWidth = true;
      [SerializeField] protected bool m_ChildControlHeight = true;
      [SerializeField] protected bool m_ChildScaleWidth;
      [SerializeField] protected bool m_ChildScaleHeight;

      public float spacing { get => m_Spacing; set { m_Spacing = value; SetDirty(); } }

      protected void CalcAlongAxis( int axis, bool isVertical ){
         float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
         bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
         bool useScale = axis == 0 ? m_ChildScaleWidth : m_ChildScaleHeight;
         bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
         float totalMin = combinedPadding, totalPreferred = combinedPadding, totalFlexible = 0;
         bool alongOtherAxis = isVertical ^ ( axis == 1 );
         foreach( RectTransform child in rectChildren ){
            GetChildSizes( child, axis, controlSize, forceExpand, out float min, out float preferred, out float flexible );
            if( useScale ){
               float scale = child.localScale[axis];
               min *= scale;
               preferred *= scale;
               flexible *= scale;
            }
            if( alongOtherAxis ){
               totalMin = Mathf.Max( min + combinedPadding, totalMin );
               totalPreferred = Mathf.Max( preferred + combinedPadding, totalPreferred );
               totalFlexible = Mathf.Max( flexible, totalFlexible );
            } else {
               totalMin += min + m_Spacing;
               totalPreferred += preferred + m_Spacing;
               totalFlexible += flexible;
            }
         }
         if( !alongOtherAxis && rectChildren.Count > 0 ){
            totalMin -= m_Spacing;
            totalPreferred -= m_Spacing;
         }
         totalPreferred = Mathf.Max( totalMin, totalPreferred );
         SetLayoutInputForAxis( totalMin, totalPreferred, totalFlexible, axis );
      }

      protected void SetChildrenAlongAxis( int axis, bool isVertical ){
         float size = rectTransform.rect.size[axis];
         bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
         bool useScale = axis == 0 ? m_ChildScaleWidth : m_ChildScaleHeight;
         bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
         float alignmentOnAxis = GetAlignmentOnAxis( axis );
         bool alongOtherAxis = isVertical ^ ( axis == 1 );
         if( alongOtherAxis ){
            float innerSize = size - ( axis == 0 ? padding.horizontal : padding.vertical );
            foreach( RectTransform child in rectChildren ){
               GetChildSizes( child, axis, controlSize, forceExpand, out float min, out float preferred, out float flexible );
               float scaleFactor = useScale ? child.localScale[axis] : 1f;
               float requiredSpace = Mathf.Clamp( innerSize, min, flexible > 0 ? size : preferred );
               float startOffset = GetStartOffset( axis, requiredSpace * scaleFactor );
               if( controlSize ){
                  SetChildAlongAxisWithScale( child, axis, startOffset, requiredSpace, scaleFactor );
               } else {
                  float offsetInCell = ( requiredSpace - child.sizeDelta[axis] ) * alignmentOnAxis;
                  SetChildAlongAxisWithScale( child, axis, startOffset + offsetInCell, scaleFactor );
               }
            }
            return;
         }
         float pos = axis == 0 ? padding.left : padding.top;
         float itemFlexibleMultiplier = 0;
         float surplusSpace = size - GetTotalPreferredSize( axis );
         if( surplusSpace > 0 ){
            if( GetTotalFlexibleSize( axis ) == 0 ) pos = GetStartOffset( axis, GetTotalPreferredSize( axis ) - ( axis == 0 ? padding.horizontal : padding.vertical ) );
            else if( GetTotalFlexibleSize( axis ) > 0 ) itemFlexibleMultiplier = surplusSpace / GetTotalFlexibleSize( axis );
         }
         float minMaxLerp = 0;
         if( GetTotalMinSize( axis ) != GetTotalPreferredSize( axis ) ) minMaxLerp = Mathf.Clamp01( ( size - GetTotalMinSize( axis ) ) / ( GetTotalPreferredSize( axis ) - GetTotalMinSize( axis ) ) );
         foreach( RectTransform child in rectChildren ){
            GetChildSizes( child, axis, controlSize, forceExpand, out float min, out float preferred, out float flexible );
            float scaleFactor = useScale ? child.localScale[axis] : 1f;
            float childSize = Mathf.Lerp( min, preferred, minMaxLerp ) + flexible * itemFlexibleMultiplier;
            if( controlSize ){
               SetChildAlongAxisWithScale( child, axis, pos, childSize, scaleFactor );
            } else {
               float offsetInCell = ( childSize - child.sizeDelta[axis] ) * alignmentOnAxis;
               SetChildAlongAxisWithScale( child, axis, pos + offsetInCell, scaleFactor );
            }
            pos += childSize * scaleFactor + m_Spacing;
         }
      }

      static void GetChildSizes( RectTransform child, int axis, bool controlSize, bool childForceExpand, out float min, out float preferred, out float flexible ){
         if( !controlSize ){
            min = child.sizeDelta[axis];
            preferred = min;
            flexible = 0;
         } else {
            min = LayoutUtility.GetMinSize( child, axis );
            preferred = LayoutUtility.GetPreferredSize( child, axis );
            flexible = LayoutUtility.GetFlexibleSize( child, axis );
         }
         if( childForceExpand ) flexible = Mathf.Max( flexible, 1 );
      }
   }

   public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup {
      public override void CalculateLayoutInputHorizontal(){
         base.CalculateLayoutInputHorizontal();
         CalcAlongAxis( 0, false );
      }

      public override void CalculateLayoutInputVertical() => CalcAlongAxis( 1, false );
      public override void SetLayoutHorizontal() => SetChildrenAlongAxis( 0, false );
      public override void SetLayoutVertical() => SetChildrenAlongAxis( 1, false );
   }

   public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup {
      public override void CalculateLayoutInputHorizontal(){
         base.CalculateLayoutInputHorizontal();
         CalcAlongAxis( 0, true );
      }

      public override void CalculateLayoutInputVertical() => CalcAlongAxis( 1, true );
      public override void SetLayoutHorizontal() => SetChildrenAlongAxis( 0, true );
      public override void SetLayoutVertical() => SetChildrenAlongAxis( 1, true );
   }

   public class GridLayoutGroup : LayoutGroup {
      public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
      public enum Axis { Horizontal = 0, Vertical = 1 }
      public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

      [SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
      [SerializeField] protected Axis m_StartAxis = Axis.Horizontal;
      [SerializeField] protected Vector2 m_CellSize = new Vector2( 100, 100 );
      [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
      [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
      [SerializeField] protected int m_ConstraintCount = 2;

      Vector2 cellSize => m_CellSize;
      Vector2 spacing => m_Spacing;
      Corner startCorner => m_StartCorner;
      Axis startAxis => m_StartAxis;

      public override void CalculateLayoutInputHorizontal(){
         base.CalculateLayoutInputHorizontal();
         int minColumns, preferredColumns;
         if( m_Constraint == Constraint.FixedColumnCount ){
            minColumns = preferredColumns = m_ConstraintCount;
         } else if( m_Constraint == Constraint.FixedRowCount ){
            minColumns = preferredColumns = Mathf.CeilToInt( rectChildren.Count / (float)m_ConstraintCount - 0.001f );
         } else {
            minColumns = 1;
            preferredColumns = Mathf.CeilToInt( Mathf.Sqrt( rectChildren.Count ) );
         }
         SetLayoutInputForAxis(
            padding.horizontal + ( cellSize.x + spacing.x ) * minColumns - spacing.x,
            padding.horizontal + ( cellSize.x + spacing.x ) * preferredColumns - spacing.x,
            -1, 0 );
      }

      public override void CalculateLayoutInputVertical(){
         int minRows;
         if( m_Constraint == Constraint.FixedColumnCount ){
            minRows = Mathf.CeilToInt( rectChildren.Count / (float)m_ConstraintCount - 0.001f );
         } else if( m_Constraint == Constraint.FixedRowCount ){
            minRows = m_ConstraintCount;
         } else {
            float width = rectTransform.rect.width;
            int cellCountX = Mathf.Max( 1, Mathf.FloorToInt( ( width - padding.horizontal + spacing.x + 0.001f ) / ( cellSize.x + spacing.x ) ) );
            minRows = Mathf.CeilToInt( rectChildren.Count / (float)cellCountX );
         }
         float minSpace = padding.vertical + ( cellSize.y + spacing.y ) * minRows - spacing.y;
         SetLayoutInputForAxis( minSpace, minSpace, -1, 1 );
      }

      public override void SetLayoutHorizontal() => SetCellsAlongAxis( 0 );
      public override void SetLayoutVertical() => SetCellsAlongAxis( 1 );

      void SetCellsAlongAxis( int axis ){
         int count = rectChildren.Count;
         if( axis == 0 ){
            foreach( RectTransform rect in rectChildren ){
               rect.anchorMin = Vector2.up;
               rect.anchorMax = Vector2.up;
               rect.sizeDelta = cellSize;
            }
            return;
         }
         float width = rectTransform.rect.size.x, height = rectTransform.rect.size.y;
         int cellCountX, cellCountY;
         if( m_Constraint == Constraint.FixedColumnCount ){
            cellCountX = m_ConstraintCount;
            cellCountY = count > cellCountX ? count / cellCountX + ( count % cellCountX > 0 ? 1 : 0 ) : 1;
         } else if( m_Constraint == Constraint.FixedRowCount ){
            cellCountY = m_ConstraintCount;
            cellCountX = count > cellCountY ? count / cellCountY + ( count % cellCountY > 0 ? 1 : 0 ) : 1;
         } else {
            cellCountX = cellSize.x + spacing.x <= 0 ? int.MaxValue : Mathf.Max( 1, Mathf.FloorToInt( ( width - padding.horizontal + spacing.x + 0.001f ) / ( cellSize.x + spacing.x ) ) );
            cellCountY = cellSize.y + spacing.y <= 0 ? int.MaxValue : Mathf.Max( 1, Mathf.FloorToInt( ( height - padding.vertical + spacing.y + 0.001f ) / ( cellSize.y + spacing.y ) ) );
         }
         int cornerX = (int)startCorner % 2, cornerY = (int)startCorner / 2;
         int cellsPerMainAxis, actualCellCountX, actualCellCountY;
         if( startAxis == Axis.Horizontal ){
            cellsPerMainAxis = cellCountX;
            actualCellCountX = Mathf.Clamp( cellCountX, 1, Mathf.Max( 1, count ) );
            actualCellCountY = Mathf.Clamp( cellCountY, 1, Mathf.Max( 1, Mathf.CeilToInt( count / (float)cellsPerMainAxis ) ) );
         } else {
            cellsPerMainAxis = cellCountY;
            actualCellCountY = Mathf.Clamp( cellCountY, 1, Mathf.Max( 1, count ) );
            actualCellCountX = Mathf.Clamp( cellCountX, 1, Mathf.Max( 1, Mathf.CeilToInt( count / (float)cellsPerMainAxis ) ) );
         }
         Vector2 requiredSpace = new Vector2( actualCellCountX * cellSize.x + ( actualCellCountX - 1 ) * spacing.x, actualCellCountY * cellSize.y + ( actualCellCountY - 1 ) * spacing.y );
         Vector2 startOffset = new Vector2( GetStartOffset( 0, requiredSpace.x ), GetStartOffset( 1, requiredSpace.y ) );
         for( int i = 0; i < count; i++ ){
            int positionX, positionY;
            if( startAxis == Axis.Horizontal ){
               positionX = i % cellsPerMainAxis;
               positionY = i / cellsPerMainAxis;
            } else {
               positionX = i / cellsPerMainAxis;
               positionY = i % cellsPerMainAxis;
            }
            if( cornerX == 1 ) positionX = actualCellCountX - 1 - positionX;
            if( cornerY == 1 ) positionY = actualCellCountY - 1 - positionY;
            SetChildAlongAxis( rectChildren[i], 0, startOffset.x + ( cellSize[0] + spacing[0] ) * positionX, cellSize[0] );
            SetChildAlongAxis( rectChildren[i], 1, startOffset.y + ( cellSize[1] + spacing[1] ) * positionY, cellSize[1] );
         }
      }
   }

   [RequireComponent( typeof( RectTransform ) )]
   public class LayoutElement : UIBehaviour, ILayoutElement {
      [SerializeField] bool m_IgnoreLayout;
      [SerializeField] float m_MinWidth = -1;
      [SerializeField] float m_MinHeight = -1;
      [SerializeField] float m_PreferredWidth = -1;
      [SerializeField] float m_PreferredHeight = -1;
      [SerializeField] float m_FlexibleWidth = -1;
      [SerializeField] float m_FlexibleHeight = -1;
      [SerializeField] int m_LayoutPriority = 1;

      public virtual bool ignoreLayout { get => m_IgnoreLayout; set { m_IgnoreLayout = value; SetDirty(); } }
      public virtual float minWidth { get => m_MinWidth; set { m_MinWidth = value; SetDirty(); } }
      public virtual float minHeight { get => m_MinHeight; set { m_MinHeight = value; SetDirty(); } }
      public virtual float preferredWidth { get => m_PreferredWidth; set { m_PreferredWidth = value; SetDirty(); } }
      public virtual float preferredHeight { get => m_PreferredHeight; set { m_PreferredHeight = value; SetDirty(); } }
      public virtual float flexibleWidth { get => m_FlexibleWidth; set { m_FlexibleWidth = value; SetDirty(); } }
      public virtual float flexibleHeight { get => m_FlexibleHeight; set { m_FlexibleHeight = value; SetDirty(); } }
      public virtual int layoutPriority { get => m_LayoutPriority; set { m_LayoutPriority = value; SetDirty(); } }

      public virtual void CalculateLayoutInputHorizontal(){ }
      public virtual void CalculateLayoutInputVertical(){ }

      // the parent's layout has to be done again
      void SetDirty(){
         // Only the setters mark a rebuild here; Unity's LayoutElement also does when enabled or
         // disabled and when its parent changes.
         if( IsActive() && transform.parent is RectTransform parent ) LayoutRebuilder.MarkLayoutForRebuild( parent );
      }
   }

   [RequireComponent( typeof( RectTransform ) )]
   public class ContentSizeFitter : UIBehaviour, ILayoutSelfController {
      public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }

      [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
      [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

      public virtual void SetLayoutHorizontal() => HandleSelfFittingAlongAxis( 0 );
      public virtual void SetLayoutVertical() => HandleSelfFittingAlongAxis( 1 );

      /// <summary>
      /// This fitter never queues a rebuild itself, so it sizes its rectangle only in a rebuild
      /// that reaches it; Unity's marks its rectangle for rebuild when enabled and when resized.
      /// </summary>
      void HandleSelfFittingAlongAxis( int axis ){
         FitMode fitting = axis == 0 ? m_HorizontalFit : m_VerticalFit;
         if( fitting == FitMode.Unconstrained || !( transform is RectTransform rect ) ) return;
         float size = fitting == FitMode.MinSize ? LayoutUtility.GetMinSize( rect, axis ) : LayoutUtility.GetPreferredSize( rect, axis );
         rect.SetSizeWithCurrentAnchors( (RectTransform.Axis)axis, size );
      }
   }

   [RequireComponent( typeof( RectTransform ) )]
   public class AspectRatioFitter : UIBehaviour, ILayoutSelfController {
      public enum AspectMode { None = 0, WidthControlsHeight = 1, HeightControlsWidth = 2, FitInParent = 3, EnvelopeParent = 4 }

      [SerializeField] AspectMode m_AspectMode = AspectMode.None;
      [SerializeField] float m_AspectRatio = 1;

      public float aspectRatio { get => m_AspectRatio; set { m_AspectRatio = value; UpdateRect(); } }

      public virtual void SetLayoutHorizontal(){ }
      public virtual void SetLayoutVertical(){ }

      /// <summary>
      /// The ratio is applied only on enable and when aspectRatio is set; Unity's fitter also
      /// applies it again whenever its rectangle changes size.
      /// </summary>
      protected override void OnEnable(){
         base.OnEnable();
         UpdateRect();
      }

      // sizes the rectangle to the aspect ratio, as the mode says
      void UpdateRect(){
         if( !IsActive() || !( transform is RectTransform rect ) || m_AspectRatio <= 0 ) return;
         switch( m_AspectMode ){
            case AspectMode.HeightControlsWidth:
               rect.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, rect.rect.height * m_AspectRatio );
               break;
            case AspectMode.WidthControlsHeight:
               rect.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, rect.rect.width / m_AspectRatio );
               break;
            case AspectMode.FitInParent:
            case AspectMode.EnvelopeParent:
               if( !( rect.parent is RectTransform parent ) ) break;
               Vector2 parentSize = parent.rect.size;
               Vector2 size = Vector2.zero;
               if( parentSize.y * m_AspectRatio < parentSize.x ^ m_AspectMode == AspectMode.FitInParent ){
                  size.y = parentSize.x / m_AspectRatio - parentSize.y;
               } else {
                  size.x = parentSize.y * m_AspectRatio - parentSize.x;
               }
               rect.anchorMin = Vector2.zero;
               rect.anchorMax = Vector2.one;
               rect.anchoredPosition = Vector2.zero;
               rect.sizeDelta = size;
               break;
         }
      }
   }

   // Rebuilds the layout under a rectangle: sizes are gathered from the children up, then set from the top
   // down, first horizontally, then vertically. MarkLayoutForRebuild queues the outermost rectangle with a layout
   // group, rebuilt before the next frame's updates.
   public static class LayoutRebuilder {
      static readonly List<RectTransform> s_Dirty = new List<RectTransform>();
      static bool s_Hooked;

      public static void ForceRebuildLayoutImmediate( RectTransform layoutRoot ){
         if( layoutRoot == null ) return;
         PerformLayoutCalculation( layoutRoot, e => e.CalculateLayoutInputHorizontal() );
         PerformLayoutControl( layoutRoot, c => c.SetLayoutHorizontal() );
         PerformLayoutCalculation( layoutRoot, e => e.CalculateLayoutInputVertical() );
         PerformLayoutControl( layoutRoot, c => c.SetLayoutVertical() );
      }

      public static void MarkLayoutForRebuild( RectTransform rect ){
         if( rect == null ) return;
         RectTransform layoutRoot = rect;
         for( Transform t = rect.parent; t is RectTransform parent; t = t.parent ){
            if( !HasLayoutGroup( parent ) ) break;
            layoutRoot = parent;
         }
         // A rectangle is queued even with no layout component on it; Unity skips such a root.
         if( !s_Dirty.Contains( layoutRoot ) ) s_Dirty.Add( layoutRoot );
         if( !s_Hooked ){
            s_Hooked = true;
            // Queued roots are rebuilt before the next frame's updates here; Unity rebuilds them
            // within the same frame, after LateUpdate, just before the canvases render.
            FrameLoop.earlyUpdate += RebuildDirty;
         }
      }

      static void RebuildDirty(){
         RectTransform[] dirty = s_Dirty.ToArray();
         s_Dirty.Clear();
         foreach( RectTransform rect in dirty ){
            if( rect != null && rect.gameObject.activeInHierarchy ) ForceRebuildLayoutImmediate( rect );
         }
      }

      static bool HasLayoutGroup( RectTransform rect ){
         foreach( Component c in rect.GetComponents<Component>() ){
            if( c is ILayoutGroup && c is Behaviour b && b.isActiveAndEnabled ) return true;
         }
         return false;
      }

      static List<Component> ActiveComponents<T>( RectTransform rect ){
         List<Component> result = new List<Component>();
         foreach( Component c in rect.GetComponents<Component>() ){
            if( c is T && ( !( c is Behaviour b ) || b.isActiveAndEnabled ) ) result.Add( c );
         }
         return result;
      }

      // children first: a layout group needs its children's sizes
      static void PerformLayoutCalculation( RectTransform rect, Action<ILayoutElement> action ){
         if( rect == null || !rect.gameObject.activeInHierarchy ) return;
         List<Component> elements = ActiveComponents<ILayoutElement>( rect );
         if( elements.Count > 0 ){
            foreach( Transform child in rect ){
               if( child is RectTransform r ) PerformLayoutCalculation( r, action );
            }
         }
         foreach( Component c in elements ) action( (ILayoutElement)c );
      }

      // parents first: self-controllers (fitters) before the layout groups that place the children
      static void PerformLayoutControl( RectTransform rect, Action<ILayoutController> action ){
         if( rect == null || !rect.gameObject.activeInHierarchy ) return;
         List<Component> controllers = ActiveComponents<ILayoutController>( rect );
         if( controllers.Count == 0 ) return;
         foreach( Component c in controllers ){
            if( c is ILayoutSelfController ) action( (ILayoutController)c );
         }
         foreach( Component c in controllers ){
            if( !( c is ILayoutSelfController ) ) action( (ILayoutController)c );
         }
         foreach( Transform child in rect ){
            if( child is RectTransform r ) PerformLayoutControl( r, action );
         }
      }
   }
}
