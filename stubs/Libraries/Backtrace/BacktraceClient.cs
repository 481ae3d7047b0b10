// Stand-in for the Backtrace crash-report client (Backtrace.Unity.BacktraceClient): reports sent by the
// game, every logged exception and a sampled share of logged errors go through BeforeSend and are then
// kept in memory. Nothing is sent to a server, so no server answer (OnServerResponse) and no server
// error ever comes back.
using System;
using System.Collections.Generic;
using Backtrace.Unity.Model;
using UnityEngine;

namespace Backtrace.Unity {
   public class BacktraceClient : MonoBehaviour {
      BacktraceConfiguration m_Configuration;
      Dictionary<string, string> m_Attributes;
      readonly List<BacktraceData> m_Reports = new List<BacktraceData>();
      readonly System.Random m_Sampler = new System.Random();
      bool m_Reporting;

      // called with each report before it goes out; returning null drops it
      public Func<BacktraceData, BacktraceData> BeforeSend;
      public Action<BacktraceResult> OnServerResponse;
      public Action<Exception> OnServerError;

      public static BacktraceClient Initialize( BacktraceConfiguration configuration, Dictionary<string, string> attributes = null, string gameObjectName = "BacktraceClient" ){
         GameObject go = new GameObject( gameObjectName );
         DontDestroyOnLoad( go );
         BacktraceClient client = go.AddComponent<BacktraceClient>();
         client.m_Configuration = configuration;
         client.m_Attributes = attributes;
         return client;
      }

      void OnEnable(){
         Application.logMessageReceived += OnLogMessage;
      }

      void OnDisable(){
         Application.logMessageReceived -= OnLogMessage;
      }

      public void Send( BacktraceReport report ){
         if( report == null || m_Reporting ) return;
         // BeforeSend may log; what it logs is not reported again
         m_Reporting = true;
         try {
            BacktraceData data = new BacktraceData( report, m_Attributes );
            if( BeforeSend != null ) data = BeforeSend( data );
            if( data != null ) m_Reports.Add( data );
         } catch( Exception ){
            // a failing report is dropped, as the client never lets its own faults reach the game
         } finally {
            m_Reporting = false;
         }
      }

      void OnLogMessage( string condition, string stackTrace, LogType type ){
         if( m_Reporting ) return;
         if( type == LogType.Exception ){
            Send( new BacktraceReport( condition + "\n" + stackTrace, ExceptionType( condition ) ) );
         } else if( type == LogType.Error ){
            double sampling = m_Configuration != null ? m_Configuration.Sampling : 1.0;
            if( m_Sampler.NextDouble() < sampling ) Send( new BacktraceReport( condition + "\n" + stackTrace, "error" ) );
         }
      }

      // a logged exception reads "TypeName: message"
      static string ExceptionType( string condition ){
         if( condition == null ) return "";
         int colon = condition.IndexOf( ':' );
         return colon > 0 ? condition.Substring( 0, colon ) : condition;
      }
   }
}
