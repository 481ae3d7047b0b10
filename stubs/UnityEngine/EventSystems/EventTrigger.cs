// Stand-in for Unity's UI package (UnityEngine.EventSystems.EventTrigger): a component that passes the
// events it receives to the callbacks of its entries, by event type.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems {
   /// <summary>
   /// Unity's enum also has UpdateSelected (8), Move (11), InitializePotentialDrag (12), Submit
   /// (15) and Cancel (16), and its EventTrigger handles them, while here entries for those cannot
   /// be made or fired.
   /// </summary>
   public enum EventTriggerType {
      PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6,
      Scroll = 7, Select = 9, Deselect = 10, BeginDrag = 13, EndDrag = 14
   }

   public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
         IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IScrollHandler, ISelectHandler, IDeselectHandler {
      [Serializable]
      public class TriggerEvent : UnityEvent<BaseEventData> { }

      [Serializable]
      public class Entry {
         public EventTriggerType eventID = EventTriggerType.PointerClick;
         public TriggerEvent callback = new TriggerEvent();
      }

      [SerializeField] List<Entry> m_Delegates;

      public List<Entry> triggers {
         get => m_Delegates ??= new List<Entry>();
         set => m_Delegates = value;
      }

      void Execute( EventTriggerType id, BaseEventData eventData ){
         foreach( Entry entry in triggers.ToArray() ){
            if( entry.eventID == id ) entry.callback?.Invoke( eventData );
         }
      }

      public virtual void OnPointerEnter( PointerEventData eventData ) => Execute( EventTriggerType.PointerEnter, eventData );
      public virtual void OnPointerExit( PointerEventData eventData ) => Execute( EventTriggerType.PointerExit, eventData );
      public virtual void OnPointerDown( PointerEventData eventData ) => Execute( EventTriggerType.PointerDown, eventData );
      public virtual void OnPointerUp( PointerEventData eventData ) => Execute( EventTriggerType.PointerUp, eventData );
      public virtual void OnPointerClick( PointerEventData eventData ) => Execute( EventTriggerType.PointerClick, eventData );
      public virtual void OnBeginDrag( PointerEventData eventData ) => Execute( EventTriggerType.BeginDrag, eventData );
      public virtual void OnDrag( PointerEventData eventData ) => Execute( EventTriggerType.Drag, eventData );
      public virtual void OnEndDrag( PointerEventData eventData ) => Execute( EventTriggerType.EndDrag, eventData );
      public virtual void OnDrop( PointerEventData eventData ) => Execute( EventTriggerType.Drop, eventData );
      public virtual void OnScroll( PointerEventData eventData ) => Execute( EventTriggerType.Scroll, eventData );
      public virtual void OnSelect( BaseEventData eventData ) => Execute( EventTriggerType.Select, eventData );
      public virtual void OnDeselect( BaseEventData eventData ) => Execute( EventTriggerType.Deselect, eventData );
   }
}
