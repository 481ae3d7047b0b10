/*
 * Fetches published news entries over HTTP and picks the first one whose platform equals the
 * configured tag and, when a define is set, whose specialAppType equals it. If that entry links to
 * another news item, the linked item is fetched by id and its content is copied in. ConvertNews
 * then fills the shared genericNews and starts the image download, or, when no entry was picked,
 * hands the listeners to the file-based fallback and asks it instead. InitializeAsync must finish
 * before GetNews, because the base class creates the fallback there.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using Service.FileSystem;
using Service.News.Models;

using UnityEngine;

using Framework.Services;

using Newtonsoft.Json;

namespace Service.News
{
    /// <summary>
    /// I get the news from the Cockpit CMS collections API.
    /// </summary>
    internal class CockpitAPINewsService : RemoteNewsService
    {
        /// <summary>
        /// Additional query string to filter for singe news
        /// </summary>
        private const string SINGLE_NEWS_FILTER = "filter[_id]=";

        /// <summary>
        /// Additional query string to fetch only published news
        /// </summary>
        private const string ONLY_PUBLISHED_FILTER = "filter[published]=true";

        /// <summary>
        /// Setting to adjust api url, image url etc
        /// </summary>
        private NewsSettings.VelvetiaApiNewsSettings APISettings => Settings.velvetiaApiNewsSettings;

        /// <summary>
        /// The entry chosen by the last request; null means none was picked, which sends
        /// ConvertNews to the fallback and makes the cache check fail.
        /// </summary>
        private Entry newsitem;

        /// <summary>
        /// The fallback is created with new rather than injected, so this injected instance is
        /// passed on to it in InitializeAsync.
        /// </summary>
        [InjectService] private IFileSystemService fileSystemService = default;

        protected async void GetNewsFromRemoteAndResolveLinks(string url)
        {
            // Cleared first so that a failed request or a response with no match leaves no stale
            // entry behind.
            newsitem = null;
            try
            {
                var client = new HttpClient();

                responseBody = await client.GetStringAsync(url);
                var news = JsonConvert.DeserializeObject<NewsCollection>(responseBody);

                // The loop variable hides the field of the same name, so the field is only written
                // through this.newsitem.
                foreach (var newsitem in news.entries)
                {
                    if(newsitem.platform != null && newsitem.platform == this.APISettings.tag)
                    {
                        if(this.APISettings.Define == null || (newsitem.specialAppType != null && newsitem.specialAppType == this.APISettings.Define))
                        {
                            this.newsitem = newsitem;
                            if(newsitem.linkToExistingNews != null)
                            {
                                responseBody = null;
                                try
                                {
                                    // The url already holds "?" and the published filter, so the
                                    // id filter is joined with "&", giving for example
                                    // baseUrl?filter[published]=true&filter[_id]=<id>.
                                    responseBody = await client.GetStringAsync(url + "&" + SINGLE_NEWS_FILTER + newsitem.linkToExistingNews._id);
                                    var NewsCollection = JsonConvert.DeserializeObject<NewsCollection>(responseBody);
                                    newsitem.SetContentFromLinkedNews(NewsCollection);
                                }
                                catch (Exception resolveException)
                                {
                                    // A failed lookup is only logged, and the entry keeps its own
                                    // content.
                                    Debug.LogError(resolveException.Message);
                                }
                            }
                            // Only the first matching entry is used.
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("[News Service] was unable to get news from API! Here comes the catched message:");
                Debug.LogWarning(e.Message);
            }
            // Runs after both success and failure; with no entry picked it leads to the fallback
            // service.
            ConvertNews();
        }

        protected override bool IsNewsAlreadyCached(ref string languageCode)
        {
            // The cache counts as filled only when an entry was actually picked, not just when the
            // language matches.
            return base.IsNewsAlreadyCached(ref languageCode) && newsitem != null;
        }

        public override void GetNews(ref string languageCode, bool serveCachedNews = true)
        {
            // When the cache is served, subscribers have already been notified and no request is
            // sent.
            if (ServeCachedNews(ref languageCode, serveCachedNews))
            {
                return;
            }
            // The base call stores languageCode in localizationIdentifier, which ConvertNews later
            // reads.
            base.GetNews(ref languageCode, true);

            // The request method is async void, so GetNews returns before the response arrives;
            // subscribers are notified later from SetImage or by the fallback.
            GetNewsFromRemoteAndResolveLinks(APISettings.baseUrl + "?"+ ONLY_PUBLISHED_FILTER);
        }


        protected override void CleanUp(ref string content)
        {
            Settings.CommonHTMLCleanup(ref content);
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            // fallbackService only exists after the base InitializeAsync, so that await must come
            // first.
            fallbackService.InitializeExternally(fileSystemService);
            await Task.Yield();
        }

        protected override void ConvertNews()
        {
            if (newsitem != null)
            {
                genericNews.content = newsitem.GetLocalizedContent(ref localizationIdentifier);
                genericNews.headline = newsitem.GetLocalizedTitle(ref localizationIdentifier);
                genericNews.urlToClick = newsitem.url;
                CleanUp(ref genericNews.content);
                // Subscribers are not notified here because SetImage notifies them after the
                // download. The entry's image path is appended to imageBaseUrl.
                SetImage(this.APISettings.imageBaseUrl + newsitem.image.path);
            }
            else
            {
                // The listeners are copied to the fallback first so that its notification reaches
                // them.
                UpdateFallbackServiceAndGetNews(ref localizationIdentifier);
            }
        }
    }
}
