// Stand-in for a person's eyes on the UI: what the Player's commands see of the screen. The screen command prints
// the active UI under each canvas (names, shown texts, toggles and their state, input fields, dropdowns, controls
// that take no clicks); the click command finds its object here by name or shown text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UIElements;

namespace Player {
   public static class InputScreen {
      // the active root canvases, front-most (highest sorting order) last
      static List<Canvas> RootCanvases(){
         List<Canvas> result = new List<Canvas>();
         foreach( Canvas c in UnityEngine.Object.FindObjectsOfType<Canvas>() ){
            if( c.isRootCanvas && c.isActiveAndEnabled ) result.Add( c );
         }
         result.Sort( ( a, b ) => a.sortingOrder.CompareTo( b.sortingOrder ) );
         return result;
      }

      // the text an object shows itself (its rich text tags taken out)
      internal static string ShownText( GameObject go ){
         TMP_Text tmp = go.GetComponent<TMP_Text>();
         if( tmp != null && tmp.isActiveAndEnabled ) return tmp.GetParsedText();
         Text text = go.GetComponent<Text>();
         if( text != null && text.isActiveAndEnabled ) return text.text;
         return null;
      }

      // ---------------- finding the object of a click ----------------

      // the front-most clickable object named TEXT or showing TEXT; null with a problem when there is one that takes no clicks.
      // "TEXT#N" picks the Nth of several such objects (in the order the screen command lists them) when none is named or
      // shows "TEXT#N" itself, as a person picks one of several alike buttons by where it is.
      internal static GameObject FindClickTarget( string text, out string problem ){
         GameObject best = FindClickTarget( text, 0, out problem );
         int hash = text.LastIndexOf( '#' );
         if( best == null && problem == null && hash > 0 && int.TryParse( text.Substring( hash + 1 ), NumberStyles.None, CultureInfo.InvariantCulture, out int nth ) && nth > 0 ){
            best = FindClickTarget( text.Substring( 0, hash ), nth, out problem );
            if( best == null && problem == null ) problem = "there are fewer than " + nth + " active objects named or showing '" + text.Substring( 0, hash ) + "' that take clicks";
         }
         return best;
      }

      // nth 0: the front-most match; else the nth match (counting each click handler once)
      static GameObject FindClickTarget( string text, int nth, out string problem ){
         problem = null;
         GameObject best = null;
         string refused = null;
         foreach( bool ignoreCase in new[]{ false, true } ){
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            List<GameObject> handlers = new List<GameObject>();
            foreach( Canvas canvas in RootCanvases() ){
               foreach( Transform t in canvas.GetComponentsInChildren<Transform>() ){
                  GameObject go = t.gameObject;
                  string shown = ShownText( go );
                  if( !string.Equals( go.name, text, comparison ) && !( shown != null && string.Equals( shown.Trim(), text, comparison ) ) ) continue;
                  GameObject handler = ExecuteEvents.GetEventHandler<IPointerClickHandler>( go ) ?? ExecuteEvents.GetEventHandler<IPointerDownHandler>( go );
                  if( handler == null ) continue;
                  if( nth > 0 ){
                     if( handlers.Contains( handler ) ) continue;
                     handlers.Add( handler );
                     if( handlers.Count != nth ) continue;
                  }
                  string why = WhyNotClickable( handler );
                  if( why != null ){
                     refused ??= "'" + go.name + "' " + why;
                     if( nth > 0 ) break;
                     continue;
                  }
                  best = go;
                  if( nth > 0 ) break;
               }
               if( nth > 0 && ( best != null || refused != null ) ) break;
            }
            if( best != null || ( nth > 0 && refused != null ) ) break;
         }
         if( best == null ){
            problem = refused;
            return null;
         }
         // a click on an input field control lands in its text area (the input field)
         GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>( best ) ?? best;
         if( best.GetComponentInParent<TMP_InputField>() == null && best.GetComponentInParent<InputField>() == null ){
            Component field = (Component)clickHandler.GetComponentInChildren<TMP_InputField>() ?? clickHandler.GetComponentInChildren<InputField>();
            if( field != null ) return field.gameObject;
         }
         return best;
      }

      // why the object takes no click (not interactable, under a group or canvas that takes none), or null
      static string WhyNotClickable( GameObject handler ){
         foreach( Component c in handler.GetComponents<Component>() ){
            if( c is Selectable s && !s.IsInteractable() ) return "is not interactable";
            if( c != null && !( c is Selectable ) && ReadBool( c, "Interactable" ) == false ) return "is not interactable";
         }
         for( Transform t = handler.transform; t != null; t = t.parent ){
            foreach( CanvasGroup group in t.GetComponents<CanvasGroup>() ){
               if( !group.enabled ) continue;
               if( !group.interactable || !group.blocksRaycasts ) return "is under a CanvasGroup that takes no clicks";
            }
            GraphicRaycaster raycaster = t.GetComponent<GraphicRaycaster>();
            if( raycaster != null && t.GetComponent<Canvas>() != null ) return raycaster.enabled ? null : "is on a canvas whose raycaster is off";
         }
         return null;
      }

      // a public bool property of that name (any case), or null when the component has none
      static bool? ReadBool( Component c, string name ){
         PropertyInfo p = c.GetType().GetProperty( name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase );
         if( p == null || p.PropertyType != typeof( bool ) || p.GetIndexParameters().Length != 0 ) return null;
         try {
            return (bool)p.GetValue( c );
         } catch( TargetInvocationException ){
            return null;
         }
      }

