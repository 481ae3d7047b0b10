/*
 * Scrolls the credits text upward over a set time, then returns to the Main view. Opening resets a
 * frame counter and hides the text. Update waits WAITFOR_INIT frames, then measures the text and
 * its parent, and from then on moves the text by elapsed unscaled time while fading it in. The
 * close button and the end of the scroll both open the Main view.
 */
using UnityEngine;
using TMPro;
using GentlyUI;

using UnityEngine.UI;

namespace UserInterface
{
    public class UIView_MainMenu_Credits : UIView_MainMenuBase
    {
        [SerializeField] private RectTransform creditsText;
        /// <summary>
        /// Scroll time in seconds, measured against unscaled time, so pausing time scale does not
        /// stop the scroll.
        /// </summary>
        [SerializeField] private float duration = 60f;
        [SerializeField] private UIButton closeButton;

        private CanvasGroup creditsCanvasGroup;

        /// <summary>
        /// Frame counter and phase in one value. Below WAITFOR_INIT it counts frames, at
        /// WAITFOR_INIT it measures, and at WAITFOR_INIT+1 it scrolls.
        /// </summary>
        private int initialized = 0;
        private float height = 0;
        private float parentHeight = 0;

        private float elapsedTime = 0f;

        /// <summary>
        /// Counted in frames, so the wait in seconds depends on frame rate, e.g. 4 s at 60 fps.
        /// </summary>
        private const int WAITFOR_INIT = 240;

        protected override bool ShouldBlurBackground => false;
        public override string ViewType => "Credits";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            initialized = 0;

            creditsCanvasGroup = creditsText.GetComponent<CanvasGroup>();
            creditsCanvasGroup.alpha = 0f;
            closeButton.OnClick.RemoveAllListeners();
            closeButton.OnClick.AddListener(Close);
        }

        void Update()
        {
            if (initialized < WAITFOR_INIT)
            {
                initialized++;
                return;
            }
            else if (initialized == WAITFOR_INIT)
            {
                elapsedTime = 0f;
                height = creditsText.sizeDelta.y;
                parentHeight = creditsText.parent.GetComponent<RectTransform>().sizeDelta.y;
                // The text starts one parent height below its anchor, e.g. a parent 1080 high puts
                // it at -1080.
                creditsText.anchoredPosition = new Vector2(0,  -parentHeight);
                initialized++;
            }
            else if(initialized == WAITFOR_INIT+1)
            {
                elapsedTime += Time.unscaledDeltaTime; 
                // Fraction of the scroll done: 0 at start, 1 after duration seconds.
                var position = (elapsedTime/duration);

                if (position > 1)
                {
                    Close();
                }

                // Lerps from -parentHeight up to the text height and truncates to two decimals.
                // For example, a parent of 1000, a height of 3000 and a position of 0.5 give 1000.
                creditsText.anchoredPosition = new Vector2(0, (int)(Mathf.Lerp(-parentHeight, height, position)*100)/100f);
                // Alpha reaches 1 after half a second of scrolling and stays there.
                creditsCanvasGroup.alpha = Mathf.Clamp01(Mathf.Lerp(0f, 1f, elapsedTime / 0.5f));
            }
        }

        private void Close()
        {
            uiService.OpenView(CanvasType.MainMenu, "Main");
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
        }
    }
}
