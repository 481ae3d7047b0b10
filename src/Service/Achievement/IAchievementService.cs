/*
 * Declares the achievement service contract, marked EZService and extending IService. Achievements
 * are unlocked or advanced either by Achievement object or by string identifier, with progress
 * steps defaulting to 1. Global stat set and get, two tick entry points, and sync and count
 * queries sit alongside.
 */
using System;
using System.Collections.Generic;
using Generator;
using Framework.Services;
using Service.Asset;
using Service.Backend;
using Service.Data;
using UnityEngine;

namespace Service.Achievement
{
    [EZService]
    public interface IAchievementService : IService
    {

        #region SERVICE INTERFACE

        /// <summary>
        /// Accepts an int, but GetGlobalStat returns long, so values read back are widened and
        /// callers that store them need a long.
        /// </summary>
        void SetGlobalStat(string statIdentifier, int statValue);

        long GetGlobalStat(string statIdentifier);

        void Unlock(Achievement achievement);

        void UnlockByIdentifier(string identifier);

        void UnlockByIdentifierWithGlobalStat(string identifier);

        void Progress(Achievement achievement, int progress = 1);

        void ProgressByIdentifier(string identifier, int progress = 1);

        AchievementsSyncedInfo GetAchievementsSyncedInfo();

        void Tick(float deltaTime);

        void ActiveSessionTick(float deltaTime);

        List<Achievement> GetAllAchievements();

        bool IsSynced();

        int GetUnlockedAchievementsCount();

        int GetMaximumAchievementCount();

        #endregion
    }
}
