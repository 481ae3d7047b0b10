/*
 * Picks a session-options preset for the new-session menu. The presets come from the asset
 * service, and the last slot is reserved for "custom". A text carousel and a row of toggles, one
 * per non-custom preset, show the same selection. Both funnel into UpdatePresetIndex. That method
 * copies the chosen preset into options, or first asks for confirmation when the current options
 * were customized. The confirmation dialog's callbacks re-enter UpdatePresetIndex through
 * targetIndex and the confirmed flag.
 */
using Assets;
using Data;
using Framework.Services;
using GentlyUI.UIElements;
using Service.Asset;
using Service.UI;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UserInterface
{
    public class UIDef_MainMenu_SessionMenu_PresetSelection : UIDef_MainMenu_SessionMenu_Base
    {
        /// <summary>
        /// Preset index used when options carry no valid index yet.
        /// </summary>
        private const int INITIAL_SESION_OPTION_PRESET_INDEX = 1;

        [InjectService] private readonly IAssetService assetService;
        [InjectService] private readonly IUIService uiService;

        private GMToggle[] toggles;
        private UITextCarousel textCarousel;

        private List<SessionOptionsPresetAsset> sessionPresets;
        /// <summary>
        /// Index of the preset last applied; a change away from it on customized options triggers
        /// the confirmation prompt.
        /// </summary>
        private int lastIndex = -1;
        private int presetCount;
        /// <summary>
        /// Index waiting for the user's answer in the overwrite dialog.
        /// </summary>
        private int targetIndex = -1;
        /// <summary>
        /// Set only by OverwriteConfirmed for one UpdatePresetIndex call, and cleared at the end of
        /// every call.
        /// </summary>
        private bool confirmed;

        public UIDef_MainMenu_SessionMenu_PresetSelection(GentlyUI.ModularUI.UIDefinitionContainer container, object data = null) :
            base(container, data)
        {}

        public override void PostCreateUI(object data = null)
        {
            base.PostCreateUI(data);
            // Applies the stored or defaulted preset once the UI exists, which syncs carousel,
            // toggles and header.
            UpdatePresetIndex(CurrentPresetIndex);
        }

        /// <summary>
        /// The getter writes back to options: a negative index becomes 1, and customized options
        /// are forced onto the custom slot.
        /// </summary>
        private int CurrentPresetIndex
        {
            get
            {
                if (options.presetIndex < 0)
                {
                    options.presetIndex = INITIAL_SESION_OPTION_PRESET_INDEX;
                }

                if (options.isCustomized)
                {
                    options.presetIndex = CustomPresetIndex;
                }

                return options.presetIndex;
            }
        }

        /// <summary>
        /// The last preset slot stands for customized settings; e.g. with 4 presets it is index 3.
        /// presetCount must be set before this is read.
        /// </summary>
        private int CustomPresetIndex => presetCount - 1;

        protected override void CreateMainUI()
        {
            sessionPresets = assetService.GetAllSessionOptionPresets();
            presetCount = sessionPresets.Count;
            // presetCount is assigned first because CurrentPresetIndex may read CustomPresetIndex.
            lastIndex = CurrentPresetIndex;

            (int locaHash, int locaHashDescription)[] presetLocaHashes = new (int locaHash, int locaHashDescription)[presetCount];
            for (int i = 0; i < presetCount; i++)
            {
                var sessionOption = sessionPresets[i];
                // Presets whose name key equals 187858252, the key the tutorial menu searches for,
                // keep a default (0, 0) label pair.
                if (sessionOption.sessionOptionPreset.presetNameLocaKey != 187858252)
                {
                    presetLocaHashes[i] = (sessionOption.sessionOptionPreset.presetNameLocaKey, sessionOption.sessionOptionPreset.presetDescriptionLocaKey);
                }
            }
            // The last carousel entry always shows the custom-options name and description,
            // whatever asset sits in that slot.
            presetLocaHashes[presetCount - 1] = (1099855267, -1524350840);

            AddContent("verticalLayout");
            // The carousel is told to skip the custom slot; UpdatePresetIndex lifts this once the
            // options are customized.
            textCarousel = AddTextCarousel(OnCarouselIndexChanged, presetLocaHashes, 0, CustomPresetIndex);
            EndContent();

            // One toggle per preset except the custom slot.
            toggles = new GMToggle[presetCount - 1];

            AddContent("row");
            for (int i = 0; i < toggles.Length; i++)
            {
                // Copies the loop variable so each lambda keeps its own index.
                int index = i;
                toggles[i] = AddToggle("MainMenu/mm_toggle_45", false, (bool active) =>
                {
                    if (active)
                    {
                        UpdatePresetIndex(index);
                    }
                    else
                    {
                        // Switching the active toggle off is undone without notification, so the
                        // row acts like radio buttons.
                        toggles[index].SetIsOnWithoutNotify(true);
                    }
                });
            }
            EndContent();
        }

        protected override void CreateCommandPanel()
        {
            AddLocalizedButton("MainMenu/mm_button_labelIcon2", () => { SetPage(1); }, -157051472, UIData.UIIcons.GetIconSprite("speed1"));
        }

        private void UpdatePresetIndex(int index)
        {
            // When the options were customized, moving to another preset first asks whether to
            // discard the changes and returns without applying anything.
            if (lastIndex != index && options.isCustomized && !confirmed)
            {
                targetIndex = index;
                uiService.OpenView(CanvasType.Dialog, "DefaultDialog"
                    , new UIView_DialogData()
                    {
                        uiDefinition = typeof(UIDef_PromptCustomSessionOptions),
                        data = new UIDef_PromptCustomSessionOptions.Data()
                        {
                            confirmCallback = OverwriteConfirmed,
                            cancelCallback = CancelPrompt,
                        }
                    }
                    , false);
            }
            else
            {
                // Toggles are cleared without notification so their callbacks do not re-enter this
                // method.
                for (int i = 0; i < toggles.Length; i++)
                {
                    if (i != index)
                    {
                        toggles[i].SetIsOnWithoutNotify(false);
                    }
                }
                if (options.presetIndex >= 0)
                {
                    if (!options.isCustomized)
                    {
                        // The custom slot is reachable in the carousel only while options are
                        // customized.
                        textCarousel.SetItgnoreIndex(CustomPresetIndex);
                    }
                    else
                    {
                        textCarousel.SetItgnoreIndex(-1);
                    }
                    textCarousel.SetIndex(index, false);
                    // The index is read back from the carousel after setting it, and that
                    // read-back value is stored.
                    options.presetIndex = textCarousel.GetIndex();
                    if (options.presetIndex < toggles.Length)
                    {
                        // The custom slot has no toggle, so nothing is switched on for it.
                        toggles[options.presetIndex].SetIsOnWithoutNotify(true);
                    }
                }

                if (!options.isCustomized || confirmed)
                {
                    targetIndex = -1;
                    confirmed = false;
                    lastIndex = options.presetIndex;
                    // Applying a preset replaces the session options with a clone of the preset's
                    // values and clears the customized flag.
                    options.preset = sessionPresets[options.presetIndex].sessionOptionPreset;
                    SessionOptions.Clone(options, options.preset.sessionOptions);
                    options.isCustomized = false;
                    UIDef_MainMenu_SessionMenu.TriggerChangeHeader(options.preset.presetNameLocaKey);
                }
                else
                {
                    // Customized options without confirmation keep their values, and the header
                    // shows the custom name.
                    UIDef_MainMenu_SessionMenu.TriggerChangeHeader(1099855267);
                }
            }
            confirmed = false;
        }

        private void CancelPrompt()
        {
            // Moves the parent menu to page 2 and back to page 0. Switching a page toggle on
            // spawns that page's definition again, so page 0 is rebuilt from the unchanged
            // options.
            UIDef_MainMenu_ToggleGroupMenuBase.TriggerChangePage(2);
            UIDef_MainMenu_ToggleGroupMenuBase.TriggerChangePage(0);
        }

        private void OverwriteConfirmed()
        {
            confirmed = true;
            // Re-runs the selection with confirmed set, so the pending target is applied instead
            // of prompting again.
            UpdatePresetIndex(targetIndex);
        }

        private void OnCarouselIndexChanged()
        {
            UpdatePresetIndex(textCarousel.GetIndex());
        }

        public override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
