/*
 * Full-screen view of one news item over a blurred background. OnDataReceived takes the item from
 * the open data, or from the news panel's last delivery when the data is not a news item, such as
 * a Data object. It then fills the texts, link and image and sizes the image area. The close
 * button either asks to quit the game, when the view was opened with Data whose shouldQuitGame is
 * set, or returns to the Main view.
 */
using Service.Backend;
using Service.Achievement;
using UnityEngine;
using UnityEngine.UI;
using GentlyUI;
using GentlyUI.UIElements;
using Service.News.Models;

namespace UserInterface
{
    public class UIView_MainMenu_NewsExtended : UIView_MainMenuBase
    {
        /// <summary>
        /// Open data that makes the close button quit with a prompt instead of returning to the
        /// Main view.
        /// </summary>
        public class Data
        {
            public bool shouldQuitGame;
        }

        /// <summary>
        /// Height per unit of width, 9/16; for example, an 800-wide container gets a preferred
        /// height of 450.
        /// </summary>
        private const float IMAGE_ASPECT_RATIO = 0.5625f;

        [Framework.Services.InjectService]
        private IBackendService backendService;
        [Framework.Services.InjectService]
        private IAchievementService achievementService;

        [SerializeField] private LayoutElement imageContainer;
        [SerializeField] private GMImageComponent image;
        [SerializeField] private UITextComponent label;
        [SerializeField] private UITextComponent text;
        [SerializeField] private UIButton urlButton;
        [SerializeField] private UIButton closeButton;

        private string urlToClick;
        private bool shouldQuitGame;

        protected override bool ShouldBlurBackground => true;
        public override string ViewType => "NewsExtended";

        public void UrlButtonClicked()
        {
            // Empty or whitespace-only links open nothing.
            if (!string.IsNullOrWhiteSpace(urlToClick))
            {
                backendService.OpenURL(urlToClick);
            }
        }

        private void CloseButtonClicked()
        {
            if (shouldQuitGame)
            {
                mainMenu.QuitGameWithPrompt();
            }
            else
            {
                uiService.OpenView(CanvasType.MainMenu, "Main");
            }
        }

        /// <summary>
        /// Shows the news item handed over by the news panel, or, opened with Data, the news last
        /// delivered.
        /// </summary>
        protected override void OnDataReceived(object data)
        {
            // False for any data that is not a Data object.
            shouldQuitGame = data is Data viewData && viewData.shouldQuitGame;
            GenericNews news = data as GenericNews ?? UIView_MainMenu_News.GetCurrentNews();
            label.SetText(news.headline);
            text.SetText(news.content);
            urlToClick = news.urlToClick;
            image.sprite = news.newsSprite;
            // Without a sprite, the image is made fully transparent rather than deactivated.
            ShowImage(news.newsSprite != null);
            imageContainer.preferredHeight = ((RectTransform)imageContainer.transform).rect.width * IMAGE_ASPECT_RATIO;
        }

        private void ShowImage(bool show)
        {
            var color = image.color;
            color.a = show ? 1 : 0;
            image.color = color;
        }

        protected override void OnCloseViewFinished()
        {
            base.OnCloseViewFinished();
            // Leaves the image transparent after the view closes.
            ShowImage(false);
        }
    }
}
