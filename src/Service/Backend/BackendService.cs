/*
 * Declares the platform backend contract: user identity and profile, URL opening, achievements and
 * stats, readiness and overlay queries, and game-data verification. It also defines two
 * parameterless listener delegates. Many calls return a bool, and the achievement and stat reads
 * deliver their values through callbacks.
 */
using System;
using Framework.Services;
using Generator;
using UnityEngine;

namespace Service.Backend
{
    [EZService]
    public interface IBackendService : IService
    {

        # region SERVICE INTERFACE

        void Tick(float deltaTime);

        string GetIDAsString();
        string GetUserName();
        Texture2D CreateProfileImage();
        string GetProfileLink();
        string GetBranchName();

        bool OpenURL(string url);

        UserInfo GetUserInfo();

        bool SetAchievement(string achievementName);

        /// <summary>
        /// The bool return and the value passed to onSuccess are separate: the return is available
        /// at call time, while the achievement's state arrives only through the callback.
        /// </summary>
        bool GetAchievement(string achievementName, Action<bool> onSuccess);

        bool IndicateAchievementProgress(string achievementName, int displayProgress, int maximumProgress);

        bool SetStat(string statName, int progress, bool isGlobal = false);

        /// <summary>
        /// isGlobal defaults to false. The stat arrives as a long through onSuccess, even though
        /// SetStat writes an int.
        /// </summary>
        bool GetStat(string statName, Action<long> onSuccess, bool isGlobal = false);

        void ResetAll();

        bool ReceivedUserStats();

        bool IsBackendReady();

        void AddOnBackendReadyListener(OnBackendReadyEvent eventAction);

        void AddOnReceivedUserStatsListener(OnReceivedUserStatsEvent eventAction);

        bool IsOverlayActive();

        bool AreAchievementsSupported();

        bool CanVerifyGameData();

        bool VerifyGameData();
        #endregion
    }

    /// <summary>
    /// Both listener delegates take no arguments, so a listener learns only that the event happened
    /// and must query any state itself.
    /// </summary>
    public delegate void OnBackendReadyEvent();

    public delegate void OnReceivedUserStatsEvent();
}
