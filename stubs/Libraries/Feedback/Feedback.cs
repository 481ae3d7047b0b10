// Stand-in for the in-game feedback tool (a popup that files tickets with a screenshot, custom fields and
// attachments into a task tracker, and counts the errors of the run). Here the popup opens and closes,
// takes a blank screenshot (nothing is drawn) and calls the project's adapter hooks; no ticket is sent
// anywhere. The error count is real: every error and exception logged is counted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BuildManager;
using UnityEngine;

namespace Feedback {
   // the task tracker's projects a ticket can be filed into
   public enum AsanaProject {
      Feedback,
      Bug
   }

   // one custom field of a ticket: the field's ID and name, the chosen entries and their display names
   public class CustomData {
      public string id;
      public string name;
      public List<string> values = new List<string>();
      public List<string> friendly_values = new List<string>();

      public CustomData( string id, string name ){
         this.id = id;
         this.name = name;
      }

      public CustomData( string id, string name, string value, string friendlyValue ) : this( id, name ){
         values.Add( value );
         friendly_values.Add( friendlyValue );
      }
   }

   // an error or exception that was logged during the run
   public class Error {
      public readonly string message;
      public readonly string stackTrace;
      public readonly LogType logType;

      internal Error( string message, string stackTrace, LogType logType ){
         this.message = message;
         this.stackTrace = stackTrace;
         this.logType = logType;
      }
   }

   // counts the errors of the run; an exception makes the run unstable
   public static class ErrorHandler {
      static CustomAdapter s_Adapter;

      public static int ErrorCount { get; private set; }
      public static bool HasErrors => ErrorCount > 0;
      public static bool IsUnstable { get; private set; }

      // listens from the moment the library is loaded, as the tool does from the start of the run
#pragma warning disable CA2255 // the library starts listening when it is loaded
      [ModuleInitializer]
#pragma warning restore CA2255
      internal static void Listen(){
         Application.logMessageReceived -= OnLogMessage;
         Application.logMessageReceived += OnLogMessage;
      }

      internal static void SetAdapter( CustomAdapter adapter ){
         s_Adapter = adapter;
      }

      static void OnLogMessage( string condition, string stackTrace, LogType type ){
         if( type != LogType.Error && type != LogType.Exception && type != LogType.Assert ) return;
         ErrorCount++;
         if( type == LogType.Exception ) IsUnstable = true;
         if( s_Adapter == null ) return;
         Error error = new Error( condition, stackTrace, type );
         if( ErrorCount == 1 ) s_Adapter.OnFirstErrorThrown( error );
         s_Adapter.OnErrorThrown( error );
      }
   }

   // the feedback window
   public class UIPopup : MonoBehaviour {
      [SerializeField] CustomAdapter adapter;

      bool m_Open;
      Texture2D m_Screenshot;

      void Awake(){
         ErrorHandler.SetAdapter( adapter );
      }

      public bool IsOpen() => m_Open;

      // opens the window with the given screenshot, or takes one first when none is given
      public void Open( Texture2D screenshot ){
         if( m_Open ) return;
         if( screenshot == null ){
            if( adapter != null ) adapter.OnBeforeScreenshot();
            screenshot = TakeScreenshot();
            if( adapter != null ) adapter.OnAfterScreenshot();
         }
         m_Screenshot = screenshot;
         m_Open = true;
         if( adapter != null ) adapter.OnOpenWindow();
      }

      public void Close(){
         if( !m_Open ) return;
         m_Open = false;
         m_Screenshot = null;
         if( adapter != null ) adapter.OnCloseWindow();
      }

      // a screenshot for a later ticket, handed over at the end of the frame as the engine takes it then
      public void CaptureScreenshotExternal( Action<Texture2D> onCaptured ){
         StartCoroutine( CaptureAtEndOfFrame( onCaptured ) );
      }

      IEnumerator CaptureAtEndOfFrame( Action<Texture2D> onCaptured ){
         yield return new WaitForEndOfFrame();
         onCaptured?.Invoke( TakeScreenshot() );
      }

      // nothing is drawn, so the picture is blank at the screen's size
      static Texture2D TakeScreenshot() => new Texture2D( Mathf.Max( 1, Screen.width ), Mathf.Max( 1, Screen.height ) );
   }
}
