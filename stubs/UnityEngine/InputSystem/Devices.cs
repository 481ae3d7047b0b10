// Stand-in for Unity's Input System package: the devices (InputDevice, Pointer, Mouse, Keyboard) and the
// Key enum. One mouse and one keyboard exist; the Player's input commands drive their controls.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem {
   public class InputDevice : InputControl {
      internal string m_Layout;

      internal InputDevice( string layout ){
         m_Layout = layout;
         Setup( layout, layout, null );
      }

      // true for the device's layout or one it is based on ("<Pointer>" matches the mouse)
      internal virtual bool IsLayout( string layout ) => string.Equals( layout, m_Layout, StringComparison.OrdinalIgnoreCase );

      internal override float EvaluateMagnitude() => 0f;
      internal override object ReadValueAsObject() => null;
      internal override void WriteValue( object value, List<InputControl> changed ){ }

      // the control at a path below the device ("leftButton", "scroll/y")
      internal InputControl FindControl( string controlPath ){
         InputControl current = this;
         foreach( string part in controlPath.Split( '/' ) ){
            if( part.Length == 0 ) continue;
            current = current.FindChild( part );
            if( current == null ) return null;
         }
         return current;
      }

      internal T Add<T>( T control, string controlName, string controlDisplayName, InputControl under = null ) where T : InputControl {
         control.Setup( controlName, controlDisplayName, under ?? this );
         if( control is Vector2Control v ) v.SetupAxes();
         return control;
      }
   }

   /// <summary>
   /// Unlike Unity's Pointer, this has no press, pressure or radius control, so FindControl returns
   /// null for paths such as "press".
   /// </summary>
   public class Pointer : InputDevice {
      public Vector2Control position { get; }
      public Vector2Control delta { get; }

      internal Pointer( string layout ) : base( layout ){
         position = Add( new Vector2Control(), "position", "Position" );
         delta = Add( new Vector2Control(), "delta", "Delta" );
      }

      internal override bool IsLayout( string layout ) => base.IsLayout( layout ) || string.Equals( layout, "Pointer", StringComparison.OrdinalIgnoreCase );
   }

   public class Mouse : Pointer {
      public static Mouse current => InputSystem.s_Mouse;

      public ButtonControl leftButton { get; }
      public ButtonControl rightButton { get; }
      public ButtonControl middleButton { get; }
      public Vector2Control scroll { get; }

      internal Mouse() : base( "Mouse" ){
         leftButton = Add( new ButtonControl(), "leftButton", "Left Button" );
         rightButton = Add( new ButtonControl(), "rightButton", "Right Button" );
         middleButton = Add( new ButtonControl(), "middleButton", "Middle Button" );
         Add( new ButtonControl(), "forwardButton", "Forward" );
         Add( new ButtonControl(), "backButton", "Back" );
         scroll = Add( new Vector2Control(), "scroll", "Scroll" );
      }
   }

   public class Keyboard : InputDevice {
      public static Keyboard current => InputSystem.s_Keyboard;

      readonly Dictionary<Key, KeyControl> m_Keys = new Dictionary<Key, KeyControl>();
      // the combined keys ("shift" is down while either shift key is)
      readonly List<(ButtonControl combined, Key left, Key right)> m_Combined = new List<(ButtonControl, Key, Key)>();

      // typed characters, as the keyboard's text input reports them
      public event Action<char> onTextInput;

      public KeyControl this[Key key] => m_Keys.TryGetValue( key, out KeyControl k ) ? k : throw new ArgumentOutOfRangeException( nameof( key ) );

      public KeyControl digit1Key => this[Key.Digit1];
      public KeyControl digit2Key => this[Key.Digit2];
      public KeyControl digit3Key => this[Key.Digit3];
      public KeyControl digit4Key => this[Key.Digit4];
      public KeyControl digit5Key => this[Key.Digit5];

      internal Keyboard() : base( "Keyboard" ){
         Add( new ButtonControl(), "anyKey", "Any Key" );
         foreach( Key key in Enum.GetValues( typeof( Key ) ) ){
            if( key == Key.None || key == Key.IMESelected ) continue;
            KeyControl k = Add( new KeyControl(), ControlName( key ), DisplayName( key ) );
            k.keyCode = key;
            m_Keys[key] = k;
         }
         m_Combined.Add( (Add( new ButtonControl(), "shift", "Shift" ), Key.LeftShift, Key.RightShift) );
         m_Combined.Add( (Add( new ButtonControl(), "ctrl", "Control" ), Key.LeftCtrl, Key.RightCtrl) );
         m_Combined.Add( (Add( new ButtonControl(), "alt", "Alt" ), Key.LeftAlt, Key.RightAlt) );
      }

      // the control name of a key in the keyboard layout ("escape", "leftShift", "1", "f5")
      static string ControlName( Key key ){
         string n = key.ToString();
         if( key >= Key.Digit1 && key <= Key.Digit0 ) return n.Substring( 5 );
         if( key >= Key.A && key <= Key.Z ) return n.ToLowerInvariant();
         // Keeps the OEM keys' names as "OEM1" to "OEM5", while Unity names these controls "oem1"
         // to "oem5".
         if( key >= Key.OEM1 && key <= Key.OEM5 ) return n;
         return char.ToLowerInvariant( n[0] ) + n.Substring( 1 );
      }

      /// <summary>
      /// Derives names from the enum here, while Unity takes key display names from the current
      /// keyboard layout of the operating system.
      /// </summary>
      static string DisplayName( Key key ){
         switch( key ){
            case Key.Escape: return "Esc";
            case Key.Backquote: return "`";
            case Key.Quote: return "'";
            case Key.Semicolon: return ";";
            case Key.Comma: return ",";
            case Key.Period: return ".";
            case Key.Slash: return "/";
            case Key.Backslash: return "\\";
            case Key.LeftBracket: return "[";
            case Key.RightBracket: return "]";
            case Key.Minus: return "-";
            case Key.Equals: return "=";
         }
         string n = key.ToString();
         if( key >= Key.Digit1 && key <= Key.Digit0 ) return n.Substring( 5 );
         // "LeftShift" -> "Left Shift", "PageUp" -> "Page Up"
         System.Text.StringBuilder sb = new System.Text.StringBuilder();
         for( int i = 0; i < n.Length; i++ ){
            if( i > 0 && char.IsUpper( n[i] ) && !char.IsUpper( n[i - 1] ) ) sb.Append( ' ' );
            sb.Append( n[i] );
         }
         return sb.ToString();
      }

      // keeps the combined keys and anyKey in step with the keys
      internal void UpdateCombinedKeys( List<InputControl> changed ){
         foreach( var c in m_Combined ){
            float v = Mathf.Max( m_Keys[c.left].m_Value, m_Keys[c.right].m_Value );
            c.combined.WriteValue( v, changed );
         }
         float any = 0f;
         foreach( KeyControl k in m_Keys.Values ) any = Mathf.Max( any, k.m_Value );
         FindChild( "anyKey" ).WriteValue( any, changed );
      }

      internal void RaiseTextInput( char character ){
         if( onTextInput == null ) return;
         foreach( Action<char> handler in onTextInput.GetInvocationList() ){
            try {
               handler( character );
            } catch( Exception e ){
               Debug.LogException( e );
            }
         }
      }
   }

   public enum Key {
      None = 0, Space = 1, Enter = 2, Tab = 3, Backquote = 4, Quote = 5, Semicolon = 6, Comma = 7, Period = 8,
      Slash = 9, Backslash = 10, LeftBracket = 11, RightBracket = 12, Minus = 13, Equals = 14,
      A = 15, B = 16, C = 17, D = 18, E = 19, F = 20, G = 21, H = 22, I = 23, J = 24, K = 25, L = 26, M = 27,
      N = 28, O = 29, P = 30, Q = 31, R = 32, S = 33, T = 34, U = 35, V = 36, W = 37, X = 38, Y = 39, Z = 40,
      Digit1 = 41, Digit2 = 42, Digit3 = 43, Digit4 = 44, Digit5 = 45, Digit6 = 46, Digit7 = 47, Digit8 = 48,
      Digit9 = 49, Digit0 = 50, LeftShift = 51, RightShift = 52, LeftAlt = 53, RightAlt = 54, LeftCtrl = 55,
      RightCtrl = 56, LeftMeta = 57, RightMeta = 58, ContextMenu = 59, Escape = 60, LeftArrow = 61,
      RightArrow = 62, UpArrow = 63, DownArrow = 64, Backspace = 65, PageDown = 66, PageUp = 67, Home = 68,
      End = 69, Insert = 70, Delete = 71, CapsLock = 72, NumLock = 73, PrintScreen = 74, ScrollLock = 75,
      Pause = 76, NumpadEnter = 77, NumpadDivide = 78, NumpadMultiply = 79, NumpadPlus = 80, NumpadMinus = 81,
      NumpadPeriod = 82, NumpadEquals = 83, Numpad0 = 84, Numpad1 = 85, Numpad2 = 86, Numpad3 = 87, Numpad4 = 88,
      Numpad5 = 89, Numpad6 = 90, Numpad7 = 91, Numpad8 = 92, Numpad9 = 93, F1 = 94, F2 = 95, F3 = 96, F4 = 97,
      F5 = 98, F6 = 99, F7 = 100, F8 = 101, F9 = 102, F10 = 103, F11 = 104, F12 = 105, OEM1 = 106, OEM2 = 107,
      OEM3 = 108, OEM4 = 109, OEM5 = 110, IMESelected = 111
   }
}
