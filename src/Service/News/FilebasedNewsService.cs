/*
 * Reads a news JSON file from streaming assets synchronously and picks the first entry whose
 * platform equals the configured tag and, when a define is set, whose specialAppType contains it.
 * ConvertNews fills genericNews and loads the image from streaming assets or a fallback image,
 * then notifies subscribers. If no entry matches, nothing is notified. The class serves both on
 * its own and as the fallback of the remote service. In the fallback case it is created with new,
 * so InitializeExternally must supply the file system service before GetNews.
 */
using Framework.Services;

using Newtonsoft.Json;

using Service.FileSystem;
using Service.News.Models;

using System.Threading.Tasks;

using UnityEngine;


namespace Service.News
{
    /// <summary>
    /// I serve news from a json file in the <see cref="FSDomain.SteamingAssets"/> folder.
    /// </summary>
    internal class FilebasedNewsService : NewsServiceImpl
    {
        /// <summary>
        /// We currently save in steaming assets.
        /// </summary>
        private const FSDomain FILE_DOMAIN = FSDomain.SteamingAssets;

        /// <summary>
        /// Settings for this Service.
        /// </summary>
        private NewsSettings.FileBasedNewsSettings FilebasedSettings => Settings.fileBasedNewsSettings;

        /// <summary>
        /// The entry chosen by the last GetNews; null means none matched.
        /// </summary>
        private Entry newsitem;

        [InjectService] private IFileSystemService fileSystemService = default;

        public void InitializeExternally(IFileSystemService fileSystemService)
        {
            this.fileSystemService = fileSystemService;
        }

        protected override bool IsNewsAlreadyCached(ref string languageCode)
        {
            return base.IsNewsAlreadyCached(ref languageCode) && this.newsitem != null;
        }

        /// <summary>
        /// I check if we have recent news so we dont need to send new one.
        /// </summary>
        /// <param name="languageCode"></param>
        /// <param name="serveCachedNews"></param>
        public override void GetNews(ref string languageCode, bool serveCachedNews = true)
        {
            if (ServeCachedNews(ref languageCode, serveCachedNews))
            {
                return;
            }
            
            base.GetNews(ref languageCode, true);
            // With the default settings the path is basePath + jsonPath, that is "News/News.json".
            var news = JsonConvert.DeserializeObject<NewsCollection>(fileSystemService.LoadFileAsStringAtDomain(FSDomain.SteamingAssets, FilebasedSettings.JsonPath));
            // Cleared before the search so that no match leaves it null, which makes ConvertNews
            // do nothing and the cache check fail.
            this.newsitem = null;
            foreach (var newsitem in news.entries)
            {
                if (newsitem.platform != null && newsitem.platform == this.FilebasedSettings.tag)
                {
                    // Contains is a substring test, so a define of "X" also matches a
                    // specialAppType such as "XY"; the remote service requires equality.
                    if (FilebasedSettings.Define == null || (newsitem.specialAppType != null && newsitem.specialAppType.Contains(this.FilebasedSettings.Define)))
                    {
                        this.newsitem = newsitem;
                        break;
                    }
                }
            }

            ConvertNews();
        }

        protected override void CleanUp(ref string content)
        {
            Settings.CommonHTMLCleanup(ref content);
        }

        /// <summary>
        /// There is no else branch: when no entry matched, subscribers receive no notification from
        /// this service.
        /// </summary>
        protected override void ConvertNews()
        {
            if (newsitem != null)
            {
                genericNews.content = this.newsitem.GetLocalizedContent(ref localizationIdentifier);
                genericNews.headline = this.newsitem.GetLocalizedTitle(ref localizationIdentifier);
                genericNews.urlToClick = this.newsitem.url;
                
                CleanUp(ref genericNews.content);
                // The image path is relative to streaming assets; SetImage checks it and falls
                // back if needed.
                SetImage(this.newsitem.image.path); 
                // Notification comes after SetImage, because the image is loaded synchronously and
                // the sprite is already set.
                NotifyAllSubscribers();
            }
        }

        public override void SetImage(string path)
        {
            // The 2x2 size is only a start; LoadImage resizes the texture to the decoded image.
            Texture2D Image = new Texture2D(2, 2, TextureFormat.RGB24, false);
            // An empty path or a missing file falls back to basePath + fallbackImagePath, which is
            // "News/NewsImage.jpg" with the defaults.
            if (!string.IsNullOrWhiteSpace(path) && fileSystemService.FileExistsInDomain(FSDomain.SteamingAssets, path))
            {
                Image.LoadImage(fileSystemService.LoadFileAsBytesAtDomain(FSDomain.SteamingAssets, path));
            }
            else
            {
                Image.LoadImage(fileSystemService.LoadFileAsBytesAtDomain(FSDomain.SteamingAssets, FilebasedSettings.FallbackImagePath));
            }
            Rect rec = new Rect(0, 0, Image.width, Image.height);
            // The rect covers the whole texture, with the pivot at the centre and 100 pixels per
            // unit.
            Sprite NewsSprite = Sprite.Create(Image, rec, new Vector2(0.5f, 0.5f), 100);
            this.genericNews.newsSprite = NewsSprite;
        }

        /// <summary>
        /// Nothing is set up here; the file system service comes from injection or from
        /// InitializeExternally.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await Task.Yield();
        }
    }
}
