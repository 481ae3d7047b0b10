/*
 * Sets up the game-over screen's two buttons once initialization completes. Each button gets a
 * short tooltip keyed by a localization hash and a click callback: one opens the feedback window,
 * the other opens the pause menu.
 */
using Framework.Services;
using Service.Feedback;
using UnityEngine;
using UnityEngine.Events;

namespace UserInterface
{
    public class UIGameOverRoot : UIRootEZ2
    {
        private const int OPEN_BUG_REPORT_LOCA_HASH = 312634831;
        private const int BACK_TO_MAIN_MENU_LOCA_HASH = -399696438;

        [SerializeField]
        private UIButton pauseMenuButton;

        [SerializeField]
        private UIButton bugReportButton;

        [InjectService]
        private IFeedbackService feedbackService;

        protected override void AfterInitialize()
        {
            base.AfterInitialize();

            SetupButton(bugReportButton, OPEN_BUG_REPORT_LOCA_HASH, feedbackService.OpenFeedbackWindow);

            // The tooltip key paired with this button is the back-to-main-menu one, but the click
            // opens the pause menu with sessionRunning set to true; the anonymous delegate adapts
            // that call to UnityAction.
            SetupButton(pauseMenuButton, BACK_TO_MAIN_MENU_LOCA_HASH, delegate
            {
                base.ingameUIService.OpenPauseMenu(sessionRunning: true);
            });

        }

        private void SetupButton(UIButton button, int tooltipLocaHash, UnityAction action)
        {
            button.SetTooltipData(new TooltipData(button.transform as RectTransform, typeof(UIDef_ShortTooltip), new UIDef_ShortTooltipData
            {
                locaHash = tooltipLocaHash
            }));

            button.SetClickCallback(action);
        }
    }

    public class VIEWS_GAMEOVER
    {
        public const string MAIN = "MAIN";
    }
}
