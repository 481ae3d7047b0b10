// Stand-in for Unity's UI package (UnityEngine.EventSystems.ExecuteEvents): sends an event to the active
// components of a GameObject that implement the handler interface, or to the first object up the hierarchy
// that has such a component.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
   public static class ExecuteEvents {
      public delegate void EventFunction<T1>( T1 handler, BaseEventData eventData );

      public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = ( h, e ) => h.OnPointerEnter( ValidateEventData<PointerEventData>( e ) );
      public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = ( h, e ) => h.OnPointerExit( ValidateEventData<PointerEventData>( e ) );
      public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = ( h, e ) => h.OnPointerDown( ValidateEventData<PointerEventData>( e ) );
      public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = ( h, e ) => h.OnPointerUp( ValidateEventData<PointerEventData>( e ) );
      public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = ( h, e ) => h.OnPointerClick( ValidateEventData<PointerEventData>( e ) );
      public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = ( h, e ) => h.OnBeginDrag( ValidateEventData<PointerEventData>( e ) );
      public static EventFunction<IDragHandler> dragHandler { get; } = ( h, e ) => h.OnDrag( ValidateEventData<PointerEventData>( e ) );
      public static EventFunction<IEndDragHandler> endDragHandler { get; } = ( h, e ) => h.OnEndDrag( ValidateEventData<PointerEventData>( e ) );
      public static EventFunction<IDropHandler> dropHandler { get; } = ( h, e ) => h.OnDrop( ValidateEventData<PointerEventData>( e ) );
      public static EventFunction<IScrollHandler> scrollHandler { get; } = ( h, e ) => h.OnScroll( ValidateEventData<PointerEventData>( e ) );
      public static EventFunction<ISelectHandler> selectHandler { get; } = ( h, e ) => h.OnSelect( e );
      public static EventFunction<IDeselectHandler> deselectHandler { get; } = ( h, e ) => h.OnDeselect( e );

      public static T ValidateEventData<T>( BaseEventData data ) where T : class {
         if( data is T t ) return t;
         throw new ArgumentException( "Invalid type: " + data?.GetType() + " passed to event expecting " + typeof( T ) );
      }

      // the components of the object that take the event: those implementing T, behaviours only while active and enabled
      static List<T> GetEventList<T>( GameObject go ) where T : IEventSystemHandler {
         List<T> result = new List<T>();
         if( go == null || !go.activeInHierarchy ) return result;
         foreach( Component c in go.GetComponents<Component>() ){
            if( !( c is T handler ) ) continue;
            if( c is Behaviour b && !b.isActiveAndEnabled ) continue;
            result.Add( handler );
         }
         return result;
      }

      // sends the event to every handler on the object; true if there was one
      public static bool Execute<T>( GameObject target, BaseEventData eventData, EventFunction<T> functor ) where T : IEventSystemHandler {
         List<T> handlers = GetEventList<T>( target );
         foreach( T handler in handlers ){
            try {
               functor( handler, eventData );
            } catch( Exception e ){
               Debug.LogException( e );
            }
         }
         return handlers.Count > 0;
      }

      // sends the event to the first object from the root upwards that takes it; returns that object
      public static GameObject ExecuteHierarchy<T>( GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction ) where T : IEventSystemHandler {
         for( Transform t = root != null ? root.transform : null; t != null; t = t.parent ){
            if( Execute( t.gameObject, eventData, callbackFunction ) ) return t.gameObject;
         }
         return null;
      }

      public static bool CanHandleEvent<T>( GameObject go ) where T : IEventSystemHandler => GetEventList<T>( go ).Count > 0;

      // the first object from the root upwards that takes the event
      public static GameObject GetEventHandler<T>( GameObject root ) where T : IEventSystemHandler {
         for( Transform t = root != null ? root.transform : null; t != null; t = t.parent ){
            if( CanHandleEvent<T>( t.gameObject ) ) return t.gameObject;
         }
         return null;
      }
   }
}
