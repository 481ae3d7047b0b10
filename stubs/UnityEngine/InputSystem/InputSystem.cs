// Stand-in for Unity's Input System package: the InputSystem class. State and text events are queued (by
// the Player's input commands) and processed by InputSystem.Update, as the project's input settings have it
// (events processed manually); processing changes the controls and drives the enabled input actions.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem {
   public static class InputSystem {
      internal static readonly Mouse s_Mouse;
      internal static readonly Keyboard s_Keyboard;
      internal static int s_UpdateCount;

      static readonly List<QueuedEvent> s_Queue = new List<QueuedEvent>();
      static readonly Dictionary<string, Type> s_Interactions = new Dictionary<string, Type>( StringComparer.OrdinalIgnoreCase );
      static readonly Dictionary<string, Type> s_Processors = new Dictionary<string, Type>( StringComparer.OrdinalIgnoreCase );
      static readonly AnyButtonPressObservable s_AnyButtonPress = new AnyButtonPressObservable();

      struct QueuedEvent {
         public InputControl control;
         public object value;
         public InputDevice textDevice;
         public char character;
         public double time;
      }

      static InputSystem(){
         s_Mouse = new Mouse();
         s_Keyboard = new Keyboard();
      }

      public static InputSettings settings { get; set; } = ScriptableObject.CreateInstance<InputSettings>();

      // every button that goes down, once per press
      public static IObservable<InputControl> onAnyButtonPress => s_AnyButtonPress;

      internal static IEnumerable<InputDevice> devices {
         get {
            yield return s_Mouse;
            yield return s_Keyboard;
         }
      }

      // ---------------- registration ----------------

      // an interaction's name is its type name without the "Interaction" suffix, unless given
      public static void RegisterInteraction<T>( string name = null ) where T : IInputInteraction {
         s_Interactions[name ?? TrimSuffix( typeof( T ).Name, "Interaction" )] = typeof( T );
      }

      public static void RegisterProcessor<T>( string name = null ) where T : InputProcessor {
         s_Processors[name ?? TrimSuffix( typeof( T ).Name, "Processor" )] = typeof( T );
      }

      static string TrimSuffix( string name, string suffix ) =>
         name.EndsWith( suffix, StringComparison.Ordinal ) && name.Length > suffix.Length ? name.Substring( 0, name.Length - suffix.Length ) : name;

      internal static Type FindInteraction( string name ) => s_Interactions.TryGetValue( name, out Type t ) ? t : null;
      internal static Type FindProcessor( string name ) => s_Processors.TryGetValue( name, out Type t ) ? t : null;

      // ---------------- events ----------------

      // a new value for a control (a float for buttons and axes, a Vector2 for positions), applied by the next Update
      public static void QueueDeltaStateEvent<TDelta>( InputControl control, TDelta delta, double time = -1 ) where TDelta : struct {
         if( control == null ) throw new ArgumentNullException( nameof( control ) );
         s_Queue.Add( new QueuedEvent{ control = control, value = delta, time = time < 0 ? Time.inputEventTime : time } );
      }

      // a typed character for the device's text input, reported by the next Update
      public static void QueueTextEvent( InputDevice device, char character, double time = -1 ){
         if( device == null ) throw new ArgumentNullException( nameof( device ) );
         s_Queue.Add( new QueuedEvent{ textDevice = device, character = character, time = time < 0 ? Time.inputEventTime : time } );
      }

      // processes the queued events in order: controls change, bound actions run their interactions and callbacks
      public static void Update(){
         s_UpdateCount++;
         InputActionState.InitialStateChecks( Time.inputEventTime );
         QueuedEvent[] events = s_Queue.ToArray();
         s_Queue.Clear();
         List<InputControl> changed = new List<InputControl>();
         foreach( QueuedEvent e in events ){
            if( e.textDevice != null ){
               ( e.textDevice as Keyboard )?.RaiseTextInput( e.character );
               continue;
            }
            changed.Clear();
            e.control.WriteValue( e.value, changed );
            s_Keyboard.UpdateCombinedKeys( changed );
            // a changed axis changes the control it is part of ("scroll/y" changes "scroll")
            for( int i = 0; i < changed.Count; i++ ){
               InputControl p = changed[i].parent;
               if( p != null && !( p is InputDevice ) && !changed.Contains( p ) ) changed.Add( p );
            }
            if( changed.Count > 0 ) InputActionState.OnControlsChanged( changed, e.time );
         }
         RebindingRunner.AfterUpdate();
      }

      internal static void OnButtonPressed( ButtonControl button ){
         // the keyboard's combined keys ("shift", "anyKey") are not buttons of their own
         if( button.device is Keyboard && !( button is KeyControl ) ) return;
         s_AnyButtonPress.Raise( button );
         RebindingRunner.OnButtonPressed( button );
      }

      // resolves a binding path ("<Keyboard>/escape", "<Mouse>/scroll/y", "*/leftButton") to its controls
      internal static void FindControls( string bindingPath, List<InputControl> results ){
         if( string.IsNullOrEmpty( bindingPath ) ) return;
         string p = bindingPath.Trim();
         int slash = p.IndexOf( '/' );
         if( slash < 0 ) return;
         string devicePart = p.Substring( 0, slash );
         string controlPart = p.Substring( slash + 1 );
         string layout = devicePart.StartsWith( "<" ) && devicePart.EndsWith( ">" ) ? devicePart.Substring( 1, devicePart.Length - 2 ) : devicePart;
         foreach( InputDevice d in devices ){
            if( layout != "*" && !d.IsLayout( layout ) ) continue;
            InputControl c = d.FindControl( controlPart );
            if( c != null ) results.Add( c );
         }
      }

      sealed class AnyButtonPressObservable : IObservable<InputControl> {
         readonly List<IObserver<InputControl>> m_Observers = new List<IObserver<InputControl>>();

         public IDisposable Subscribe( IObserver<InputControl> observer ){
            m_Observers.Add( observer );
            return new Unsubscriber( () => m_Observers.Remove( observer ) );
         }

         public void Raise( InputControl control ){
            foreach( IObserver<InputControl> o in m_Observers.ToArray() ){
               try {
                  o.OnNext( control );
               } catch( Exception e ){
                  Debug.LogException( e );
               }
            }
         }
      }

      internal sealed class Unsubscriber : IDisposable {
         Action m_Dispose;
         public Unsubscriber( Action dispose ){ m_Dispose = dispose; }
         public void Dispose(){
            m_Dispose?.Invoke();
            m_Dispose = null;
         }
      }
   }

   public class InputSettings : ScriptableObject {
      public float defaultButtonPressPoint { get; set; } = 0.5f;
      // a pressed button counts as released below this fraction of its press point
      public float buttonReleaseThreshold { get; set; } = 0.75f;
      public float defaultTapTime { get; set; } = 0.2f;
   }

   // the IObservable helpers of the Input System
   public static class Observable {
      // calls the action for the next value only
      public static IDisposable CallOnce<TValue>( this IObservable<TValue> source, Action<TValue> action ){
         if( source == null ) throw new ArgumentNullException( nameof( source ) );
         if( action == null ) throw new ArgumentNullException( nameof( action ) );
         OnceObserver<TValue> observer = new OnceObserver<TValue>( action );
         observer.subscription = source.Subscribe( observer );
         return observer.subscription;
      }

      sealed class OnceObserver<TValue> : IObserver<TValue> {
         readonly Action<TValue> m_Action;
         bool m_Done;
         public IDisposable subscription;

         public OnceObserver( Action<TValue> action ){ m_Action = action; }

         public void OnNext( TValue value ){
            if( m_Done ) return;
            m_Done = true;
            subscription?.Dispose();
            m_Action( value );
         }

         public void OnCompleted(){ }
         public void OnError( Exception error ){ Debug.LogException( error ); }
      }
   }

   // the component that gives one player its own copy of the actions (only named by the game)
   public class PlayerInput : MonoBehaviour {
   }
}
