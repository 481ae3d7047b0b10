using System;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
#if !DISABLESTEAMWORKS
using Steamworks;
#endif
using Framework.Services;
using Service.GameTime;
using Gamestate;

namespace Service.Backend
{
	class SteamworksNETBackendService : BackendServiceImpl
	{
        [InjectService]
        private Framework.Services.GamestateService.IGamestateService gameStateService;
        [InjectService]
        private IGameTimeService gameTimeService; //Used so RichPresence can get game time info.

        private const float WAIT_BETWEEN_PUSHES = 5f;
        private const float WAIT_IF_NO_CONNECTION = 90f;
        private const string PROFILE_LINK = "https://steamcommunity.com/profiles/";
        private const string DEFAULT_BRANCH = "default";

        private SteamRichPresence richPresence;
        private bool isBackendReady;
        private bool success;
        private string steamIDString;
        private CSteamID steamID;
        private CSteamID appID;
        private bool receivedStats;
        private bool receivedGlobalStats;
        private bool storeStats;
        private bool requestStats;
        private bool requestGlobalStats;
        private int gameOverlayActive;
        private float nextAllowedPushTime;
        private SteamAPIWarningMessageHook_t steamAPIWarningMessageHook;
        private Callback<UserStatsReceived_t> callbackStatsReceived;
        private Callback<UserStatsStored_t> callbackStatsStored;
        private Callback<UserAchievementStored_t> callbackAchievementStored;
        private Callback<GameOverlayActivated_t> callbackGameOverlay;
        private CallResult<GlobalStatsReceived_t> onGlobalStatsReceivedCallResult;
        private event OnBackendReadyEvent onBackendReady;
        private event OnReceivedUserStatsEvent onReceivedUserStats;
        private int achievementCount = -1;

        public override string GetIDAsString()
        {
            if (IsBackendReady())
            {
                if(steamIDString == null && steamID.IsValid())
                {
                    steamIDString = "" + steamID;
                }

                return steamIDString;
            }

            return null;
        }

        public override string GetProfileLink()
        {
            if (IsBackendReady())
            {
                return PROFILE_LINK + GetIDAsString();
            }

            return null;
        }

        public override string GetUserName()
        {
            if (isBackendReady)
            {
                return SteamFriends.GetPersonaName();
            }

            return null;
        }

        public override string GetBranchName()
        {
            string branch = null;
            if (isBackendReady)
            {
                if(!SteamApps.GetCurrentBetaName(out branch, 128)) //128 = name max length (that's what Valve uses)
                {
                    branch = DEFAULT_BRANCH;
                }
            }

            return branch;
        }
        
        public override Texture2D CreateProfileImage()
        {
            return null;
        }

        public override UserInfo GetUserInfo()
        {
            if (isBackendReady)
            {
                userInfo.id = GetIDAsString();
                userInfo.name = GetUserName();
                userInfo.profileLink = GetProfileLink();
                return userInfo;
            }

            return userInfo;
        }

        public override bool OpenURL(string url)
        {
            if (!String.IsNullOrWhiteSpace(url))
            {
                //If mailto: then use normal browser.
                if (url.Contains("mailto:"))
                {
                    Application.OpenURL(url);
                }
                else if (isBackendReady)
                {
                    SteamFriends.ActivateGameOverlayToWebPage(url);
                }

                return true;
            }

            return false;
        }

        public override void OnQuit()
        {
            base.OnQuit();
            
            if(onBackendReady != null)
            {
                foreach (var e in onBackendReady.GetInvocationList())
                {
                    onBackendReady -= (OnBackendReadyEvent)e;
                }
            }

            if (onReceivedUserStats != null)
            {
                foreach (var e in onReceivedUserStats.GetInvocationList())
                {
                    onReceivedUserStats -= (OnReceivedUserStatsEvent)e;
                }
            }

            if (isBackendReady)
            {
                callbackStatsReceived.Dispose();
                callbackStatsReceived = null;
                callbackAchievementStored.Dispose();
                callbackAchievementStored = null;
                callbackStatsStored.Dispose();
                callbackStatsStored = null;
                callbackGameOverlay.Dispose();
                callbackGameOverlay = null;
                onGlobalStatsReceivedCallResult.Dispose();
                onGlobalStatsReceivedCallResult = null;
                SteamAPI.Shutdown();
            }
        }

        public override async Task InitializeAsync()
        {
            Debug.Log("Steam APP ID: " + BuildManager.SteamAppID.AppID.ToString());
            LoadAPI(BuildManager.SteamAppID.AppID);
            
            if (isBackendReady)
            {
                //Set up callbacks
                requestStats = true;
                receivedStats = false;
                requestGlobalStats = false;
                receivedGlobalStats = false;
                
                callbackStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
                callbackStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
                callbackAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
                callbackGameOverlay = Callback<GameOverlayActivated_t>.Create(OnGameOverlayStatusChanged);
                onGlobalStatsReceivedCallResult = CallResult<GlobalStatsReceived_t>.Create(OnGlobalStatsReceivedCallResult);

                //Rich Presence starts receiving events as soon as object is created.
                richPresence = new SteamRichPresence();
            }

            await Task.Yield();
        }

