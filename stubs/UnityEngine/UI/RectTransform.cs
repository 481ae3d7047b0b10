// Stand-in for Unity's UI module: RectTransform (the rectangle of a UI object: anchors, pivot, size and
// position relative to its parent's rectangle), RectTransformUtility (screen/rectangle conversions),
// RectOffset (layout padding) and TextAnchor (the nine alignments of layouts).
using System;
using System.Collections.Generic;

namespace UnityEngine {
   public enum TextAnchor {
      UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
      LowerLeft = 6, LowerCenter = 7, LowerRight = 8
   }

   [Serializable]
   public class RectOffset {
      [SerializeField] int m_Left, m_Right, m_Top, m_Bottom;

      public RectOffset(){ }

      public RectOffset( int left, int right, int top, int bottom ){
         m_Left = left;
         m_Right = right;
         m_Top = top;
         m_Bottom = bottom;
      }

      public int left { get => m_Left; set => m_Left = value; }
      public int right { get => m_Right; set => m_Right = value; }
      public int top { get => m_Top; set => m_Top = value; }
      public int bottom { get => m_Bottom; set => m_Bottom = value; }
      public int horizontal => m_Left + m_Right;
      public int vertical => m_Top + m_Bottom;

      public override string ToString() => "RectOffset (l:" + m_Left + " r:" + m_Right + " t:" + m_Top + " b:" + m_Bottom + ")";
   }

   // The rectangle follows Unity's rules: its size is the parent's size times (anchorMax - anchorMin) plus
   // sizeDelta; the pivot sits at anchoredPosition from the anchor reference point in the parent's rectangle.
   // localPosition stays the one truth of the position (anchoredPosition is read from and written to it); a change of
   // the rectangle keeps its children's anchored positions, as in Unity.
   public sealed class RectTransform : Transform {
      public enum Axis { Horizontal = 0, Vertical = 1 }

      Vector2 m_AnchorMin = new Vector2( 0.5f, 0.5f );
      Vector2 m_AnchorMax = new Vector2( 0.5f, 0.5f );
      Vector2 m_Pivot = new Vector2( 0.5f, 0.5f );
      Vector2 m_SizeDelta = new Vector2( 100f, 100f );

      RectTransform() { }

      public Vector2 anchorMin {
         get => m_AnchorMin;
         set { Vector2 ap = anchoredPosition; Resize( () => m_AnchorMin = value ); anchoredPosition = ap; }
      }

      public Vector2 anchorMax {
         get => m_AnchorMax;
         set { Vector2 ap = anchoredPosition; Resize( () => m_AnchorMax = value ); anchoredPosition = ap; }
      }

      public Vector2 pivot {
         get => m_Pivot;
         set { Vector2 ap = anchoredPosition; Resize( () => m_Pivot = value ); anchoredPosition = ap; }
      }

      public Vector2 sizeDelta {
         get => m_SizeDelta;
         set { Vector2 ap = anchoredPosition; Resize( () => m_SizeDelta = value ); anchoredPosition = ap; }
      }

      public Vector2 anchoredPosition {
         get {
            Vector2 reference = AnchorReference();
            return new Vector2( m_LocalPosition.x - reference.x, m_LocalPosition.y - reference.y );
         }
         set {
            Vector2 reference = AnchorReference();
            localPosition = new Vector3( reference.x + value.x, reference.y + value.y, m_LocalPosition.z );
         }
      }

      public Vector2 offsetMin {
         get => anchoredPosition - Vector2.Scale( m_SizeDelta, m_Pivot );
         set {
            Vector2 offset = value - ( anchoredPosition - Vector2.Scale( m_SizeDelta, m_Pivot ) );
            Vector2 ap = anchoredPosition;
            m_SizeDelta -= offset;
            anchoredPosition = ap + Vector2.Scale( offset, Vector2.one - m_Pivot );
         }
      }

