// Stand-in for Unity's Input System package: interactions (IInputInteraction and the InputInteractionContext
// they are given) and processors (InputProcessor<T>), which an action's bindings name in their
// "interactions" and "processors" strings and the game registers through InputSystem.
using System;

namespace UnityEngine.InputSystem {
   public interface IInputInteraction {
      // called each time a bound control changes; moves the interaction through its phases
      void Process( ref InputInteractionContext context );
      void Reset();
   }

   public struct InputInteractionContext {
      readonly InputActionState.InteractionState m_State;
      readonly InputControl m_Control;
      readonly double m_Time;

      internal InputInteractionContext( InputActionState.InteractionState state, InputControl control, double time ){
         m_State = state;
         m_Control = control;
         m_Time = time;
      }

      // the control that changed
      public InputControl control => m_Control;
      // the interaction's own phase
      public InputActionPhase phase => m_State.phase;
      public double time => m_Time;
      public bool isWaiting => m_State.phase == InputActionPhase.Waiting;
      public bool isStarted => m_State.phase == InputActionPhase.Started;

      // the bound control (or composite) is pushed at least to the threshold (or at all, for 0)
      public bool ControlIsActuated( float threshold = 0 ){
         float magnitude = m_State.binding.Magnitude();
         return threshold == 0 ? magnitude > 0 : magnitude >= threshold;
      }

      public void Started() => m_State.ChangePhase( InputActionPhase.Started, m_Control, m_Time, false );
      public void Performed() => m_State.ChangePhase( InputActionPhase.Performed, m_Control, m_Time, false );
      // performed fires and the interaction goes on as started (so it can perform again)
      public void PerformedAndStayStarted() => m_State.ChangePhase( InputActionPhase.Performed, m_Control, m_Time, true, InputActionPhase.Started );
      // performed fires and the interaction stays performed (until canceled)
      public void PerformedAndStayPerformed() => m_State.ChangePhase( InputActionPhase.Performed, m_Control, m_Time, true, InputActionPhase.Performed );
      public void Canceled() => m_State.ChangePhase( InputActionPhase.Canceled, m_Control, m_Time, false );
   }

   public abstract class InputProcessor {
      internal abstract object ProcessAsObject( object value, InputControl control );
   }

   public abstract class InputProcessor<TValue> : InputProcessor where TValue : struct {
      public abstract TValue Process( TValue value, InputControl control );

      internal override object ProcessAsObject( object value, InputControl control ) => value is TValue v ? Process( v, control ) : value;
   }
}
