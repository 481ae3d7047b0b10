using System;
using System.Net.Http;
using System.Threading.Tasks;

using Service.FileSystem;
using Service.News.Models;

using UnityEngine;

namespace Service.News
{
    /// <summary>
    /// I am the basic news service for new PortalCommander implementations. 
    /// I am responsible to request news from a remote source.
    /// </summary>
    internal abstract class RemoteNewsService : NewsServiceImpl
    {
        /// <summary>
        /// Shared with subclasses and overwritten by each request.
        /// </summary>
        protected string responseBody;

        /// <summary>
        /// We request the news still per language tag, but we need a fallback for not existing languages.
        /// </summary>
        protected FilebasedNewsService fallbackService;

        protected void UpdateFallbackServiceAndGetNews(ref string localizationIdentifier)
        {
            // The fallback gets this service's listeners before fetching, because it notifies its
            // own subscribers.
            fallbackService.TransferListeners(GetListeners());
            fallbackService.GetNews(ref localizationIdentifier);
        }

        public override async Task InitializeAsync()
        {
            fallbackService = new FilebasedNewsService();
            await Task.Yield();
        }


        /// <summary>
        /// async void: subscribers are notified after the download finishes. For an empty url, they
        /// are notified immediately without an image.
        /// </summary>
        public override async void SetImage(string url)
        {
            if (!string.IsNullOrWhiteSpace(url))
            {

                byte[] imgData = null;
                try
                {
                    var client = new HttpClient();
                    imgData = await client.GetByteArrayAsync(url);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("[News Service] unable to get image. Here is the catched exception:");
                    Debug.LogWarning(e.Message);
                }

                if (imgData != null)
                {
                    Texture2D Image = new Texture2D(2, 2, TextureFormat.RGB24, false);
                    Image.LoadImage(imgData);


                    Rect rec = new Rect(0, 0, Image.width, Image.height);
                    Sprite NewsSprite = Sprite.Create(Image, rec, new Vector2(0.5f, 0.5f), 100);
                    genericNews.newsSprite = NewsSprite;
                }
                else
                {
                    // The fallback writes its sprite into its own GenericNews, not this one, so
                    // the sprite subscribers receive here stays unchanged.
                    fallbackService.SetImage(null);
                }
            }
            NotifyAllSubscribers();
        }
    }
}
