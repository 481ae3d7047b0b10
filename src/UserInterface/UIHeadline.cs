/*
 * Pooled headline row that shows a localized label, an optional icon and a warning. Initialize
 * injects the localization service, so it must run before Setup. ResetPooledUI hides the icon and
 * the warning and restores left alignment before the row is reused.
 */
using Framework.Services;
using GentlyUI.UIElements;
using Service.Localization;
using UnityEngine;


namespace UserInterface
{
    public class UIHeadline : GMSelectableStyled
    {
        [InjectService] private ILocalizationService localizationService;

        public override void Initialize()
        {
            base.Initialize();
            Framework.Core.GetInstance().InjectServicesFor(this, true);
        }

        #region pooling

        public void Setup(int locaHash, Sprite icon = null, bool toggleWarning = false)
        {
            SetLabel(localizationService.GetLocalization(locaHash, null));

            // A null icon hides the icon output rather than keeping whatever icon the pooled row
            // showed before.
            if (icon != null)
            {
                SetIcon(icon);
                ToggleIconOutput(true);
            }
            else
            {
                ToggleIconOutput(false);
            }

            ToggleWarning(toggleWarning);
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            
            ToggleIconOutput(false);
            ToggleWarning(false);
            
            LabelOutput.alignment = TMPro.TextAlignmentOptions.Left;
        }

        #endregion pooling
    }
}
