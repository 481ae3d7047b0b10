// Stand-in for the build manager tool: the project's adapter (a CustomAdapter asset) is asked for the git
// hash, version code and build timestamp, which the runtime settings hand to the game; the Steam app ID
// the build was made for is read from steam_appid.txt beside the project (0 when there is none). The
// CustomAdapter base also carries the hooks of the feedback tool (Feedback/), which calls them on its
// adapter.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BuildManager {
   public class CustomAdapter : ScriptableObject {
      // build hooks (asked by BuildManagerRuntimeSettings; the headless build steps have no build here)
      public virtual void BeforeHeadlessBuild(){ }
      public virtual void AfterHeadlessBuild(){ }
      public virtual string CreateGitHash() => "";
      public virtual string CreateVersionCode() => "";
      public virtual string CreateBuildTimestamp() => "";

      // feedback hooks (called by Feedback.UIPopup and Feedback.ErrorHandler)
      public virtual void OpenUrl( string url, bool useFallback = false ){
         Application.OpenURL( url );
      }
      public virtual void OnOpenWindow(){ }
      public virtual void OnCloseWindow(){ }
      public virtual void OnBeforeScreenshot(){ }
      public virtual void OnAfterScreenshot(){ }
      public virtual void OnBeforeSend(){ }
      public virtual void OnErrorThrown( Feedback.Error error ){ }
      public virtual void OnFirstErrorThrown( Feedback.Error error ){ }
      public virtual bool GetDevMode() => false;

      public virtual List<string> GetSavegame( out bool archive, out string archiveName, bool dummyCall, string tempPath, string ticketTitle ){
         archive = false;
         archiveName = "";
         return null;
      }

      public virtual List<string> GetLog( out bool archive, out string archiveName, bool dummyCall, string tempPath, string ticketTitle ){
         archive = false;
         archiveName = "";
         return null;
      }

      public virtual List<Feedback.CustomData> GetCustomFields( Feedback.AsanaProject projectType ) => new List<Feedback.CustomData>();
   }

   public class BuildManagerRuntimeSettings : ScriptableObject {
      // where the project keeps its adapter asset
      const string ADAPTER_PATH = "Settings/BuildManagerAdapter";

      static BuildManagerRuntimeSettings s_Instance;

      public string GitHash;
      public string VersionCode;
      public string BuildTimestamp;
      public string GitHeadPath;

      // made once, as a build would: the adapter fills in the values the game reads
      public static BuildManagerRuntimeSettings Instance {
         get {
            if( s_Instance == null ){
               s_Instance = CreateInstance<BuildManagerRuntimeSettings>();
               // the adapter reads GitHeadPath while making the hash, so it is set first
               s_Instance.GitHeadPath = Path.Combine( ProjectRoot, ".git", "logs", "HEAD" );
               CustomAdapter adapter = Resources.Load<CustomAdapter>( ADAPTER_PATH );
               if( adapter != null ){
                  s_Instance.GitHash = adapter.CreateGitHash();
                  s_Instance.VersionCode = adapter.CreateVersionCode();
                  s_Instance.BuildTimestamp = adapter.CreateBuildTimestamp();
               }
            }
            return s_Instance;
         }
      }

      internal static string ProjectRoot => Path.GetDirectoryName( Path.GetFullPath( Application.dataPath ) );
   }

   public static class SteamAppID {
      static int? s_AppID;

      public static int AppID {
         get {
            if( s_AppID == null ){
               string file = Path.Combine( BuildManagerRuntimeSettings.ProjectRoot, "steam_appid.txt" );
               int id = 0;
               if( File.Exists( file ) ) int.TryParse( File.ReadAllText( file ).Trim(), out id );
               s_AppID = id;
            }
            return s_AppID.Value;
         }
      }
   }
}
