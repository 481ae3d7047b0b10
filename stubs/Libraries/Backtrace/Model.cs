// Stand-in for the Backtrace crash-report client's data model (Backtrace.Unity.Model): the configuration
// asset, a report (a message or an exception), the data a report becomes before it goes out (attributes,
// annotations, attachments, time stamp) and the server's answer.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Backtrace.Unity.Model {
   public class BacktraceConfiguration : ScriptableObject {
      // share of logged errors (Debug.LogError) that become reports, 0..1
      public double Sampling = 0.01;
   }

   public class BacktraceReport {
      public string Message { get; }
      public Exception Exception { get; }
      // the kind of the report: the exception's type name, empty for a message
      public string Classifier { get; }
      public long Timestamp { get; } = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

      public BacktraceReport( string message ){
         Message = message;
         Classifier = "";
      }

      public BacktraceReport( Exception exception ){
         Exception = exception;
         Message = exception?.Message;
         Classifier = exception?.GetType().Name ?? "";
      }

      // a report made from a logged error or exception
      internal BacktraceReport( string message, string classifier ){
         Message = message;
         Classifier = classifier ?? "";
      }
   }

   public class BacktraceAttributes {
      public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();
   }

   public class Annotations {
      public Dictionary<string, string> EnvironmentVariables { get; } = new Dictionary<string, string>();
   }

   public class BacktraceData {
      public BacktraceReport Report { get; }
      public BacktraceAttributes Attributes { get; } = new BacktraceAttributes();
      public Annotations Annotation { get; } = new Annotations();
      public List<string> Attachments { get; } = new List<string>();
      // how many identical reports this one stands for (no deduplication is configured: 0)
      public int Deduplication { get; }
      // seconds since 1970 (UTC)
      public long Timestamp { get; }

      internal BacktraceData( BacktraceReport report, Dictionary<string, string> clientAttributes ){
         Report = report;
         Timestamp = report.Timestamp;
         if( clientAttributes != null ){
            foreach( KeyValuePair<string, string> pair in clientAttributes ) Attributes.Attributes[pair.Key] = pair.Value;
         }
         Attributes.Attributes["application.version"] = Application.version;
         foreach( DictionaryEntry variable in Environment.GetEnvironmentVariables() ){
            Annotation.EnvironmentVariables[variable.Key.ToString()] = variable.Value?.ToString();
         }
      }
   }

   public enum BacktraceResultStatus {
      Ok
   }

   // the server's answer to a sent report (no report is sent here, so none comes)
   public class BacktraceResult {
      public BacktraceResultStatus Status { get; }
   }
}
