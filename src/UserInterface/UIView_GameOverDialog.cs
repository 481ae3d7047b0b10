/*
 * A game-over dialog that turns off in-game and camera input and rewires its buttons each time it
 * opens. When it is opened with a Data value, it shows lines for seasons endured and zones
 * captured. Each line is handled by a SessionPositive, which hides the line's row for counts of
 * zero or less and otherwise fills a localized text with the count and a singular or plural label.
 * The continue and close buttons close all dialogs, while the main-menu button also opens the
 * pause menu. When closing finishes, input is turned back on and the Dialog canvas is deactivated.
 */
using System.Collections.Generic;
using Framework.Services;
using GentlyUI;
using GentlyUI.ModularUI;
using Service.Data;
using Service.GameTime;
using Service.Input;
using Service.IngameUI;
using Service.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIView_GameOverDialog : UIView
    {
        [InjectService] private IInputService inputService;
        [InjectService] private ILocalizationService locaService;
        [InjectService] private IIngameUIService ingameUIService;

        public UIButton continueButton;
        public UIButton closeButton;
        public UIButton switchToMainMenu;
        public UITextComponent achievements;
        public UITextComponent seasonsEnduredText;
        public UITextComponent zonesCapturedText;

        public override string ViewType
        {
            get { return "GameOverDialog"; }
        }

        protected override int OpenSoundHash
        {
            get { return -2124154878; }
        }

        /// <summary>
        /// The arguments are the text hash, the singular and plural label hashes, and then the
        /// replacement keys for the count and its label.
        /// </summary>
        private SessionPositive seasonsEndured = new SessionPositive(-1121194837, 1059002309, -102840153, "seasons", "timeUnit");
        private SessionPositive zonesCaptured = new SessionPositive(-1744885203, 915499476, -230277167, "zoneCount", "zoneName");

        /// <summary>
        /// Data is a struct, so only a boxed Data passes the check on open; null or any other
        /// payload hides the whole achievements block.
        /// </summary>
        public struct Data
        {
          public int zones;
          public int seasons;
        }

        

        public class SessionPositive
        {
            private readonly int locaHash;
            private readonly int locaHashValueLabel;
            private readonly int locaHashValueLabelPlural;
            private readonly string valueID;
            private readonly string valueLabelID;

            /// <summary>
            /// Built once with both keys; SetAchievementActive overwrites their values on each
            /// call.
            /// </summary>
            private readonly Dictionary<string, string> replacements;

            public SessionPositive(int locaHash, int locaHashValueLabel, int locaHashValueLabelPlural, string valueID, string valueLabelID)
            {
                this.locaHash = locaHash;
                this.locaHashValueLabel = locaHashValueLabel;
                this.locaHashValueLabelPlural = locaHashValueLabelPlural;
                this.valueID = valueID;
                this.valueLabelID = valueLabelID;
                replacements = new Dictionary<string, string>
                {
                    {valueID, null},
                    {valueLabelID, null}
                };
            }

            public void SetAchievementActive(int value, UITextComponent component, ILocalizationService locaService)
            {
                if (value > 0)
                {
                    // The parent object is toggled rather than the text itself, so the whole row
                    // appears or disappears.
                    component.transform.parent.gameObject.SetActive(true);
                    replacements[valueID] = value.ToString();
                    // Picks the label from the count. For example, 1 gives "1" with the singular
                    // label, 3 gives "3" with the plural label, and 0 or a negative count hides
                    // the row.
                    if (value > 1)
                    {
                        replacements[valueLabelID] = locaService.GetLocalization(locaHashValueLabelPlural);
                    }
                    else
                    {
                        replacements[valueLabelID] = locaService.GetLocalization(locaHashValueLabel);
                    }

                    component.SetTextByLocaHash(locaHash, replacements);
                }
                else
                {
                    component.transform.parent.gameObject.SetActive(false);
                }

            }

        }

        #region View Logic

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            inputService.DeactivateIngameInputMap();
            inputService.DeactivateCameraInputMap();
            switchToMainMenu.OnClick.RemoveAllListeners();
            switchToMainMenu.OnClick.AddListener(SwitchToMainMenu);
            continueButton.OnClick.RemoveAllListeners();
            continueButton.OnClick.AddListener(CloseView);
            closeButton.OnClick.RemoveAllListeners();
            closeButton.OnClick.AddListener(CloseView);

            // Any payload that is not Data hides the achievements block.
            if (data is Data)
            {
                Data gameOverData = (Data)data;
                // The container is turned on first, and each row then decides its own visibility.
                achievements.gameObject.SetActive(true);
                seasonsEndured.SetAchievementActive(gameOverData.seasons, seasonsEnduredText, locaService);
                zonesCaptured.SetAchievementActive(gameOverData.zones, zonesCapturedText, locaService);
            }
            else
            {
                achievements.gameObject.SetActive(false);
            }
        }

        private void CloseView()
        {
            uiService.CloseAllViews(CanvasType.Dialog);
        }

        private void SwitchToMainMenu()
        {
            // The dialogs are closed before the pause menu is opened.
            CloseView();
            ingameUIService.OpenPauseMenu(true);
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            // Unlike the demo dialog, this restores both input maps without checking whether they
            // were active before the dialog opened.
            inputService.ActivateIngameInputMap();
            inputService.ActivateCameraInputMap();
            UIManager.Instance.DeactivateCanvas("Dialog");
        }
        #endregion
    }
}
