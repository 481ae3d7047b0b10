/*
 * Supplies a do-nothing default for the backend service. Every lifecycle hook is empty, the async
 * hooks only yield once, queries return null or false, and OpenURL passes the link to Unity. All
 * members are virtual, so a platform subclass can override only what it supports and inherit these
 * fallbacks for the rest.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Service.Backend
{
    public class BackendServiceImpl : IBackendService
    {
        /// <summary>
        /// Created empty at construction and returned by reference from GetUserInfo, so any field a
        /// subclass fills in is seen by every caller holding the object.
        /// </summary>
        protected UserInfo userInfo = new UserInfo();

        public virtual async Task InitializeAsync()
        {
            // Yielding makes the returned task complete asynchronously, so awaiting callers resume
            // in a later continuation instead of synchronously.
            await Task.Yield();
        }

        public virtual void OnNewSession()
        {
        }

        public virtual void OnExitSession()
        {
        }

        public virtual async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }

        public virtual void OnQuit()
        {
        }

        public virtual string GetIDAsString()
        {
            return null;
        }

        public virtual string GetUserName()
        {
            return null;
        }

        public virtual string GetProfileLink()
        {
            return null;
        }

        public virtual bool OpenURL(string url)
        {
            // Application.OpenURL returns nothing, so true is reported whether or not the platform
            // actually opened the link.
            Application.OpenURL(url);
            return true;
        }

        public virtual UserInfo GetUserInfo()
        {
            return userInfo;
        }

        public virtual bool SetAchievement(string achievementName)
        {
            return false;
        }

        /// <summary>
        /// The achievement and stat methods here return false to signal the call was not handled,
        /// and the callbacks passed to GetAchievement and GetStat are never invoked.
        /// </summary>
        public virtual bool GetAchievement(string achievementName, Action<bool> onSuccess)
        {
            return false;
        }

        public virtual bool IndicateAchievementProgress(string achievementName, int displayProgress, int maximumProgress)
        {
            return false;
        }

        public virtual bool SetStat(string statName, int progress, bool isGlobal = false)
        {
            return false;
        }

        public virtual bool GetStat(string statName, Action<long> onSuccess, bool isGlobal = false)
        {
            return false;
        }

        public virtual void ResetAll()
        {
        }

        public virtual bool ReceivedUserStats()
        {
            return false;
        }

        public virtual bool IsBackendReady()
        {
            return false;
        }

        public virtual void Tick(float deltaTime)
        {
        }

        public virtual void AddOnBackendReadyListener(OnBackendReadyEvent eventAction)
        {
        }

        public virtual void AddOnReceivedUserStatsListener(OnReceivedUserStatsEvent eventAction)
        {
        }

        public virtual bool IsOverlayActive()
        {
            return false;
        }

        public virtual bool AreAchievementsSupported()
        {
            return false;
        }

        public virtual Texture2D CreateProfileImage()
        {
            return null;
        }

        public virtual bool CanVerifyGameData()
        {
            return false;
        } 

        public virtual bool VerifyGameData()
        {
            return false;
        }

        public virtual string GetBranchName()
        {
            return null;
        }
    }
}
