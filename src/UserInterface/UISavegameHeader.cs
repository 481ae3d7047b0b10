/*
 * A savegame header whose load button container and shadow are shown or hidden depending on a
 * loadable flag. Click and delete callbacks replace earlier listeners instead of adding to them,
 * so the header can be reused safely.
 */
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UserInterface
{
    public class UISavegameHeader : UIHeader
    {
        /// <summary>
        /// Looks up the animated container on the button once, on first access, and caches it.
        /// </summary>
        private GMAnimatedContainer ButtonContainer
        {
            get
            {
                if (buttonContainer == null)
                {
                    buttonContainer = button.GetComponent<GMAnimatedContainer>();
                }

                return buttonContainer;
            }
        }
        [SerializeField] private AspectRatioFitter imageAspectRatio = null;
        [SerializeField] private UIButton button = null;
        [SerializeField] private UIButton delete = null;
        [SerializeField] private RectTransform shadow = null;
        private GMAnimatedContainer buttonContainer = null;
        private bool loadable = false;


        

        /// <summary>
        /// Reads the loadable flag at call time, so SetLoadable has to be called before Show. A
        /// header that is not loadable always hides the button and the shadow, whatever show is.
        /// The loadable path passes false to the container and the other path passes true.
        /// </summary>
        public void Show(bool show)
        {
            if (loadable)
            {
                if (show)
                {

                    ButtonContainer.ShowContainer(false);
                    shadow.gameObject.SetActive(true);

                }
                else
                {
                    ButtonContainer.HideContainer(false);
                    shadow.gameObject.SetActive(false);
                }
            }
            else
            {
                ButtonContainer.HideContainer(true);
                shadow.gameObject.SetActive(false);
            }
            
        }

        public void SetLoadable(bool loadable) => this.loadable = loadable;

        public void SetClickCallback(UnityAction callback)
        {
            // Clearing the listeners first means repeated calls replace the callback instead of
            // stacking one more per call.
            button.OnClick.RemoveAllListeners();
            button.OnClick.AddListener(callback);
        }

        public void SetDeleteCallback(UnityAction callback)
        {
            delete.OnClick.RemoveAllListeners();
            delete.OnClick.AddListener(callback);
        }

        public void SetDeleteActive(bool visible) => delete.gameObject.SetActive(visible);

        public void SetImageAspectRatio(float aspectRatio) => imageAspectRatio.aspectRatio = aspectRatio;
    }
}
