// Stand-in for the Unity engine: UnityEngine.Application (paths, platform, quitting, log callbacks).
// dataPath is <root>/src, where root is the nearest folder at or above the working directory that holds
// Game.sln (else the working directory); persistentDataPath is <root>/persistent, or the folder that the
// environment variable PERSISTENT_DATA_PATH names (so that runs and tests keep their saves apart).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine {
   public enum RuntimePlatform {
      OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
      LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, Switch = 32,
      GameCoreXboxSeries = 36, GameCoreXboxOne = 37, PS5 = 38
   }

   public enum SystemLanguage {
      Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
      Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
      Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
      Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
      Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
      Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
      Unknown = 42, Hindi = 43
   }

   public static class Application {
      public delegate void LogCallback( string condition, string stackTrace, LogType type );

      static string s_Root;
      internal static bool s_QuitRequested;
      internal static int s_ExitCode;

      public static event Func<bool> wantsToQuit;
      public static event Action quitting;
      public static event LogCallback logMessageReceived;
      public static event LogCallback logMessageReceivedThreaded;

      static string Root {
         get {
            if( s_Root != null ) return s_Root;
            string cwd = Directory.GetCurrentDirectory();
            for( DirectoryInfo d = new DirectoryInfo( cwd ); d != null; d = d.Parent ){
               if( File.Exists( Path.Combine( d.FullName, "Game.sln" ) ) ) return s_Root = d.FullName;
            }
            return s_Root = cwd;
         }
      }

      public static string dataPath => Path.Combine( Root, "src" );
      public static string streamingAssetsPath => Path.Combine( dataPath, "StreamingAssets" );
      public static string persistentDataPath =>
         Environment.GetEnvironmentVariable( "PERSISTENT_DATA_PATH" ) ?? Path.Combine( Root, "persistent" );
      public static string temporaryCachePath => Path.Combine( Path.GetTempPath(), "Game" );

      // the game's version (the version of its assembly, "Game")
      public static string version {
         get {
            foreach( System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies() ){
               if( a.GetName().Name == "Game" ) return a.GetName().Version?.ToString( 3 ) ?? "1.0.0";
            }
            return "1.0.0";
         }
      }
      public static bool isPlaying => true;
      /// <summary>
      /// This is always true in this stub; Unity reports whether the player window has focus.
      /// </summary>
      public static bool isFocused => true;
      public static int targetFrameRate { get; set; } = -1;

      /// <summary>
      /// This stub only yields the Windows, macOS or Linux player value for the host OS. It never
      /// yields an editor, mobile, web or console platform, as Unity would when running there.
      /// </summary>
      public static RuntimePlatform platform =>
         RuntimeInformation.IsOSPlatform( OSPlatform.Windows ) ? RuntimePlatform.WindowsPlayer :
         RuntimeInformation.IsOSPlatform( OSPlatform.OSX ) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

      public static SystemLanguage systemLanguage {
         get {
            CultureInfo c = CultureInfo.CurrentUICulture;
            switch( c.TwoLetterISOLanguageName ){
               case "af": return SystemLanguage.Afrikaans;
               case "ar": return SystemLanguage.Arabic;
               case "eu": return SystemLanguage.Basque;
               case "be": return SystemLanguage.Belarusian;
               case "bg": return SystemLanguage.Bulgarian;
               case "ca": return SystemLanguage.Catalan;
               case "zh": return c.Name.Contains( "Hant" ) || c.Name.EndsWith( "TW" ) || c.Name.EndsWith( "HK" ) ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
               case "cs": return SystemLanguage.Czech;
               case "da": return SystemLanguage.Danish;
               case "nl": return SystemLanguage.Dutch;
               case "en": return SystemLanguage.English;
               case "et": return SystemLanguage.Estonian;
               case "fo": return SystemLanguage.Faroese;
               case "fi": return SystemLanguage.Finnish;
               case "fr": return SystemLanguage.French;
               case "de": return SystemLanguage.German;
               case "el": return SystemLanguage.Greek;
               case "he": return SystemLanguage.Hebrew;
               case "hu": return SystemLanguage.Hungarian;
               case "is": return SystemLanguage.Icelandic;
               case "id": return SystemLanguage.Indonesian;
               case "it": return SystemLanguage.Italian;
               case "ja": return SystemLanguage.Japanese;
               case "ko": return SystemLanguage.Korean;
               case "lv": return SystemLanguage.Latvian;
               case "lt": return SystemLanguage.Lithuanian;
               case "nb": case "nn": case "no": return SystemLanguage.Norwegian;
               case "pl": return SystemLanguage.Polish;
               case "pt": return SystemLanguage.Portuguese;
               case "ro": return SystemLanguage.Romanian;
               case "ru": return SystemLanguage.Russian;
               case "sr": case "hr": case "bs": return SystemLanguage.SerboCroatian;
               case "sk": return SystemLanguage.Slovak;
               case "sl": return SystemLanguage.Slovenian;
               case "es": return SystemLanguage.Spanish;
               case "sv": return SystemLanguage.Swedish;
               case "th": return SystemLanguage.Thai;
               case "tr": return SystemLanguage.Turkish;
               case "uk": return SystemLanguage.Ukrainian;
               case "vi": return SystemLanguage.Vietnamese;
               case "hi": return SystemLanguage.Hindi;
               case "iv": return SystemLanguage.English;
               default: return SystemLanguage.Unknown;
            }
         }
      }

      // the player quits at the end of this frame, unless a wantsToQuit handler says no
      public static void Quit() => Quit( 0 );

      public static void Quit( int exitCode ){
         s_ExitCode = exitCode;
         s_QuitRequested = true;
      }

      /// <summary>
      /// This stub only logs the URL; Unity hands it to the system to open.
      /// </summary>
      public static void OpenURL( string url ){
         Debug.Log( "Application.OpenURL: " + url );
      }

      internal static bool AllowQuit(){
         if( wantsToQuit == null ) return true;
         bool allow = true;
         foreach( Func<bool> handler in wantsToQuit.GetInvocationList() ){
            try {
               allow &= handler();
            } catch( Exception e ){
               Debug.LogException( e );
            }
         }
         return allow;
      }

      internal static void RaiseQuitting(){
         if( quitting == null ) return;
         foreach( Action handler in quitting.GetInvocationList() ){
            try {
               handler();
            } catch( Exception e ){
               Debug.LogException( e );
            }
         }
      }

      [ThreadStatic] static bool s_InLogCallback;

      internal static void RaiseLogMessage( string condition, string stackTrace, LogType type ){
         if( s_InLogCallback ) return;
         s_InLogCallback = true;
         try {
            logMessageReceivedThreaded?.Invoke( condition, stackTrace, type );
            if( FrameLoop.IsMainThread ) logMessageReceived?.Invoke( condition, stackTrace, type );
         } catch( Exception e ){
            Console.Error.WriteLine( e );
         } finally {
            s_InLogCallback = false;
         }
      }
   }
}
