/*
 * Builds the audio options page. It reads the audio option set once and adds one percentage slider
 * per volume channel, each in its own layouted row, limited to 0 to 100 and 350 wide. A vertical
 * pusher and a reset button follow the sliders. Resetting clears the stored values and then
 * reopens the Options view.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using Service.Options;
using Service.UI;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_MainMenu_Options_Audio : UIDef_MainMenu_LayoutedBase
    {
        [InjectService]
        private IOptionsService options;
        [InjectService]
        private IUIService ui;

        private const int ITEM_WIDTH = 350;
        private const int MIN_VOL = 0;
        private const int MAX_VOL = 100;

        /// <summary>
        /// Filled in CreateUI and used again by ResetAll, so the reset acts on the same option set
        /// the sliders were bound to.
        /// </summary>
        private IOptionsService.AudioOptions audioOptions;

        protected override int HeadlineLocaHash => -1315987011;

        public UIDef_MainMenu_Options_Audio(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            audioOptions = options.GetAudioOptions();

            // Each AddLayoutedContent is closed by EndContent before the next row starts, and
            // every slider below follows the same pair.
            AddLayoutedContent();
            AddOptionsSliderPercentage(audioOptions.VolumeMaster, 835840439, MIN_VOL, MAX_VOL, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            AddOptionsSliderPercentage(audioOptions.VolumeMusic, -981123244, MIN_VOL, MAX_VOL, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            AddOptionsSliderPercentage(audioOptions.VolumeIngameSFX, 237700873, MIN_VOL, MAX_VOL, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            AddOptionsSliderPercentage(audioOptions.VolumeUISFX, 1417282887, MIN_VOL, MAX_VOL, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            AddOptionsSliderPercentage(audioOptions.VolumeVoice, 809149631, MIN_VOL, MAX_VOL, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            AddOptionsSliderPercentage(audioOptions.VolumeEnvironment, -1930149206, MIN_VOL, MAX_VOL, ITEM_WIDTH);
            EndContent();

            AddLayoutedContent();
            AddOptionsSliderPercentage(audioOptions.VolumeGeiger, -1776296966, MIN_VOL, MAX_VOL, ITEM_WIDTH);
            EndContent();

            AddContent("MainMenu/mm_verticalPusher");
            EndContent();

            AddLocalizedButton("MainMenu/mm_button_label", ResetAll, 1257782599);
        }

        private void ResetAll()
        {
            audioOptions.ResetAll();
            // The 2 is the Audio entry's position in the options menu's Toggles array, where Game
            // is 0.
            ui.OpenView(CanvasType.MainMenu, "Options", 2, true);
        }
    }
}
