// Stand-in for a person's mouse on the UI: the Player's input module of the event system. A click command finds
// the UI object by name or shown text, moves the pointer onto it and sends the events that Unity's input modules
// send for a left click: exit and enter as the pointer moves, then down, up and click, to the handlers on the
// object and up its parents (ExecuteEvents). The object stays under the pointer until the next click, so the
// event system reports the pointer over UI while it is active. The point and click @ commands put the pointer at
// screen coordinates instead: over the front-most UI object there (the canvases' raycasters), else over the game
// view, where the game's input actions take the mouse button and its position.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;
using UnityEngine.UIElements;

namespace Player {
   // the module that the Player's clicks go through
   public class InputPointer : BaseInputModule {
      PointerEventData m_Pointer;

      PointerEventData Pointer => m_Pointer ??= new PointerEventData( eventSystem ){ pointerId = -1 };

      // the pointer is over the UI object it last clicked, while that is still active
      public override bool IsPointerOverGameObject( int pointerId ){
         GameObject over = m_Pointer?.pointerEnter;
         return over != null && over.activeInHierarchy;
      }

      // each frame: a hovered object that went away (or was switched off) is no longer under the pointer
      public override void Process(){
         if( m_Pointer == null ) return;
         if( m_Pointer.pointerEnter == null || !m_Pointer.pointerEnter.activeInHierarchy ){
            m_Pointer.pointerEnter = null;
            m_Pointer.hovered.RemoveAll( go => go == null || !go.activeInHierarchy );
         }
      }

      // ---------------- the click command ----------------

      public static bool Click( string text, out string problem ){
         if( string.IsNullOrEmpty( text ) ){
            problem = "nothing to click";
            return false;
         }
         GameObject target = InputScreen.FindClickTarget( text, out problem );
         if( target != null ){
            Module().ClickOn( target );
            return true;
         }
         // a UI Toolkit element (of an active UIDocument) takes the click as a ClickEvent
         if( problem == null ){
            VisualElement element = InputScreen.FindVisualElement( text );
            if( element != null ){
               using( ClickEvent e = ClickEvent.GetPooled() ){
                  e.target = element;
                  element.SendEvent( e );
               }
               return true;
            }
            problem = "no active UI object is named or shows '" + text + "'";
         }
         return false;
      }

      // ---------------- the pointer over the game view: point X,Y and click @X,Y ----------------

      // a click at a screen point still to finish: its press, then its release, each in a frame of its own
      static int s_ClickStep;
      static bool s_RightButton;

      // moves the mouse to the screen point; the pointer is then over the front-most UI object there, or over
      // the game view when there is none
      public static bool PointAt( string argument, out string problem ){
         if( !ParsePoint( argument, out Vector2 position, out problem ) ) return false;
         Module().MoveTo( position );
         return true;
      }

      // a left click (a right click with "X,Y right") at the screen point, as a person's: the pointer moves there
      // (this frame), the button goes down (next frame) and up (the frame after). The game's input actions see the
      // mouse button; a UI object under the point takes the UI press and release (and click) in those frames as well
      public static bool ClickAt( string argument, out string problem ){
         s_RightButton = argument.EndsWith( " right" );
         if( !PointAt( s_RightButton ? argument.Substring( 0, argument.Length - 6 ) : argument, out problem ) ) return false;
         s_ClickStep = 1;
         return true;
      }

      // runs the press or release of a click at a point; true when it took this frame
      public static bool StepClickAt(){
         if( s_ClickStep == 0 ) return false;
         InputPointer module = Module();
         PointerEventData pointer = module.Pointer;
         GameObject over = pointer.pointerEnter != null && pointer.pointerEnter.activeInHierarchy ? pointer.pointerEnter : null;
         ButtonControl button = s_RightButton ? Mouse.current.rightButton : Mouse.current.leftButton;
         if( s_ClickStep == 1 ){
            InputSystem.QueueDeltaStateEvent( button, 1f );
            if( over != null ) module.Press( over, pointer.position, s_RightButton ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left );
            s_ClickStep = 2;
         } else {
            InputSystem.QueueDeltaStateEvent( button, 0f );
            if( over != null && pointer.eligibleForClick ) Release( pointer, over );
            s_ClickStep = 0;
         }
         return true;
      }

      // "X,Y" or "X Y", in screen pixels from the lower left corner
      static bool ParsePoint( string argument, out Vector2 position, out string problem ){
         position = Vector2.zero;
         string[] parts = argument.TrimStart( '@' ).Split( new[]{ ',', ' ' }, StringSplitOptions.RemoveEmptyEntries );
         if( parts.Length != 2
             || !float.TryParse( parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float x )
             || !float.TryParse( parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float y ) ){
            problem = "expected screen coordinates X,Y, got '" + argument + "'";
            return false;
         }
         if( x < 0 || y < 0 || x > Screen.width || y > Screen.height ){
            problem = "the point lies off the screen (" + Screen.width + "x" + Screen.height + ")";
            return false;
         }
         position = new Vector2( x, y );
         problem = null;
         return true;
      }

