/*
 * Shows a confirmation dialog after display settings change, with Keep and Revert buttons, and
 * counts down on the Revert label until it reverts by itself. CreateUI builds the layout and
 * starts DoTimer, which runs across frames and rewrites the label through the shared replacements
 * dictionary. Keep and Revert clear the visible flag, which ends the countdown and stops the
 * automatic revert at its end.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Framework.Services;
using GentlyUI.ModularUI;
using UnityEngine;
using Data;

namespace UserInterface {
    public class UIDef_DialogDisplaySettings : UIDefinitionEZ2 {
        private const string TIMER_REPLACEMENT = "timer";
        /// <summary>
        /// Stays true from construction until the user picks Keep or Revert; DoTimer reads it to
        /// decide whether to revert once the loop ends.
        /// </summary>
        private bool visible;
            
        [InjectService] private Service.DisplaySettings.IDisplaySettingsService displaySettings;
        [InjectService] private Service.UI.IUIService ui;
        /// <summary>
        /// Holds the countdown value substituted into the Revert label; RevertButtonLabelUpdate
        /// overwrites the entry before each use.
        /// </summary>
        private Dictionary<string, string> replacements = new Dictionary<string, string> {{TIMER_REPLACEMENT, "10"}};
        private UIButton revertButton;
        
        /// <summary>
        /// Ends the countdown loop once a button was pressed, or once the view's container is gone
        /// or deactivated.
        /// </summary>
        private bool IsVisibleAndActive =>  visible && this != null && currentContainer != null && currentContainer.gameObject.activeSelf;
        
        public UIDef_DialogDisplaySettings(UIDefinitionContainer container, object data = null) : base(container, data) {
            visible = true;
        }

        public override void CreateUI(object waitTimeInSeconds = null) {
            base.CreateUI(waitTimeInSeconds);
            AddLocalizedHeader("MainMenu/mm_header_noClose", (int)LocaHashes.name_generic_title_attention);
            AddContent("MainMenu/mm_content");
            AddContent("MainMenu/mm_verticalLayout_padding");
            AddLocalizedText("MainMenu/mm_text", (int)LocaHashes.desc_finalize_display_settings, TMPro.TextAlignmentOptions.Center);
            AddContent("MainMenu/mm_row");
            AddLocalizedButton("MainMenu/mm_button_label_wide", KeepSettings, (int)LocaHashes.name_generic_keep);
            revertButton = AddLocalizedButton("MainMenu/mm_button_label_wide", RevertSettings, (int)LocaHashes.label_button_revert);
            EndContent();
            EndContent();
            // The wait time arrives as the CreateUI argument; DoTimer returns at its first await,
            // so the layout is finished before counting starts.
            DoTimer((int)waitTimeInSeconds);
        }

        private void RevertSettings() {
            visible = false;
            displaySettings.RevertSettings();
            ui.CloseView(CanvasType.Dialog, DefaultDialogGroup);
        }

        private void KeepSettings() {
            // Clearing the flag first makes DoTimer's loop stop and skips its final revert, so
            // only the user's choice is applied.
            visible = false;
            displaySettings.KeepSettings();
            ui.CloseView(CanvasType.Dialog, DefaultDialogGroup);
        }

        private async void DoTimer(int timeToWaitInSeconds) {
            await Task.Yield();
            // Unscaled time keeps the countdown at real speed regardless of time scale; with a
            // wait of 10 at time 100, the loop runs until time passes 110.
            float endTime = Time.unscaledTime + timeToWaitInSeconds;
            while (endTime >= Time.unscaledTime && IsVisibleAndActive) {
                await Task.Yield();
                // Truncates toward zero, so at time 103.7 the label shows 6.
                int remainingTimeInSeconds = (int) (endTime - Time.unscaledTime);
                if (remainingTimeInSeconds < 0) {
                    remainingTimeInSeconds = 0;
                }
                RevertButtonLabelUpdate(remainingTimeInSeconds);
            }
            //Prevent not closed when selecting something and immediately alt+tabbing
            if (visible) {
                RevertSettings();
            }
        }
        
        private void RevertButtonLabelUpdate(int remainingTime) {
            replacements[TIMER_REPLACEMENT] = remainingTime.ToString();
            revertButton.LabelOutput.SetTextByLocaHash((int)LocaHashes.label_button_revert, replacements);
        }
    }
}
