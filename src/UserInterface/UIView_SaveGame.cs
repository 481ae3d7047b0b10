/*
 * Shows a saving indicator in one of two modes chosen by the open data. A boolean true selects
 * autosave: the blurred background is hidden and the SaveGame canvas raycaster is turned off so
 * play is not blocked. Any other data, including null, shows the background, enables the raycaster
 * to block clicks, and shows the manual saving indicator.
 */
using GentlyUI;
using GentlyUI.UIElements;
using Service.Input;
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class UIView_SaveGame : UIView
    {
        [Framework.Services.InjectService] public IInputService inputService;
        public RectTransform saving;
        public RectTransform savingAuto;
        public GMAnimatedContainer blurredBackground;
        public override string ViewType => "SaveGame";

        private void SetRaycasterActive(bool active)
        {
            GraphicRaycaster gR = UIManager.Instance.GetCanvas("SaveGame").GetComponent<GraphicRaycaster>();
            gR.enabled = active;
        }

        /// <summary>
        /// The two indicators are mutually exclusive: true shows only the autosave one, false only
        /// the manual one.
        /// </summary>
        private void SetAutoSaveUIActive(bool active)
        {
            savingAuto.gameObject.SetActive(active);
            saving.gameObject.SetActive(!active);
        }

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            // Only an actual boolean true counts as autosave; a false value or any non-bool data
            // falls through to the manual-save layout.
            if(data is bool && ((bool)data) == true)
            {
                blurredBackground.HideContainer();
                SetRaycasterActive(false);
                SetAutoSaveUIActive(true);
            }
            else
            {
                blurredBackground.ShowContainer();
                SetRaycasterActive(true);
                SetAutoSaveUIActive(false);
            }
        }
    }
}
