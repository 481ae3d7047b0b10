// Stand-in for Unity's Input System package: the controls of a device (InputControl, AxisControl,
// ButtonControl, KeyControl, Vector2Control). A control holds its current value; the value changes when
// InputSystem.Update processes a queued state event for it.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem {
   public abstract class InputControl {
      internal readonly List<InputControl> m_Children = new List<InputControl>();
      InputControl m_Parent;
      InputDevice m_Device;
      string m_Name;
      string m_DisplayName;

      public string name => m_Name;
      public string displayName => m_DisplayName ?? m_Name;
      public InputDevice device => m_Device;
      public InputControl parent => m_Parent;

      // "/Keyboard/escape", as Unity writes the path of a control
      public string path => m_Parent == null ? "/" + m_Name : m_Parent.path + "/" + m_Name;

      internal void Setup( string controlName, string controlDisplayName, InputControl parentControl ){
         m_Name = controlName;
         m_DisplayName = controlDisplayName;
         m_Parent = parentControl;
         if( parentControl != null ){
            m_Device = parentControl.m_Device;
            parentControl.m_Children.Add( this );
         } else {
            m_Device = this as InputDevice;
         }
      }

      internal InputControl FindChild( string childName ){
         foreach( InputControl c in m_Children ){
            if( string.Equals( c.m_Name, childName, StringComparison.OrdinalIgnoreCase ) ) return c;
         }
         return null;
      }

      // how far the control is pushed: 0 at rest, 1 for a pressed button
      internal abstract float EvaluateMagnitude();

      internal abstract object ReadValueAsObject();

      // applies a value from a state event; returns the controls whose value changed
      internal abstract void WriteValue( object value, List<InputControl> changed );

      // true when the control is pushed at least to the threshold (or at all, for a threshold of 0)
      public bool IsActuated( float threshold = 0 ){
         float magnitude = EvaluateMagnitude();
         return threshold == 0 ? magnitude > 0 : magnitude >= threshold;
      }

      public override string ToString() => GetType().Name + ":" + path;
   }

   public abstract class InputControl<TValue> : InputControl where TValue : struct {
      public abstract TValue ReadValue();

      internal override object ReadValueAsObject() => ReadValue();
   }
}

namespace UnityEngine.InputSystem.Controls {
   public class AxisControl : InputControl<float> {
      internal float m_Value;

      public override float ReadValue() => m_Value;

      internal override float EvaluateMagnitude() => Mathf.Abs( m_Value );

      internal override void WriteValue( object value, List<InputControl> changed ){
         float v = Convert.ToSingle( value );
         if( v == m_Value ) return;
         m_Value = v;
         changed.Add( this );
         OnValueWritten();
      }

      internal virtual void OnValueWritten(){ }
   }

   public class ButtonControl : AxisControl {
      // the InputSystem update in which the button went down or up
      internal int m_PressedInUpdate = -1, m_ReleasedInUpdate = -1;
      bool m_WasPressed;

      public float pressPointOrDefault => InputSystem.settings.defaultButtonPressPoint;

      public bool isPressed => m_Value >= pressPointOrDefault;

      public bool wasPressedThisFrame => m_PressedInUpdate == InputSystem.s_UpdateCount && m_PressedInUpdate >= 0;

      public bool wasReleasedThisFrame => m_ReleasedInUpdate == InputSystem.s_UpdateCount && m_ReleasedInUpdate >= 0;

      internal override void OnValueWritten(){
         bool pressed = isPressed;
         if( pressed == m_WasPressed ) return;
         m_WasPressed = pressed;
         if( pressed ){
            m_PressedInUpdate = InputSystem.s_UpdateCount;
            InputSystem.OnButtonPressed( this );
         } else {
            m_ReleasedInUpdate = InputSystem.s_UpdateCount;
         }
      }
   }

   public class KeyControl : ButtonControl {
      public Key keyCode { get; internal set; }
   }

   public class Vector2Control : InputControl<Vector2> {
      public AxisControl x { get; }
      public AxisControl y { get; }

      public Vector2Control(){
         x = new AxisControl();
         y = new AxisControl();
      }

      internal void SetupAxes(){
         x.Setup( "x", "X", this );
         y.Setup( "y", "Y", this );
      }

      public override Vector2 ReadValue() => new Vector2( x.m_Value, y.m_Value );

      internal override float EvaluateMagnitude() => ReadValue().magnitude;

      internal override void WriteValue( object value, List<InputControl> changed ){
         Vector2 v = (Vector2)value;
         int before = changed.Count;
         x.WriteValue( v.x, changed );
         y.WriteValue( v.y, changed );
         if( changed.Count > before ) changed.Add( this );
      }
   }
}
