// Stand-in for Steamworks.NET (the Steam client API wrapper): the Steam client is not running here and no
// user is signed in, so SteamAPI.Init fails and every call that needs the client reports failure or an
// empty value; the game takes its offline path. Callbacks and call results can be registered and are
// never raised, since no client ever answers.
using System.Text;

namespace Steamworks {
   public enum EResult {
      k_EResultOK = 1,
      k_EResultNoConnection = 3,
      k_EResultInvalidParam = 8
   }

   public delegate void SteamAPIWarningMessageHook_t( int nSeverity, StringBuilder pchDebugText );

   public static class SteamAPI {
      static bool s_Initialized;

      // no Steam client to connect to: always false
      public static bool Init(){
         s_Initialized = false;
         return s_Initialized;
      }

      public static void Shutdown(){
         s_Initialized = false;
      }

      // dispatches the client's pending callbacks: there is no client, so none are pending
      public static void RunCallbacks(){ }
   }

   // the wrapper's self checks: the stand-in is built for this platform, so both pass
   public static class Packsize {
      public static bool Test() => true;
   }

   public static class DllCheck {
      public static bool Test() => true;
   }

   public static class SteamClient {
      static SteamAPIWarningMessageHook_t s_WarningHook;

      public static void SetWarningMessageHook( SteamAPIWarningMessageHook_t pFunction ){
         s_WarningHook = pFunction;
      }
   }

   public static class SteamUser {
      // nobody is signed in
      public static CSteamID GetSteamID() => CSteamID.Nil;
   }

   public static class SteamFriends {
      public static string GetPersonaName() => "";

      // no overlay without the client
      public static void ActivateGameOverlayToWebPage( string pchURL ){ }

      public static bool SetRichPresence( string pchKey, string pchValue ) => false;
   }

   public static class SteamApps {
      public static bool GetCurrentBetaName( out string pchName, int cchNameBufferSize ){
         pchName = "";
         return false;
      }

      public static bool MarkContentCorrupt( bool bMissingFilesOnly ) => false;
   }

   // achievements and stats live on the Steam servers: without the client nothing is read or stored
   public static class SteamUserStats {
      public static uint GetNumAchievements() => 0;

      public static bool RequestCurrentStats() => false;

      public static SteamAPICall_t RequestGlobalStats( int nHistoryDays ) => SteamAPICall_t.Invalid;

      public static bool StoreStats() => false;

      public static bool SetAchievement( string pchName ) => false;

      public static bool GetAchievement( string pchName, out bool pbAchieved ){
         pbAchieved = false;
         return false;
      }

      public static bool IndicateAchievementProgress( string pchName, uint nCurProgress, uint nMaxProgress ) => false;

      public static bool SetStat( string pchName, int nData ) => false;

      public static bool GetStat( string pchName, out int pData ){
         pData = 0;
         return false;
      }

      public static bool GetGlobalStat( string pchStatName, out long pData ){
         pData = 0;
         return false;
      }

      public static bool ResetAllStats( bool bAchievementsToo ) => false;
   }
}
