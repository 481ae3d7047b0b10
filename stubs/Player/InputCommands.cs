// Stand-in for a person at the mouse and keyboard: the Player's input commands. They are read one a line from
// standard input, or from the file after --input, before each frame:
//   wait N       run N frames
//   click TEXT   a left click, through the event system, on the active, interactable UI object whose name or
//                shown text is TEXT (the pointer moves onto it); takes one frame. TEXT#N clicks the Nth of several
//                such objects, in the order the screen command lists them
//   click @X,Y   a left click at screen point X,Y (pixels from the lower left corner; "click @X,Y right": a right
//                click, which orders selected vehicles there): the pointer moves there, then
//                the mouse button goes down and up, one frame each (three frames); over the game view the game's
//                input actions take it (placing, selecting), over a UI object that object takes the click too
//   point X,Y    moves the pointer to screen point X,Y (over the game view or the UI object there); takes one frame
//   type TEXT    types TEXT into the selected input field (the keyboard's text input); takes one frame
//   key NAME     presses and releases a key ("Escape", "Enter", "A", "Digit1", "F5", "leftShift", ...), so that the
//                input actions bound to it fire; takes two frames (the press, then the release)
//   screen       prints the active UI under each canvas: names, shown texts, toggles and their state
//   quit         quits the game (at the end of this frame)
// Blank lines and lines starting with # are skipped. Queued key and text events reach the game when it updates
// the input system (InputSystem.Update). At the end of the input the Player quits, unless --frames gave it a
// number of frames to run. With --input each frame advances the game's clocks by 1/60 s, however long it takes,
// so that a script's waits mean the same game time on every machine.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace Player {
   public static partial class Program {
      static TextReader s_Commands;
      static bool s_EndOfCommands, s_RunsForFrames;
      // frames still to run before the next command is read
      static int s_WaitFrames;
      // a key pressed last frame, released in this one
      static KeyControl s_KeyToRelease;

      static partial void InputStep( string[] args, int frame ){
         if( s_Commands == null && !s_EndOfCommands ) OpenCommands( args );
         if( s_KeyToRelease != null ){
            InputSystem.QueueDeltaStateEvent( s_KeyToRelease, 0f );
            s_KeyToRelease = null;
            return;
         }
         if( InputPointer.StepClickAt() ) return;
         if( s_WaitFrames > 0 ){
            s_WaitFrames--;
            return;
         }
         while( !s_EndOfCommands ){
            string line = s_Commands.ReadLine();
            if( line == null ){
               s_EndOfCommands = true;
               if( s_Commands != Console.In ) s_Commands.Dispose();
               if( !s_RunsForFrames ) Application.Quit();
               return;
            }
            line = line.Trim();
            if( line.Length == 0 || line.StartsWith( "#" ) ) continue;
            try {
               if( RunCommand( line ) ) return;
            } catch( Exception e ){
               Console.Error.WriteLine( "! " + line + ": " + e.Message );
            }
         }
      }

      static void OpenCommands( string[] args ){
         for( int i = 0; i < args.Length; i++ ){
            if( args[i] == "--frames" ) s_RunsForFrames = true;
         }
         for( int i = 0; i < args.Length; i++ ){
            if( args[i] != "--input" ) continue;
            if( i + 1 >= args.Length || !File.Exists( args[i + 1] ) ){
               Console.Error.WriteLine( "! --input: no such file: " + ( i + 1 < args.Length ? args[i + 1] : "" ) );
               s_EndOfCommands = true;
               if( !s_RunsForFrames ) Application.Quit( 1 );
               return;
            }
            s_Commands = new StreamReader( args[i + 1] );
            Time.captureDeltaTime = FrameStep;
            return;
         }
         s_Commands = Console.In;
      }

      // runs one command; true when the command takes this frame (the frame runs before the next command)
      static bool RunCommand( string line ){
         int space = line.IndexOf( ' ' );
         string command = ( space < 0 ? line : line.Substring( 0, space ) ).ToLowerInvariant();
         string argument = space < 0 ? "" : line.Substring( space + 1 ).Trim();
         switch( command ){
            case "wait":
               if( !int.TryParse( argument, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n ) || n < 0 ){
                  Console.Error.WriteLine( "! wait: expected a number of frames, got '" + argument + "'" );
                  return false;
               }
               if( n == 0 ) return false;
               s_WaitFrames = n - 1;
               return true;
            case "click":
               string problem;
               if( argument.StartsWith( "@" ) ){
                  if( !InputPointer.ClickAt( argument, out problem ) ) Console.Error.WriteLine( "! click " + argument + ": " + problem );
                  return true;
               }
               if( !InputPointer.Click( argument, out problem ) ) Console.Error.WriteLine( "! click " + argument + ": " + problem );
               return true;
            case "point":
               if( !InputPointer.PointAt( argument, out problem ) ) Console.Error.WriteLine( "! point " + argument + ": " + problem );
               return true;
            case "type":
               if( !TypeText( argument, out problem ) ) Console.Error.WriteLine( "! type " + argument + ": " + problem );
               return true;
            case "key":
               KeyControl key = FindKey( argument );
               if( key == null ){
                  Console.Error.WriteLine( "! key: no key named '" + argument + "'" );
                  return false;
               }
               InputSystem.QueueDeltaStateEvent( key, 1f );
               char typed = TypedCharacter( key.keyCode );
               if( typed != '\0' ) InputSystem.QueueTextEvent( Keyboard.current, typed );
               s_KeyToRelease = key;
               return true;
            case "screen":
               InputScreen.Print( Console.Out );
               return false;
            case "quit":
               Application.Quit();
               return true;
            default:
               Console.Error.WriteLine( "! unknown command: " + line );
               return false;
         }
      }

      // the characters go to the keyboard's text input, which the selected input field reads
      static bool TypeText( string text, out string problem ){
         if( !InputPointer.HasSelectedInputField() ){
            problem = "no input field is selected (click one first)";
            return false;
         }
         foreach( char c in text ) InputSystem.QueueTextEvent( Keyboard.current, c );
         problem = null;
         return true;
      }

      // a key by its Key name ("Escape", "Digit1"), its control name ("escape", "1") or its display name ("Esc")
      static KeyControl FindKey( string name ){
         if( string.IsNullOrEmpty( name ) ) return null;
         if( !char.IsDigit( name[0] ) && Enum.TryParse( name, true, out Key k ) && k != Key.None && k != Key.IMESelected && Enum.IsDefined( typeof( Key ), k ) ) return Keyboard.current[k];
         foreach( Key key in Enum.GetValues( typeof( Key ) ) ){
            if( key == Key.None || key == Key.IMESelected ) continue;
            KeyControl control = Keyboard.current[key];
            if( string.Equals( control.name, name, StringComparison.OrdinalIgnoreCase ) || string.Equals( control.displayName, name, StringComparison.OrdinalIgnoreCase ) ) return control;
         }
         switch( name.ToLowerInvariant() ){
            case "return": return Keyboard.current[Key.Enter];
            case "esc": return Keyboard.current[Key.Escape];
            case "ctrl": case "control": return Keyboard.current[Key.LeftCtrl];
            case "shift": return Keyboard.current[Key.LeftShift];
            case "alt": return Keyboard.current[Key.LeftAlt];
         }
         return null;
      }

      // the character that a key press types, as a keyboard reports it to text input
      static char TypedCharacter( Key key ){
         if( key >= Key.A && key <= Key.Z ) return (char)( 'a' + ( key - Key.A ) );
         if( key >= Key.Digit1 && key <= Key.Digit9 ) return (char)( '1' + ( key - Key.Digit1 ) );
         switch( key ){
            case Key.Digit0: return '0';
            case Key.Space: return ' ';
            case Key.Enter: case Key.NumpadEnter: return '\n';
            case Key.Backspace: return '\b';
            default: return '\0';
         }
      }
   }
}
