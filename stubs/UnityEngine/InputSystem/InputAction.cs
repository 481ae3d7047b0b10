// Stand-in for Unity's Input System package: InputAction, InputActionMap and InputActionAsset. An enabled
// action watches the controls its bindings resolve to and, when they change, runs its interactions (or the
// default behaviour of its type) and fires started, performed and canceled.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem {
   public enum InputActionPhase { Disabled = 0, Waiting = 1, Started = 2, Performed = 3, Canceled = 4 }

   public enum InputActionType { Value = 0, Button = 1, PassThrough = 2 }

   [Serializable]
   public sealed class InputAction {
      // the serialized fields, as Unity stores an action in an input action asset
      [SerializeField] internal string m_Name;
      [SerializeField] internal InputActionType m_Type;
      [SerializeField] internal string m_ExpectedControlType;
      [SerializeField] internal string m_Id;
      [SerializeField] internal string m_Processors;
      [SerializeField] internal string m_Interactions;

      [NonSerialized] internal InputActionMap m_ActionMap;
      // indices into the map's bindings of the bindings of this action (composite parts included)
      [NonSerialized] internal List<int> m_BindingIndices = new List<int>();
      [NonSerialized] internal bool m_Enabled;
      [NonSerialized] internal InputActionPhase m_Phase = InputActionPhase.Disabled;
      [NonSerialized] internal List<InputActionState.BindingState> m_Resolved;
      // the binding and interaction that drive the current phase
      [NonSerialized] internal InputActionState.BindingState m_ActiveBinding;
      [NonSerialized] internal InputActionState.InteractionState m_ActiveInteraction;
      [NonSerialized] internal InputControl m_ActiveControl;

      public event Action<CallbackContext> started;
      public event Action<CallbackContext> performed;
      public event Action<CallbackContext> canceled;

      public bool enabled => m_Enabled;

      public ReadOnlyArray<InputBinding> bindings {
         get {
            List<InputBinding> result = new List<InputBinding>();
            if( m_ActionMap != null ){
               foreach( int i in m_BindingIndices ) result.Add( m_ActionMap.m_Bindings[i] );
            }
            return new ReadOnlyArray<InputBinding>( result );
         }
      }

      public void Enable(){
         if( m_Enabled ) return;
         m_Enabled = true;
         m_Phase = InputActionPhase.Waiting;
         InputActionState.Enable( this );
      }

      public void Disable(){
         if( !m_Enabled ) return;
         InputActionState.Disable( this );
      }

      // true while a bound control is pushed at least to the press point
      public bool IsPressed(){
         if( !m_Enabled || m_Resolved == null ) return false;
         foreach( InputActionState.BindingState b in m_Resolved ){
            if( b.Magnitude() >= InputSystem.settings.defaultButtonPressPoint ) return true;
         }
         return false;
      }

      internal void FireCallback( InputActionPhase callbackPhase, InputActionState.BindingState binding, InputControl control, double time ){
         Action<CallbackContext> handlers = callbackPhase == InputActionPhase.Started ? started : callbackPhase == InputActionPhase.Performed ? performed : canceled;
         if( handlers == null ) return;
         CallbackContext context = new CallbackContext( this, binding, control, time );
         foreach( Action<CallbackContext> handler in handlers.GetInvocationList() ){
            try {
               handler( context );
            } catch( Exception e ){
               Debug.LogException( e );
            }
         }
      }

      public override string ToString() => ( m_ActionMap != null ? m_ActionMap.name + "/" : "" ) + m_Name;

      // what a callback of the action is given
      public struct CallbackContext {
         readonly InputAction m_Action;
         readonly InputActionState.BindingState m_Binding;
         readonly InputControl m_Control;
         readonly double m_Time;

         internal CallbackContext( InputAction action, InputActionState.BindingState binding, InputControl control, double time ){
            m_Action = action;
            m_Binding = binding;
            m_Control = control;
            m_Time = time;
         }

         // the action's value from the binding that drives it, after the binding's and action's processors
         public TValue ReadValue<TValue>() where TValue : struct {
            if( m_Binding == null ) return default;
            object value = m_Binding.ReadProcessedValue();
            if( value == null ) return default;
            if( value is TValue v ) return v;
            if( typeof( TValue ) == typeof( float ) && value is Vector2 vec ) return (TValue)(object)vec.magnitude;
            throw new InvalidOperationException( "Cannot read value of type '" + typeof( TValue ).Name + "' from control '" + m_Control + "' bound to action '" + m_Action + "' (value is a " + value.GetType().Name + ")" );
         }
      }
   }

   [Serializable]
   public sealed class InputActionMap {
      [SerializeField] internal string m_Name;
      [SerializeField] internal string m_Id;
      [SerializeField] internal InputAction[] m_Actions;
      [SerializeField] internal InputBinding[] m_Bindings;

      [NonSerialized] internal InputActionAsset m_Asset;
      [NonSerialized] bool m_Prepared;

      public string name => m_Name;

      // true while any of its actions is enabled
      public bool enabled {
         get {
            Prepare();
            foreach( InputAction a in m_Actions ){
               if( a.m_Enabled ) return true;
            }
            return false;
         }
      }

      public ReadOnlyArray<InputBinding> bindings {
         get {
            Prepare();
            return new ReadOnlyArray<InputBinding>( (InputBinding[])m_Bindings.Clone() );
         }
      }

      // an action by name (case-insensitive) or id
      public InputAction FindAction( string actionNameOrId, bool throwIfNotFound = false ){
         Prepare();
         foreach( InputAction a in m_Actions ){
            if( string.Equals( a.m_Name, actionNameOrId, StringComparison.OrdinalIgnoreCase ) || ( a.m_Id != null && string.Equals( a.m_Id, actionNameOrId.Trim( '{', '}' ), StringComparison.OrdinalIgnoreCase ) ) ) return a;
         }
         if( throwIfNotFound ) throw new ArgumentException( "No action '" + actionNameOrId + "' in map '" + m_Name + "'" );
         return null;
      }

      public void Enable(){
         Prepare();
         foreach( InputAction a in m_Actions ) a.Enable();
      }

      public void Disable(){
         Prepare();
         foreach( InputAction a in m_Actions ) a.Disable();
      }

      // links the loaded actions and bindings: ids, the map of each action, the bindings of each action
      internal void Prepare(){
         if( m_Prepared ) return;
         m_Prepared = true;
         m_Actions ??= new InputAction[0];
         m_Bindings ??= new InputBinding[0];
         if( string.IsNullOrEmpty( m_Id ) ) m_Id = Guid.NewGuid().ToString();
         foreach( InputAction a in m_Actions ){
            a.m_ActionMap = this;
            a.m_BindingIndices = new List<int>();
            if( string.IsNullOrEmpty( a.m_Id ) ) a.m_Id = Guid.NewGuid().ToString();
         }
         InputAction compositeAction = null;
         for( int i = 0; i < m_Bindings.Length; i++ ){
            if( string.IsNullOrEmpty( m_Bindings[i].m_Id ) ) m_Bindings[i].m_Id = Guid.NewGuid().ToString();
            InputBinding b = m_Bindings[i];
            // a composite part belongs to the action of its composite
            InputAction a = b.isPartOfComposite && string.IsNullOrEmpty( b.m_Action ) ? compositeAction : FindAction( b.m_Action ?? "" );
            if( !b.isPartOfComposite ) compositeAction = b.isComposite ? a : null;
            a?.m_BindingIndices.Add( i );
         }
      }

      // the bindings changed (an override was applied): enabled actions resolve their controls again
      internal void BindingsChanged(){
         foreach( InputAction a in m_Actions ){
            a.m_Resolved = null;
            if( a.m_Enabled ) InputActionState.Resolve( a );
         }
      }
   }

   // the actions of an input action asset, by map. The asset's fields (as Unity serializes them):
   // "m_ActionMaps": [ { "m_Name": "Ingame", "m_Actions": [ { "m_Name": "Place", "m_Type": 1, "m_Interactions": "", "m_Processors": "" } ],
   //   "m_Bindings": [ { "m_Path": "<Mouse>/leftButton", "m_Action": "Place", "m_Interactions": "", "m_Processors": "", "m_Name": "", "m_Flags": 0 } ] } ]
   // (m_Type 0 value, 1 button, 2 pass-through; m_Flags 4 for a composite such as "2DVector", 8 for its parts named "up", "down", ...)
   public class InputActionAsset : ScriptableObject {
      [SerializeField] internal InputActionMap[] m_ActionMaps;

      // a map by name (case-insensitive) or id
      public InputActionMap FindActionMap( string nameOrId, bool throwIfNotFound = false ){
         if( m_ActionMaps != null ){
            foreach( InputActionMap map in m_ActionMaps ){
               map.m_Asset = this;
               if( string.Equals( map.m_Name, nameOrId, StringComparison.OrdinalIgnoreCase ) || ( map.m_Id != null && string.Equals( map.m_Id, nameOrId, StringComparison.OrdinalIgnoreCase ) ) ){
                  map.Prepare();
                  return map;
               }
            }
         }
         if( throwIfNotFound ) throw new ArgumentException( "No action map '" + nameOrId + "' in asset '" + name + "'" );
         return null;
      }

      public void Enable(){
         if( m_ActionMaps == null ) return;
         foreach( InputActionMap map in m_ActionMaps ){
            map.m_Asset = this;
            map.Enable();
         }
      }

      public void Disable(){
         if( m_ActionMaps == null ) return;
         foreach( InputActionMap map in m_ActionMaps ) map.Disable();
      }
   }
}
