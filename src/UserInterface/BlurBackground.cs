/*
 * Fades one blur overlay in and out through the GMAnimatedContainer on the same object. The static
 * Instance finds the object on first access and initializes it, and Awake initializes it as well.
 * Initialize runs its body only once, because it checks the container field, and it starts the
 * overlay hidden immediately.
 */
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UserInterface
{
    [RequireComponent(typeof(CanvasGroup))]
    public class BlurBackground : MonoBehaviour
    {
        private static BlurBackground _instance;

        private GMAnimatedContainer animatedContainer;

        public static BlurBackground Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<BlurBackground>();
                    _instance?.Initialize();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Relies on Initialize having run, through Awake or Instance, so that animatedContainer is
        /// set; setImmediatly skips the animation.
        /// </summary>
        public void Fade(bool fadeIn = true, bool setImmediatly = false)
        {
            if (fadeIn)
                animatedContainer.ShowContainer(setImmediatly);
            else
                animatedContainer.HideContainer(setImmediatly);
        }

        private void Initialize()
        {
            if (animatedContainer == null)
            {
                animatedContainer = GetComponent<GMAnimatedContainer>();
                animatedContainer.Initialize();
                animatedContainer.HideContainer(true);
            }
        }

        private void Awake()
        {
            Initialize();
        }
    }
}
