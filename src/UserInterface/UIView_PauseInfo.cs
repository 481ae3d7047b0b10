/*
 * Shows a pause banner whose container is visible only while game speed is Paused. The title and
 * subtitle are localized through a language-change listener. The subtitle's "key" placeholder is
 * filled with the localized name of the pause action's first binding. From open onward, speed
 * changes are observed and toggle the container with animation.
 */
#region

using Data.Technology;
using Framework;
using Framework.Services;
using GentlyUI;
using GentlyUI.UIElements;
using Service.Asset;
using Service.GameTime;
using Service.Localization;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace UserInterface
{
    public class UIView_PauseInfo : UIView
    {
        #region FIELDS SERIALIZED

        [InjectService] private ILocalizationService localizationService;
        [InjectService] private IGameTimeService gameTimeService;
        [InjectService] private Service.Input.IInputService inputService;

        [SerializeField] private UITextComponent titleOutput;
        [SerializeField] private UITextComponent subTitleOutput;

        [SerializeField] private GMAnimatedContainer container;

        #endregion

        #region PARAMETERS

        public override string ViewType => "PauseInfo";

        #endregion

        #region METHODS

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The text is refreshed through a listener registered once at initialization, rather
            // than at each open.
            localizationService.AddLanguageChangedListener(OnLanguageChanged, true);
        }

        private void OnLanguageChanged()
        {
            // Only bindings[0] is shown, so a pause action with several bindings displays just its
            // first one.
            string buttonKey = Service.ControlMapping.ControlMappingServiceImpl.Settings.GetLocalizedBinding(inputService.GetCurrentInputState().gamespeedPause.Action.bindings[0]);
            
            localizationService.Localize(574332571, titleOutput);
            localizationService.Localize(1030783126, subTitleOutput, new Dictionary<string, string>
            {
                {"key", buttonKey },
            });
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            // Starts hidden instantly on each open; from then on, visibility is decided by the
            // speed subscription below.
            container.HideContainer(true);
            gameTimeService.GetGameSpeedObservable().SubscribeTo(this, OnGameSpeedChanged, true);

        }

        /// <summary>
        /// Any speed other than Paused hides the banner.
        /// </summary>
        private void OnGameSpeedChanged(GameSpeedEnum gameSpeed)
        {
            if(gameSpeed == GameSpeedEnum.Paused)
            {
                container.ShowContainer();
            }
            else
            {
                container.HideContainer();
            }
        }
        #endregion
    }
}