      // a UI Toolkit element of an active document named TEXT or showing TEXT (and shown)
      internal static VisualElement FindVisualElement( string text ){
         foreach( UIDocument doc in UnityEngine.Object.FindObjectsOfType<UIDocument>() ){
            if( !doc.isActiveAndEnabled ) continue;
            VisualElement found = FindVisualElement( doc.rootVisualElement, text );
            if( found != null ) return found;
         }
         return null;
      }

      static VisualElement FindVisualElement( VisualElement e, string text ){
         if( e.style.display == DisplayStyle.None ) return null;
         if( e.name == text || ( e is TextElement te && te.text == text ) ) return e;
         foreach( VisualElement child in e.Children() ){
            VisualElement found = FindVisualElement( child, text );
            if( found != null ) return found;
         }
         return null;
      }

      // the screen point at the middle of the object's rectangle
      internal static Vector2 ScreenCenter( GameObject go ){
         if( !( go.transform is RectTransform rect ) ) return Vector2.zero;
         Canvas canvas = go.GetComponentInParent<Canvas>();
         Camera cam = canvas != null && canvas.rootCanvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.rootCanvas.worldCamera : null;
         return RectTransformUtility.WorldToScreenPoint( cam, rect.TransformPoint( rect.rect.center ) );
      }

      // ---------------- the screen command ----------------

      public static void Print( TextWriter output ){
         List<Canvas> canvases = RootCanvases();
         if( canvases.Count == 0 ) output.WriteLine( "(no active canvas)" );
         foreach( Canvas canvas in canvases ){
            output.WriteLine( "== " + canvas.name );
            foreach( Transform child in canvas.transform ) PrintTree( output, child.gameObject, 1 );
         }
         foreach( UIDocument doc in UnityEngine.Object.FindObjectsOfType<UIDocument>() ){
            if( !doc.isActiveAndEnabled ) continue;
            output.WriteLine( "== " + doc.name + " (UI document)" );
            foreach( VisualElement child in doc.rootVisualElement.Children() ) PrintElement( output, child, 1 );
         }
         output.Flush();
      }

      // an object gets a line when it shows something or takes clicks; its children go below it
      static void PrintTree( TextWriter output, GameObject go, int depth ){
         if( !go.activeInHierarchy ) return;
         string line = Describe( go );
         if( line != null ) output.WriteLine( new string( ' ', depth * 2 ) + line );
         foreach( Transform child in go.transform ) PrintTree( output, child.gameObject, line != null ? depth + 1 : depth );
      }

      static string Describe( GameObject go ){
         List<string> parts = new List<string>();
         string shown = ShownText( go );
         if( !string.IsNullOrEmpty( shown ) ) parts.Add( Quote( shown ) );
         bool clickable = false, disabled = false;
         foreach( Component c in go.GetComponents<Component>() ){
            if( c == null || ( c is Behaviour b && !b.enabled ) ) continue;
            if( c is IPointerClickHandler || c is IPointerDownHandler ) clickable = true;
            if( c is Selectable s && !s.IsInteractable() ) disabled = true;
            else if( !( c is Selectable ) && ReadBool( c, "Interactable" ) == false ) disabled = true;
            bool? on = ReadBool( c, "isOn" );
            if( on.HasValue ) parts.Add( on.Value ? "[x]" : "[ ]" );
            switch( c ){
               case TMP_InputField tmpField: parts.Add( "input=" + Quote( tmpField.text ) + ( tmpField.isFocused ? " (typing)" : "" ) ); break;
               case InputField field: parts.Add( "input=" + Quote( field.text ) + ( field.isFocused ? " (typing)" : "" ) ); break;
               case TMP_Dropdown tmpDropdown: parts.Add( "value=" + tmpDropdown.value + Option( tmpDropdown.options.Count > tmpDropdown.value ? tmpDropdown.options[tmpDropdown.value].text : null ) ); break;
               case Dropdown dropdown: parts.Add( "value=" + dropdown.value + Option( dropdown.options.Count > dropdown.value ? dropdown.options[dropdown.value].text : null ) ); break;
               case Slider slider: parts.Add( "value=" + slider.value.ToString( System.Globalization.CultureInfo.InvariantCulture ) ); break;
            }
         }
         if( parts.Count == 0 && !clickable ) return null;
         if( clickable && disabled ) parts.Add( "(not interactable)" );
         return go.name + ( parts.Count > 0 ? " " + string.Join( " ", parts ) : "" );
      }

      static void PrintElement( TextWriter output, VisualElement e, int depth ){
         if( e.style.display == DisplayStyle.None ) return;
         string text = e is TextElement te && !string.IsNullOrEmpty( te.text ) ? " " + Quote( te.text ) : "";
         bool line = text.Length > 0 || !string.IsNullOrEmpty( e.name );
         if( line ) output.WriteLine( new string( ' ', depth * 2 ) + ( e.name ?? e.GetType().Name ) + text );
         foreach( VisualElement child in e.Children() ) PrintElement( output, child, line ? depth + 1 : depth );
      }

      static string Option( string text ) => text == null ? "" : " (" + Quote( text ) + ")";

      static string Quote( string s ) => "\"" + s.Replace( "\n", "\\n" ) + "\"";
   }
}