        private void OnGameOverlayStatusChanged(GameOverlayActivated_t gameOverlayState)
        {
            gameOverlayActive = Convert.ToInt32(gameOverlayState.m_bActive);
        }

        public override void Tick(float deltaTime)
        {
            if (isBackendReady)
            {
                SteamAPI.RunCallbacks();
                richPresence.Update(gameStateService, gameTimeService); //Update Rich Presence before requesting and storing stats.

                if (achievementCount == -1)
                {
                    achievementCount = (int)SteamUserStats.GetNumAchievements();
                }

                //Don't do anything if there are no achievements.
                if (achievementCount == 0)
                {
                    return;
                }

                //First fetch own user stats.
                if (requestStats)
                {
                    Log("Requesting achievements and stats from the Steam cloud");
                    bool success = SteamUserStats.RequestCurrentStats();
                    requestStats = !success; //Set to false if request didn't fail
                    return;
                }
                
                //Then fetch global stats.
                if (requestGlobalStats)
                {
                    Log("Requesting global stats from the Steam cloud");
                    SteamAPICall_t handle = SteamUserStats.RequestGlobalStats(1);
                    onGlobalStatsReceivedCallResult.Set(handle);
                    requestGlobalStats = false;
                    return;
                }

                //Wait for receival of stats before updating ours
                if (!receivedStats || !receivedGlobalStats)
                {
                    return;
                }

                if (storeStats && Time.unscaledTime >= nextAllowedPushTime)
                {
                    //We store stats per achievement unlock. This is just an extra safety net.
                    bool success = SteamUserStats.StoreStats();
                    Log("Sending achievements and stats to the Steam cloud [request success: " + success + "]");
                    storeStats = false;
                    nextAllowedPushTime = Time.unscaledTime + WAIT_BETWEEN_PUSHES;
                }
            }
        }

        private void OnGlobalStatsReceivedCallResult(GlobalStatsReceived_t data, bool bIOFailure)
        {
            Log("OnGlobalStatsReceived " + data.m_nGameID + " " + appID + " " + isBackendReady);
            if (!isBackendReady)
            {
                return;
            }

            if ((ulong)appID != data.m_nGameID)
            {
                return;
            }

            if (data.m_eResult != EResult.k_EResultOK || bIOFailure)
            {
                Log("Request stats: Requesting Steam GLOBAL stats failed with result " + data.m_eResult);
                requestGlobalStats = true;
            }
            else
            {
                requestGlobalStats = false;
                if (!receivedGlobalStats)
                {
                    Log("Request GLOBAL stats: Received global stats from Steam");
                    receivedGlobalStats = true;
                    onReceivedUserStats?.Invoke(); //Wait for both stats to be received
                }
            }
        }

        private void OnUserStatsReceived(UserStatsReceived_t data)
        {
            Log("OnUserStatsReceived " + data.m_nGameID + " " + appID + " " + isBackendReady);
            if (!isBackendReady)
            {
                return;
            }

            if ((ulong)appID != data.m_nGameID)
            {
                return;
            }

            if (data.m_eResult != EResult.k_EResultOK)
            {
                Log("Request stats: Requesting Steam stats failed with result " + data.m_eResult);
                requestStats = true;
            }
            else
            {
                Log("Request stats: Received achievements and stats from Steam");
                receivedStats = true;
                requestGlobalStats = true; //Once local stats are received, start requesting global stats.
            }
        }

        private void OnUserStatsStored(UserStatsStored_t data)
        {
            if (!isBackendReady)
            {
                return;
            }

            if ((ulong)appID != data.m_nGameID)
            {
                return;
            }

            if (data.m_eResult == EResult.k_EResultOK)
            {
                Log("Store stats: Achievements and stats were successfully stored to the Steam cloud.");
            }
            else if (data.m_eResult == EResult.k_EResultInvalidParam)
            {
                Log("Store stats: Some stats failed to validate due to constraints");
                UserStatsReceived_t data2 = new UserStatsReceived_t();
                data2.m_eResult = EResult.k_EResultOK;
                data2.m_nGameID = (ulong)appID;
                OnUserStatsReceived(data2);
            }
            else if (data.m_eResult == EResult.k_EResultNoConnection)
            {
                Log("Store stats: No connection to Steam. Trying again in " + WAIT_IF_NO_CONNECTION + " seconds.");
                nextAllowedPushTime = Time.unscaledTime + WAIT_IF_NO_CONNECTION;
                storeStats = true;
            }
            else
            {
                Log("Store stats: Failed with return value " + data.m_eResult);
                storeStats = true;
            }
        }

