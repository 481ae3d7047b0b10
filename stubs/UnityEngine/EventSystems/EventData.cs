// Stand-in for Unity's UI package (UnityEngine.EventSystems): UIBehaviour, the base of the UI components,
// the event data that the event system hands to handlers, and the handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
   /// <summary>
   /// Only these messages can be overridden in this stub, while Unity's UIBehaviour also has
   /// OnRectTransformDimensionsChange, OnCanvasGroupChanged, OnCanvasHierarchyChanged and
   /// IsDestroyed.
   /// </summary>
   public abstract class UIBehaviour : MonoBehaviour {
      protected virtual void Awake(){ }
      protected virtual void OnEnable(){ }
      protected virtual void Start(){ }
      protected virtual void OnDisable(){ }
      protected virtual void OnDestroy(){ }
      protected virtual void OnTransformParentChanged(){ }

      public virtual bool IsActive() => isActiveAndEnabled;
   }

   /// <summary>
   /// Unlike Unity's, this carries no used flag and no Use method, so a handler cannot mark the
   /// event as used.
   /// </summary>
   public class BaseEventData {
      protected readonly EventSystem m_EventSystem;

      public BaseEventData( EventSystem eventSystem ){
         m_EventSystem = eventSystem;
      }
   }

   public class PointerEventData : BaseEventData {
      public enum InputButton { Left = 0, Right = 1, Middle = 2 }

      public PointerEventData( EventSystem eventSystem ) : base( eventSystem ){ }

      public int pointerId { get; set; }
      public InputButton button { get; set; }
      // screen position of the pointer
      public Vector2 position { get; set; }
      public Vector2 delta { get; set; }
      public Vector2 pressPosition { get; set; }
      public Vector2 scrollDelta { get; set; }
      public int clickCount { get; set; }
      public float clickTime { get; set; }
      public bool eligibleForClick { get; set; }
      public bool dragging { get; set; }
      // the object under the pointer, and the one pressed
      public GameObject pointerEnter { get; set; }
      public GameObject pointerPress { get; set; }
      // the objects under the pointer that got the enter event
      public List<GameObject> hovered = new List<GameObject>();
   }

   public interface IEventSystemHandler { }
   public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter( PointerEventData eventData ); }
   public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit( PointerEventData eventData ); }
   public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown( PointerEventData eventData ); }
   public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp( PointerEventData eventData ); }
   public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick( PointerEventData eventData ); }
   public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag( PointerEventData eventData ); }
   public interface IDragHandler : IEventSystemHandler { void OnDrag( PointerEventData eventData ); }
   public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag( PointerEventData eventData ); }
   public interface IDropHandler : IEventSystemHandler { void OnDrop( PointerEventData eventData ); }
   public interface IScrollHandler : IEventSystemHandler { void OnScroll( PointerEventData eventData ); }
   public interface ISelectHandler : IEventSystemHandler { void OnSelect( BaseEventData eventData ); }
   public interface IDeselectHandler : IEventSystemHandler { void OnDeselect( BaseEventData eventData ); }
}
