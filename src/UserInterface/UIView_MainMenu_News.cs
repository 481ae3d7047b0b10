/*
 * Shows the latest news item in the main menu. On opening it closes itself when news is not
 * supported. Otherwise it shows a loading wheel, registers OnNewsDelivered and requests news in
 * the current language. Delivery fills the title, text and image, swaps the wheel for the content
 * and sets the action button to open the item's link. The last delivered item is kept in a static
 * field so the extended news view can read it.
 */
using Service.UI;
using UnityEngine;
using Service.News;
using UnityEngine.UI;
using Service.Backend;
using Service.Achievement;
using Service.Localization;
using GentlyUI.UIElements;
using Service.News.Models;

namespace UserInterface
{
    public class UIView_MainMenu_News : UIView
    {
        [Framework.Services.InjectService]
        private INewsService newsService;
        [Framework.Services.InjectService]
        private ILocalizationService localizationService;
        [Framework.Services.InjectService]
        private IBackendService backendService;
        [Framework.Services.InjectService]
        private IAchievementService achievementService;
        
        [SerializeField] private float textHighlightDuration = 0.4f;
        [SerializeField] private Color defaultTextColor = Color.white;
        [SerializeField] private Color defaultImageColor = Color.clear;
        [SerializeField] private UITextComponent titleOutput;
        [SerializeField] private UITextComponent textOutput;
        [SerializeField] private UIButton actionButton;
        [SerializeField] private GameObject contentContainer;
        [SerializeField] private GMImageComponent imageOutput;
        [SerializeField] private GameObject loadingWheel;
        [SerializeField] private Color textHighlight;
        
        /// <summary>
        /// Static, so it is shared by all instances. It stays null until news arrives and is
        /// returned by GetCurrentNews.
        /// </summary>
        private static GenericNews _genericNews;

        public override string ViewType
            => "News";

        protected override void OnOpenViewStarted(object data = null)
        {
            base.OnOpenViewStarted(data);
            if (!newsService.IsNewsSupported())
            {
                uiService.CloseView(CanvasType.MainMenu, ViewType);
                return;
            }
            
            titleOutput.color = defaultTextColor;
            // The image starts with defaultImageColor, clear by default, until a delivery sets it
            // to white.
            imageOutput.color = defaultImageColor;
            loadingWheel.SetActive(true);
            contentContainer.SetActive(false);
            newsService.AddNewsReceivedListener(OnNewsDelivered);
            var currentLanguage = localizationService.GetCurrentLanguage();
            // The news arrives later through OnNewsDelivered, not as a return value.
            newsService.GetNews(ref currentLanguage);
        }

        public void SetColor(bool highlight)
        {
            // Fades the title colour to the highlight or default colour over textHighlightDuration
            // seconds.
            titleOutput.CrossFadeColor(highlight ? textHighlight : defaultTextColor, textHighlightDuration, true, true);
        }

        private void OnNewsDelivered(GenericNews genericNews)
        {
            _genericNews = genericNews;
            titleOutput.SetText(genericNews.headline);
            textOutput.SetText(genericNews.content);
            imageOutput.sprite = genericNews.newsSprite;
            loadingWheel.SetActive(false);
            contentContainer.SetActive(true);
            imageOutput.color = Color.white;
            // The lambda captures this delivery's link, so each new delivery sets the button
            // again.
            actionButton.SetClickCallback(() => { ReadMore(genericNews.urlToClick); });
        }

        private void ReadMore(string url)
        {
            // Opening the link also unlocks the achievement with the identifier "bookworm".
            achievementService.UnlockByIdentifier("bookworm");
            backendService.OpenURL(url);
        }

        public void OnClickNews()
        {
            // Before any delivery, clicks do nothing; after one, the item is passed to
            // NewsExtended as its data.
            if (_genericNews != null)
            {
                uiService.OpenView(CanvasType.MainMenu, "NewsExtended", _genericNews);
            }
        }

        public static GenericNews GetCurrentNews()
        {
            return _genericNews;
        }
    }
}
