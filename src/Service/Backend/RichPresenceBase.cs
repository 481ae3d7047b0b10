/*
 * Samples the current game state every 100 calls and reduces it to a coarse mode plus a season
 * count, leaving subclasses to publish them. On every sample taken during a session,
 * OnAfterSeasonSet runs. OnGamemodeChange runs only when the mode differs from the previous
 * sample, and UpdateRichPresence runs after every sample.
 */
using System;
using System.Collections.Generic;
using Framework.Services.GamestateService;
using Gamestate;
using Service.Backend;
using Service.GameTime;
using UnityEngine;

namespace Service.Backend
{
    public abstract class RichPresenceBase
    {
        public enum Gamemode
        {
            None,
            MainMenu,
            Survival
        }

        /// <summary>
        /// Starting from zero, the first sample happens on the 101st call, and later samples come
        /// every 100 calls because the counter resets to 0 and is then incremented.
        /// </summary>
        private const int TICKS_TO_WAIT = 100;
        private int currentTickIndex;
        protected int seasons;

        private Gamemode currentGamemode;
        private Gamemode lastGamemode;

        private Dictionary<Type, Gamemode> gamemodeLookup;

        protected RichPresenceBase()
        {
            gamemodeLookup = new Dictionary<Type, Gamemode>()
            {
                { typeof(MainMenuGS), Gamemode.MainMenu },
                { typeof(SessionGS), Gamemode.Survival }
            };
        }

        public virtual void Update(IGamestateService gameStateService, IGameTimeService gameTimeService)
        {
            if (currentTickIndex >= TICKS_TO_WAIT)
            {
                currentTickIndex = 0;

                lastGamemode = currentGamemode;
                currentGamemode = Gamemode.None;
                if (gameStateService != null && gameStateService.Current != null)
                {
                    // TryGetValue writes None when the type is not in the table, so only the exact
                    // types MainMenuGS and SessionGS map to a mode.
                    gamemodeLookup.TryGetValue(gameStateService.Current.GetType(), out currentGamemode);
                }
                
                if (gameTimeService != null && currentGamemode == Gamemode.Survival)
                {
                    seasons = gameTimeService.GetCurrentYear();
                    OnAfterSeasonSet();
                }
                else
                {
                    // Anything other than a session with a time service is reported as MainMenu,
                    // so None never survives a sample.
                    currentGamemode = Gamemode.MainMenu;
                }

                // Both mode fields start as None, so the first sample always raises
                // OnGamemodeChange.
                if (lastGamemode != currentGamemode)
                {
                    lastGamemode = currentGamemode;
                    OnGamemodeChange(currentGamemode);
                }

                UpdateRichPresence();
            }

            currentTickIndex++;
        }

        protected abstract void OnGamemodeChange(Gamemode currentGamemode);

        protected virtual void UpdateRichPresence()
        {
        }

        protected virtual void OnAfterSeasonSet()
        {
        }
    }
}