      void MoveTo( Vector2 position ){
         PointerEventData pointer = Pointer;
         pointer.delta = position - pointer.position;
         pointer.position = position;
         InputSystem.QueueDeltaStateEvent( Mouse.current.position, position );
         List<RaycastResult> hits = new List<RaycastResult>();
         eventSystem.RaycastAll( pointer, hits );
         GameObject over = hits.Count > 0 ? hits[0].gameObject : null;
         if( over == null ) MoveOff( pointer );
         else MoveOnto( pointer, over );
      }

      // the pointer leaves the UI object it was over (exit up its parents)
      static void MoveOff( PointerEventData pointer ){
         for( Transform t = pointer.pointerEnter != null ? pointer.pointerEnter.transform : null; t != null; t = t.parent ){
            ExecuteEvents.Execute( t.gameObject, pointer, ExecuteEvents.pointerExitHandler );
         }
         pointer.pointerEnter = null;
         pointer.hovered.Clear();
      }

      // the selected object holds an input field that takes typing
      public static bool HasSelectedInputField(){
         GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
         if( selected == null ) return false;
         TMP_InputField tmp = selected.GetComponent<TMP_InputField>();
         if( tmp != null ) return tmp.isFocused;
         InputField field = selected.GetComponent<InputField>();
         return field != null && field.isFocused;
      }

      // the event system's module of the Player (an event system is made when the game has none)
      static InputPointer Module(){
         EventSystem system = EventSystem.current;
         if( system == null ){
            GameObject go = new GameObject( "EventSystem" );
            system = go.AddComponent<EventSystem>();
         }
         InputPointer module = system.GetComponent<InputPointer>();
         if( module == null ) module = system.gameObject.AddComponent<InputPointer>();
         return module;
      }

      void ClickOn( GameObject target ) => ClickOn( target, InputScreen.ScreenCenter( target ) );

      void ClickOn( GameObject target, Vector2 position ){
         Press( target, position, PointerEventData.InputButton.Left );
         Release( Pointer, target );
      }

      void Press( GameObject target, Vector2 position, PointerEventData.InputButton button ){
         PointerEventData pointer = Pointer;
         pointer.delta = position - pointer.position;
         pointer.position = position;
         pointer.button = button;
         // the game reads the pointer from the mouse
         InputSystem.QueueDeltaStateEvent( Mouse.current.position, position );

         MoveOnto( pointer, target );

         // press: the handler up the hierarchy takes it; a press elsewhere drops the selection
         pointer.eligibleForClick = true;
         pointer.pressPosition = position;
         GameObject selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>( target );
         if( EventSystem.current != null && selectHandler != EventSystem.current.currentSelectedGameObject ) EventSystem.current.SetSelectedGameObject( null, pointer );
         GameObject pressed = ExecuteEvents.ExecuteHierarchy( target, pointer, ExecuteEvents.pointerDownHandler );
         if( pressed == null ) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>( target );
         float time = Time.unscaledTime;
         pointer.clickCount = pressed == pointer.pointerPress && time - pointer.clickTime < 0.3f ? pointer.clickCount + 1 : 1;
         pointer.clickTime = time;
         pointer.pointerPress = pressed;
      }

      static void Release( PointerEventData pointer, GameObject target ){
         // release: up to the pressed object, and a click when it is also the click handler under the pointer
         ExecuteEvents.Execute( pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler );
         GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>( target );
         if( pointer.pointerPress == clickHandler && pointer.eligibleForClick ) ExecuteEvents.Execute( pointer.pointerPress, pointer, ExecuteEvents.pointerClickHandler );
         pointer.eligibleForClick = false;
         pointer.pointerPress = null;
      }

      // exit for the objects the pointer leaves, enter for the ones it comes over (up to their common parent)
      static void MoveOnto( PointerEventData pointer, GameObject target ){
         GameObject old = pointer.pointerEnter;
         if( old == target ) return;
         Transform common = null;
         if( old != null ){
            for( Transform t = old.transform; t != null && common == null; t = t.parent ){
               if( target.transform.IsChildOf( t ) ) common = t;
            }
            for( Transform t = old.transform; t != null && t != common; t = t.parent ){
               ExecuteEvents.Execute( t.gameObject, pointer, ExecuteEvents.pointerExitHandler );
               pointer.hovered.Remove( t.gameObject );
            }
         }
         pointer.pointerEnter = target;
         List<GameObject> entered = new List<GameObject>();
         for( Transform t = target.transform; t != null && t != common; t = t.parent ) entered.Add( t.gameObject );
         foreach( GameObject go in entered ){
            ExecuteEvents.Execute( go, pointer, ExecuteEvents.pointerEnterHandler );
            if( !pointer.hovered.Contains( go ) ) pointer.hovered.Add( go );
         }
      }
   }
}