        private void OnAchievementStored(UserAchievementStored_t data)
        {
            if (!isBackendReady)
            {
                return;
            }
            else if ((ulong)appID != data.m_nGameID)
            {
                return;
            }
        }

        [AOT.MonoPInvokeCallback(typeof(SteamAPIWarningMessageHook_t))]
        private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
        {
            Debug.LogWarning(pchDebugText);
        }


        private void LoadAPI(int appID)
        {
            if (!Packsize.Test())
            {
                Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.");
            }

            if (!DllCheck.Test())
            {
                Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.");
            }

            isBackendReady = SteamAPI.Init();
            if (!isBackendReady)
            {
                Debug.LogWarning("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.");
            }
            else
            {
                if (steamAPIWarningMessageHook == null)
                {
                    steamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
                    SteamClient.SetWarningMessageHook(steamAPIWarningMessageHook);
                }

                steamID = SteamUser.GetSteamID();
                this.appID = new CSteamID((ulong)appID);
                onBackendReady?.Invoke();
            }

            TestAPI();
        }

        private void TestAPI()
        {
            //Preload it so it doesn't kill the async steam overlay (."Game back to foreground message")
            GetUserInfo();
            Log("Steam Ready:" + isBackendReady + " Name:" + userInfo.name + " ID:" + userInfo.id + " Link:" + userInfo.profileLink + " Branch:" + GetBranchName());
        }

        public override bool SetAchievement(string achievementName)
        {
            if (achievementName == null)
            {
                return false;
            }
            if (!isBackendReady)
            {
                return false;
            }

            bool success = SteamUserStats.SetAchievement(achievementName);
            if (success)
            {
                storeStats = true;
            }

            return success;
        }

        public override bool GetAchievement(string achievementName, Action<bool> onSuccess)
        {
            if (achievementName == null)
            {
                return false;
            }
            if (!isBackendReady)
            {
                return false;
            }

            bool completed;
            success = SteamUserStats.GetAchievement(achievementName, out completed);
            if (success)
            {
                onSuccess.Invoke(completed);
            }

            return success;
        }

        public override bool IndicateAchievementProgress(string achievementName, int displayProgress, int maximumProgress)
        {
            if (achievementName == null)
            {
                return false;
            }
            if (!isBackendReady)
            {
                return false;
            }

            success = SteamUserStats.IndicateAchievementProgress(achievementName, (uint)displayProgress, (uint)maximumProgress);
            if (success)
            {
                storeStats = true;
                return true;
            }

            return false;
        }

        public override bool SetStat(string statName, int progress, bool isGlobal = false)
        {
            if (statName == null)
            {
                return false;
            }
            if (!isBackendReady)
            {
                return false;
            }

            success = SteamUserStats.SetStat(statName, progress);
            if (success)
            {
                storeStats = true;
                return true;
            }

            return false;
        }

        public override bool GetStat(string statName, Action<long> onSuccess, bool isGlobal = false)
        {
            if (statName == null)
            {
                return false;
            }
            if (!isBackendReady)
            {
                return false;
            }

            if (!isGlobal)
            {
                int v;
                success = SteamUserStats.GetStat(statName, out v);
                if (success)
                {
                    onSuccess.Invoke(v);
                }
            }
            else
            {
                long value;
                success = SteamUserStats.GetGlobalStat(statName, out value);
                if (success)
                {
                    onSuccess.Invoke(value);
                }
            }

            return success;
        }

        private void Log(string message)
        {
        }

        public override void ResetAll()
        {
            if (!isBackendReady)
            {
                return;
            }

            Log("Resetting ALL stats and achievements.");
            SteamUserStats.ResetAllStats(true); //Request new stats in any case.
            requestStats = true;
            receivedStats = false;
        }

        public override bool ReceivedUserStats()
        {
            return receivedStats;
        }

        public override bool IsBackendReady()
        {
            return isBackendReady;
        }

        public override void AddOnBackendReadyListener(OnBackendReadyEvent eventAction)
        {
            onBackendReady += eventAction;
        }

        public override void AddOnReceivedUserStatsListener(OnReceivedUserStatsEvent eventAction)
        {
            onReceivedUserStats += eventAction;
        }

        public override bool IsOverlayActive()
        {
            return gameOverlayActive > 0;
        }

        public override bool AreAchievementsSupported()
        {
            return true;
        }

        public override bool CanVerifyGameData()
        {
            return isBackendReady;
        }

        public override bool VerifyGameData()
        {
            //This function triggers Steam to verify the user's install of the game.
            //Each time this function is called, Steam will attempt to repair the user's local install of the game (if necessary), 
            //as defined by the AppID's named launch option.
            //If Steam does not think the user's install of the game is corrupt this function appears to do seemingly nothing (this is how it is called in Valve's examples)
            if (!CanVerifyGameData())
			{
				return false;
			}

            SteamApps.MarkContentCorrupt(false);
            return true;
        }
    }
}
