// Stand-in for Unity's Input System package: the state machine behind the enabled input actions. It resolves
// each binding to its controls (composites such as "2DVector" from their parts), creates the interactions and
// processors the bindings name, and on every change of a bound control moves the action through its phases.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.InputSystem {
   internal static class InputActionState {
      static readonly List<InputAction> s_Enabled = new List<InputAction>();

      // value actions enabled since the last update: their initial state check comes with the next one
      static readonly List<InputAction> s_InitialCheck = new List<InputAction>();

      internal static void Enable( InputAction action ){
         if( action.m_Resolved == null ) Resolve( action );
         if( !s_Enabled.Contains( action ) ) s_Enabled.Add( action );
         if( action.m_Type == InputActionType.Value && !s_InitialCheck.Contains( action ) ) s_InitialCheck.Add( action );
      }

      // a value action enabled while a bound control is already actuated (a key held while a window closes) is driven
      // by it, as though the control had just changed
      internal static void InitialStateChecks( double time ){
         InputAction[] actions = s_InitialCheck.ToArray();
         s_InitialCheck.Clear();
         foreach( InputAction action in actions ){
            if( !action.m_Enabled || action.m_Resolved == null ) continue;
            BindingState strongest = Strongest( action, out float max );
            if( max <= 0f || strongest.interactions.Count > 0 ) continue;
            InputControl control = strongest.control;
            foreach( var p in strongest.parts ){
               if( p.control.EvaluateMagnitude() > 0f ) control = p.control;
            }
            ProcessDefault( action, strongest, control, time );
         }
      }

      // an action in progress is canceled when it is disabled
      internal static void Disable( InputAction action ){
         if( action.m_Phase == InputActionPhase.Started || action.m_Phase == InputActionPhase.Performed ){
            action.m_Phase = InputActionPhase.Canceled;
            action.FireCallback( InputActionPhase.Canceled, action.m_ActiveBinding, action.m_ActiveControl, Time.inputEventTime );
         }
         if( action.m_Resolved != null ){
            foreach( BindingState b in action.m_Resolved ){
               foreach( InteractionState i in b.interactions ){
                  if( i.phase != InputActionPhase.Waiting ) i.ResetInteraction();
               }
            }
         }
         action.m_Enabled = false;
         action.m_Phase = InputActionPhase.Disabled;
         ClearActive( action );
         s_Enabled.Remove( action );
      }

      static void ClearActive( InputAction action ){
         action.m_ActiveBinding = null;
         action.m_ActiveInteraction = null;
         action.m_ActiveControl = null;
      }

      // ---------------- resolving ----------------

      internal static void Resolve( InputAction action ){
         List<BindingState> resolved = new List<BindingState>();
         InputActionMap map = action.m_ActionMap;
         if( map != null ){
            List<InputControl> found = new List<InputControl>();
            for( int n = 0; n < action.m_BindingIndices.Count; n++ ){
               int index = action.m_BindingIndices[n];
               InputBinding b = map.m_Bindings[index];
               if( b.isPartOfComposite ) continue;
               if( b.isComposite ){
                  BindingState composite = ResolveComposite( action, map, index );
                  if( composite != null ) resolved.Add( composite );
                  continue;
               }
               found.Clear();
               InputSystem.FindControls( b.effectivePath, found );
               foreach( InputControl c in found ){
                  BindingState state = new BindingState( action, index ){ control = c };
                  AddInteractionsAndProcessors( state, b );
                  resolved.Add( state );
               }
            }
         }
         action.m_Resolved = resolved;
      }

      static BindingState ResolveComposite( InputAction action, InputActionMap map, int index ){
         InputBinding b = map.m_Bindings[index];
         ParseList( b.effectivePath, out List<(string name, Dictionary<string, string> parameters)> parsed );
         if( parsed.Count == 0 ) return null;
         string kind = parsed[0].name;
         CompositeKind compositeKind;
         // Only these composite names are resolved here. Unity also registers others, such as
         // 3DVector, ButtonWithOneModifier and ButtonWithTwoModifiers, and here those fall to the
         // error branch.
         if( kind.Equals( "2DVector", StringComparison.OrdinalIgnoreCase ) || kind.Equals( "Dpad", StringComparison.OrdinalIgnoreCase ) ){
            compositeKind = CompositeKind.Vector2;
         } else if( kind.Equals( "1DAxis", StringComparison.OrdinalIgnoreCase ) || kind.Equals( "Axis", StringComparison.OrdinalIgnoreCase ) ){
            compositeKind = CompositeKind.Axis;
         } else {
            Debug.LogError( "No composite with name '" + kind + "' (binding of action '" + action + "')" );
            return null;
         }
         BindingState state = new BindingState( action, index ){ compositeKind = compositeKind };
         // Of the composite's parameters, only mode is read, and only to decide on normalizing.
         // Unity's 2DVector in its digital modes treats each part as pressed or not pressed, but
         // here every mode sums the parts' analog magnitudes. The 1DAxis parameters minValue,
         // maxValue and whichSideWins are ignored here, unlike in Unity.
         state.normalize = !parsed[0].parameters.TryGetValue( "mode", out string mode ) || mode.Trim() == "0" || mode.Trim().Equals( "DigitalNormalized", StringComparison.OrdinalIgnoreCase );
         List<InputControl> found = new List<InputControl>();
         for( int i = index + 1; i < map.m_Bindings.Length && map.m_Bindings[i].isPartOfComposite; i++ ){
            found.Clear();
            InputSystem.FindControls( map.m_Bindings[i].effectivePath, found );
            foreach( InputControl c in found ) state.parts.Add( (map.m_Bindings[i].name, c) );
         }
         AddInteractionsAndProcessors( state, b );
         return state;
      }

      static void AddInteractionsAndProcessors( BindingState state, InputBinding binding ){
         InputAction action = state.action;
         foreach( string list in new[]{ binding.m_Interactions, action.m_Interactions } ){
            ParseList( list, out var parsed );
            foreach( var entry in parsed ){
               Type type = InputSystem.FindInteraction( entry.name );
               if( type == null ){
                  Debug.LogError( "No interaction with name '" + entry.name + "' has been registered (action '" + action + "')" );
                  continue;
               }
               IInputInteraction interaction = (IInputInteraction)Create( type, entry.parameters );
               if( interaction != null ) state.interactions.Add( new InteractionState( state, interaction ) );
            }
         }
         foreach( string list in new[]{ binding.m_Processors, action.m_Processors } ){
            ParseList( list, out var parsed );
            foreach( var entry in parsed ){
               Type type = InputSystem.FindProcessor( entry.name );
               if( type == null ){
                  Debug.LogError( "No processor with name '" + entry.name + "' has been registered (action '" + action + "')" );
                  continue;
               }
               InputProcessor processor = (InputProcessor)Create( type, entry.parameters );
               if( processor != null ) state.processors.Add( processor );
            }
         }
      }

      // "Name(a=1,b=true);Other" -> [(Name, {a:1, b:true}), (Other, {})]
      static void ParseList( string text, out List<(string name, Dictionary<string, string> parameters)> result ){
         result = new List<(string, Dictionary<string, string>)>();
         if( string.IsNullOrWhiteSpace( text ) ) return;
         foreach( string item in text.Split( ';' ) ){
            string s = item.Trim();
            if( s.Length == 0 ) continue;
            Dictionary<string, string> parameters = new Dictionary<string, string>( StringComparer.OrdinalIgnoreCase );
            int open = s.IndexOf( '(' );
            string name = open < 0 ? s : s.Substring( 0, open ).Trim();
            if( open >= 0 ){
               int close = s.LastIndexOf( ')' );
               string inner = close > open ? s.Substring( open + 1, close - open - 1 ) : s.Substring( open + 1 );
               foreach( string pair in inner.Split( ',' ) ){
                  int eq = pair.IndexOf( '=' );
                  if( eq > 0 ) parameters[pair.Substring( 0, eq ).Trim()] = pair.Substring( eq + 1 ).Trim();
               }
            }
            result.Add( (name, parameters) );
         }
      }

      // creates an interaction or processor and sets its public fields from the parameters
      static object Create( Type type, Dictionary<string, string> parameters ){
         object instance;
         try {
            instance = Activator.CreateInstance( type );
         } catch( TargetInvocationException e ){
            Debug.LogException( e.InnerException ?? e );
            return null;
         }
         foreach( var p in parameters ){
            FieldInfo field = type.GetField( p.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase );
            if( field == null ){
               Debug.LogError( "Cannot find public field '" + p.Key + "' in '" + type.Name + "'" );
               continue;
            }
            try {
               field.SetValue( instance, ConvertParameter( p.Value, field.FieldType ) );
            } catch( Exception e ) when( e is FormatException || e is ArgumentException || e is OverflowException ){
               Debug.LogError( "Cannot set '" + p.Key + "' of '" + type.Name + "' to '" + p.Value + "'" );
            }
         }
         return instance;
      }

      static object ConvertParameter( string value, Type type ){
         if( type == typeof( bool ) ) return value == "1" || value.Equals( "true", StringComparison.OrdinalIgnoreCase );
         if( type.IsEnum ){
            return int.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i ) ? Enum.ToObject( type, i ) : Enum.Parse( type, value, true );
         }
         if( type == typeof( string ) ) return value;
         return Convert.ChangeType( double.Parse( value, NumberStyles.Float, CultureInfo.InvariantCulture ), type, CultureInfo.InvariantCulture );
      }

      // ---------------- processing ----------------

      internal static void OnControlsChanged( List<InputControl> changed, double time ){
         foreach( InputAction action in s_Enabled.ToArray() ){
            if( !action.m_Enabled || action.m_Resolved == null ) continue;
            foreach( BindingState b in action.m_Resolved.ToArray() ){
               if( !action.m_Enabled ) break;
               InputControl control = b.FindChanged( changed );
               if( control == null ) continue;
               if( b.interactions.Count > 0 ){
                  foreach( InteractionState i in b.interactions ){
                     if( !action.m_Enabled ) break;
                     InputInteractionContext context = new InputInteractionContext( i, control, time );
                     try {
                        i.interaction.Process( ref context );
                     } catch( Exception e ){
                        Debug.LogException( e );
                     }
                  }
               } else {
                  ProcessDefault( action, b, control, time );
               }
            }
         }
      }

      // what an action without interactions does, by its type
      static void ProcessDefault( InputAction action, BindingState binding, InputControl control, double time ){
         // This stub always uses the global default press point. Unity uses a bound
         // ButtonControl's own press point where one is set.
         float pressPoint = InputSystem.settings.defaultButtonPressPoint;
         float magnitude = binding.Magnitude();
         BindingState strongest = Strongest( action, out float max );
         switch( action.m_Type ){
            case InputActionType.Button:
               if( action.m_Phase == InputActionPhase.Waiting && magnitude > 0 ){
                  SetActive( action, binding, null, control );
                  Fire( action, InputActionPhase.Started, time );
               }
               if( action.m_Phase == InputActionPhase.Started ){
                  if( max >= pressPoint ){
                     SetActive( action, strongest, null, control );
                     Fire( action, InputActionPhase.Performed, time );
                  } else if( max == 0 ){
                     Cancel( action, time );
                  }
               } else if( action.m_Phase == InputActionPhase.Performed && max < pressPoint * InputSystem.settings.buttonReleaseThreshold ){
                  Cancel( action, time );
               }
               break;
            case InputActionType.Value:
               if( max > 0 ){
                  BindingState driver = magnitude > 0 ? binding : strongest;
                  SetActive( action, driver, null, control );
                  if( action.m_Phase == InputActionPhase.Waiting ) Fire( action, InputActionPhase.Started, time );
                  if( action.m_Enabled ) Fire( action, InputActionPhase.Performed, time );
               } else if( action.m_Phase == InputActionPhase.Started || action.m_Phase == InputActionPhase.Performed ){
                  SetActive( action, binding, null, control );
                  Cancel( action, time );
               }
               break;
            case InputActionType.PassThrough:
               SetActive( action, binding, null, control );
               Fire( action, InputActionPhase.Performed, time );
               break;
         }
      }

      static BindingState Strongest( InputAction action, out float max ){
         BindingState best = null;
         max = 0f;
         foreach( BindingState b in action.m_Resolved ){
            float m = b.Magnitude();
            if( best == null || m > max ){
               best = b;
               max = m;
            }
         }
         return best;
      }

      static void SetActive( InputAction action, BindingState binding, InteractionState interaction, InputControl control ){
         action.m_ActiveBinding = binding;
         action.m_ActiveInteraction = interaction;
         action.m_ActiveControl = control;
      }

      // the action enters the phase and fires its callback (a disabled action fires nothing more)
      static void Fire( InputAction action, InputActionPhase phase, double time ){
         if( !action.m_Enabled ) return;
         action.m_Phase = phase;
         action.FireCallback( phase, action.m_ActiveBinding, action.m_ActiveControl, time );
      }

      static void Cancel( InputAction action, double time ){
         Fire( action, InputActionPhase.Canceled, time );
         if( !action.m_Enabled ) return;
         action.m_Phase = InputActionPhase.Waiting;
         ClearActive( action );
      }

      // ---------------- state of a binding and of its interactions ----------------

      internal enum CompositeKind { None, Vector2, Axis }

      internal sealed class BindingState {
         internal readonly InputAction action;
         internal readonly int bindingIndex;
         internal InputControl control;
         internal CompositeKind compositeKind;
         internal bool normalize;
         internal readonly List<(string part, InputControl control)> parts = new List<(string, InputControl)>();
         internal readonly List<InteractionState> interactions = new List<InteractionState>();
         internal readonly List<InputProcessor> processors = new List<InputProcessor>();

         internal BindingState( InputAction action, int bindingIndex ){
            this.action = action;
            this.bindingIndex = bindingIndex;
         }

         internal InputControl FindChanged( List<InputControl> changed ){
            if( compositeKind == CompositeKind.None ) return changed.Contains( control ) ? control : null;
            foreach( var p in parts ){
               if( changed.Contains( p.control ) ) return p.control;
            }
            return null;
         }

         float Part( string name ){
            float value = 0f;
            foreach( var p in parts ){
               if( string.Equals( p.part, name, StringComparison.OrdinalIgnoreCase ) ) value = Mathf.Max( value, p.control.EvaluateMagnitude() );
            }
            return value;
         }

         internal object ReadRawValue(){
            switch( compositeKind ){
               case CompositeKind.Vector2:
                  Vector2 v = new Vector2( Part( "right" ) - Part( "left" ), Part( "up" ) - Part( "down" ) );
                  return normalize && v.sqrMagnitude > 0f ? v.normalized : v;
               case CompositeKind.Axis:
                  return Part( "positive" ) - Part( "negative" );
               default:
                  return control.ReadValueAsObject();
            }
         }

         internal float Magnitude(){
            switch( compositeKind ){
               case CompositeKind.Vector2: return ( (Vector2)ReadRawValue() ).magnitude;
               case CompositeKind.Axis: return Mathf.Abs( (float)ReadRawValue() );
               default: return control.EvaluateMagnitude();
            }
         }

         internal object ReadProcessedValue(){
            object value = ReadRawValue();
            InputControl source = control ?? ( parts.Count > 0 ? parts[0].control : null );
            foreach( InputProcessor p in processors ){
               try {
                  value = p.ProcessAsObject( value, source );
               } catch( Exception e ){
                  Debug.LogException( e );
               }
            }
            return value;
         }
      }

      internal sealed class InteractionState {
         internal readonly BindingState binding;
         internal readonly IInputInteraction interaction;
         internal InputActionPhase phase = InputActionPhase.Waiting;

         internal InteractionState( BindingState binding, IInputInteraction interaction ){
            this.binding = binding;
            this.interaction = interaction;
         }

         internal void ResetInteraction(){
            phase = InputActionPhase.Waiting;
            try {
               interaction.Reset();
            } catch( Exception e ){
               Debug.LogException( e );
            }
         }

         // what the interaction asks for through its context; the first interaction to start drives the action
         internal void ChangePhase( InputActionPhase newPhase, InputControl control, double time, bool stay, InputActionPhase stayPhase = InputActionPhase.Waiting ){
            InputAction action = binding.action;
            if( !action.m_Enabled ) return;
            bool drives = action.m_ActiveInteraction == this || action.m_ActiveInteraction == null;
            switch( newPhase ){
               case InputActionPhase.Started:
                  if( phase != InputActionPhase.Waiting ) return;
                  phase = InputActionPhase.Started;
                  if( action.m_Phase == InputActionPhase.Waiting ){
                     SetActive( action, binding, this, control );
                     Fire( action, InputActionPhase.Started, time );
                  }
                  break;
               case InputActionPhase.Performed:
                  if( drives ){
                     SetActive( action, binding, this, control );
                     if( action.m_Phase == InputActionPhase.Waiting ) Fire( action, InputActionPhase.Started, time );
                     Fire( action, InputActionPhase.Performed, time );
                  }
                  if( stay ){
                     phase = stayPhase;
                     if( drives && action.m_Enabled ) action.m_Phase = stayPhase;
                  } else {
                     ResetInteraction();
                     if( drives && action.m_Enabled ){
                        action.m_Phase = InputActionPhase.Waiting;
                        ClearActive( action );
                     }
                  }
                  break;
               case InputActionPhase.Canceled:
                  bool wasRunning = phase == InputActionPhase.Started || phase == InputActionPhase.Performed;
                  bool driving = action.m_ActiveInteraction == this;
                  ResetInteraction();
                  if( driving && wasRunning ){
                     action.m_ActiveControl = control;
                     Fire( action, InputActionPhase.Canceled, time );
                     if( action.m_Enabled ){
                        action.m_Phase = InputActionPhase.Waiting;
                        ClearActive( action );
                     }
                  }
                  break;
            }
         }
      }
   }
}
