/*
 * Pauses game time when the view opens, or when it closes if pauseOnClose is set; otherwise it can
 * restore the speed last set by the player. It records the speed at open so that closing does not
 * resume a game that was already paused before the view opened.
 */
#region

using Framework.Services;
using GentlyUI;
using UnityEngine;

#endregion

namespace UserInterface
{
    public class UIView_PauseGameTime : UIView
    {
        [InjectService] protected Service.GameTime.IGameTimeService gameTimeService;

        [Tooltip("Set to true if game time should be paused on close instead of on open.")]
        public bool pauseOnClose;

        [Tooltip("Set to true if the view should return to last game time set by the player if opened/closed.")]
        public bool returnToLastGameTime = true;

        private Service.GameTime.GameSpeedEnum lastGameSpeed;

        protected override void OnOpenViewStarted(object data = null)
        {
            // Captured before any change so that close can compare against the speed in effect
            // before this view opened.
            lastGameSpeed = gameTimeService.GetGameSpeed();

            if (!pauseOnClose)
            {
                gameTimeService.SetGameSpeed(Service.GameTime.GameSpeedEnum.Paused, false, false);
            }
            else
            {
                // With pauseOnClose set, opening resumes the player's speed instead of pausing.
                if (returnToLastGameTime)
                {
                    gameTimeService.ResetToLastPlayerSetGameSpeed();
                }
            }

            base.OnOpenViewStarted(data);
        }

        protected override void OnCloseViewStarted()
        {
            if (pauseOnClose)
            {
                gameTimeService.SetGameSpeed(Service.GameTime.GameSpeedEnum.Paused, false, false);
            }
            else
            {
                // If the game was already paused at open, it stays paused after close. For
                // example, opening at Paused stores Paused, so no reset happens here.
                if (returnToLastGameTime && lastGameSpeed != Service.GameTime.GameSpeedEnum.Paused)
                {
                    gameTimeService.ResetToLastPlayerSetGameSpeed();
                }
            }

            base.OnCloseViewStarted();
        }
    }
}