      public Vector2 offsetMax {
         get => anchoredPosition + Vector2.Scale( m_SizeDelta, Vector2.one - m_Pivot );
         set {
            Vector2 offset = value - ( anchoredPosition + Vector2.Scale( m_SizeDelta, Vector2.one - m_Pivot ) );
            Vector2 ap = anchoredPosition;
            m_SizeDelta += offset;
            anchoredPosition = ap + Vector2.Scale( offset, m_Pivot );
         }
      }

      // the rectangle in local space (the pivot is at 0,0)
      public Rect rect {
         get {
            Vector2 size = Size();
            return new Rect( -m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y );
         }
      }

      public void SetSizeWithCurrentAnchors( Axis axis, float size ){
         int i = (int)axis;
         Vector2 ap = anchoredPosition;
         Vector2 delta = m_SizeDelta;
         delta[i] = size - ParentRect().size[i] * ( m_AnchorMax[i] - m_AnchorMin[i] );
         Resize( () => m_SizeDelta = delta );
         anchoredPosition = ap;
      }

      // bottom-left, top-left, top-right, bottom-right
      public void GetLocalCorners( Vector3[] fourCornersArray ){
         if( fourCornersArray == null || fourCornersArray.Length < 4 ){
            Debug.LogError( "Calling GetLocalCorners with an array that is null or has less than 4 elements." );
            return;
         }
         Rect r = rect;
         fourCornersArray[0] = new Vector3( r.xMin, r.yMin, 0f );
         fourCornersArray[1] = new Vector3( r.xMin, r.yMax, 0f );
         fourCornersArray[2] = new Vector3( r.xMax, r.yMax, 0f );
         fourCornersArray[3] = new Vector3( r.xMax, r.yMin, 0f );
      }

      public void GetWorldCorners( Vector3[] fourCornersArray ){
         if( fourCornersArray == null || fourCornersArray.Length < 4 ){
            Debug.LogError( "Calling GetWorldCorners with an array that is null or has less than 4 elements." );
            return;
         }
         GetLocalCorners( fourCornersArray );
         for( int i = 0; i < 4; i++ ) fourCornersArray[i] = TransformPoint( fourCornersArray[i] );
      }

      // as in Unity, a change of this rectangle's size keeps the children's anchored positions (a child anchored to an
      // edge moves with it), and those of the children's children whose size follows (stretched)
      void Resize( Action change ){
         if( childCount == 0 ){
            change();
            return;
         }
         List<(RectTransform child, Vector2 anchoredPosition)> kept = new List<(RectTransform, Vector2)>();
         Keep( this, kept );
         change();
         foreach( (RectTransform child, Vector2 anchoredPosition) in kept ) child.anchoredPosition = anchoredPosition;
      }

      static void Keep( RectTransform rect, List<(RectTransform, Vector2)> kept ){
         foreach( Transform t in rect ){
            if( !( t is RectTransform child ) ) continue;
            kept.Add( ( child, child.anchoredPosition ) );
            if( child.m_AnchorMin != child.m_AnchorMax ) Keep( child, kept );
         }
      }

      Vector2 Size() => Vector2.Scale( ParentRect().size, m_AnchorMax - m_AnchorMin ) + m_SizeDelta;

      Vector2 AnchorReference(){
         Rect p = ParentRect();
         Vector2 anchor = new Vector2( Mathf.Lerp( m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x ), Mathf.Lerp( m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y ) );
         return p.position + Vector2.Scale( p.size, anchor );
      }

      // the parent's rectangle; a root canvas spans the screen (in canvas units)
      Rect ParentRect(){
         if( parent is RectTransform p ) return p.rect;
         return Rect.zero;
      }

      // the rectangle of a root canvas: the screen, divided by the canvas's scale
      internal void DriveAsRootCanvas( float scaleFactor, Canvas cameraCanvas ){
         float s = scaleFactor > 0f ? scaleFactor : 1f;
         m_AnchorMin = Vector2.zero;
         m_AnchorMax = Vector2.zero;
         m_Pivot = new Vector2( 0.5f, 0.5f );
         m_SizeDelta = new Vector2( Screen.width / s, Screen.height / s );
         m_CameraCanvas = cameraCanvas;
         m_CanvasScale = s;
         m_FollowedStamp = -1;
         if( cameraCanvas != null ) return;
         localScale = new Vector3( s, s, s );
         localPosition = new Vector3( Screen.width * 0.5f, Screen.height * 0.5f, m_LocalPosition.z );
      }

      // a root canvas drawn by its camera (screen space, camera) stands at the engine's default plane distance in
      // front of the camera, facing it, and fills its view: a canvas unit is a pixel at scale 1. It follows the
      // camera whenever its world values are read.
      const float k_PlaneDistance = 100f;
      Canvas m_CameraCanvas;
      float m_CanvasScale = 1f, m_FollowedUnit;
      long m_FollowedStamp = -1;
      bool m_Following;

      internal override void Follow(){
         if( m_Following || m_CameraCanvas == null || m_CameraCanvas.renderMode != RenderMode.ScreenSpaceCamera ) return;
         Camera cam = m_CameraCanvas.worldCamera;
         if( cam == null ) return;
         Transform view = cam.transform;
         float height = cam.orthographic ? 2f * cam.orthographicSize : 2f * k_PlaneDistance * Mathf.Tan( cam.fieldOfView * 0.5f * Mathf.Deg2Rad );
         float unit = height / Mathf.Max( 1, cam.pixelHeight ) * m_CanvasScale;
         long stamp = view.NewestStamp();
         if( stamp == m_FollowedStamp && unit == m_FollowedUnit ) return;
         m_Following = true;
         try {
            Quaternion facing = view.rotation;
            rotation = facing;
            position = view.position + facing * new Vector3( 0f, 0f, k_PlaneDistance );
            Vector3 parentScale = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
            localScale = new Vector3( unit / parentScale.x, unit / parentScale.y, unit / parentScale.z );
         } finally {
            m_Following = false;
         }
         m_FollowedStamp = stamp;
         m_FollowedUnit = unit;
      }
   }

   public static class RectTransformUtility {
      // the screen point of a world point, seen through the camera (no camera: the overlay canvas's world is the screen)
      public static Vector2 WorldToScreenPoint( Camera cam, Vector3 worldPoint ){
         if( cam == null ) return new Vector2( worldPoint.x, worldPoint.y );
         Vector3 s = cam.WorldToScreenPoint( worldPoint );
         return new Vector2( s.x, s.y );
      }

      // where the screen point meets the plane of the rectangle, in world space
      public static bool ScreenPointToWorldPointInRectangle( RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint ){
         worldPoint = Vector3.zero;
         if( rect == null ) return false;
         Ray ray = cam == null ? new Ray( new Vector3( screenPoint.x, screenPoint.y, -100f ), Vector3.forward ) : cam.ScreenPointToRay( new Vector3( screenPoint.x, screenPoint.y, 0f ) );
         Plane plane = new Plane( rect.rotation * Vector3.back, rect.position );
         if( !plane.Raycast( ray, out float distance ) ) return false;
         worldPoint = ray.GetPoint( distance );
         return true;
      }

      public static bool ScreenPointToLocalPointInRectangle( RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint ){
         localPoint = Vector2.zero;
         if( !ScreenPointToWorldPointInRectangle( rect, screenPoint, cam, out Vector3 world ) ) return false;
         Vector3 local = rect.InverseTransformPoint( world );
         localPoint = new Vector2( local.x, local.y );
         return true;
      }

      public static bool RectangleContainsScreenPoint( RectTransform rect, Vector2 screenPoint, Camera cam ){
         if( !ScreenPointToLocalPointInRectangle( rect, screenPoint, cam, out Vector2 local ) ) return false;
         return rect.rect.Contains( local );
      }
   }
}
