using Framework.Services;

using Service.News.Models;

using System.Linq;

using System.Threading.Tasks;

using UnityEngine;

namespace Service.News
{
    /// <summary>
    /// I implement all logic needed for the news service.
    /// Abstract since different services need individual implementation when implementing the <see cref="INewsService"/> Interface.
    /// </summary>
    internal abstract class NewsServiceImpl : INewsService
    {
        /// <summary>
        /// Holding the news we resolved for the queried language
        /// </summary>
        protected GenericNews genericNews = new GenericNews();

        /// <summary>
        /// Holding the language code we send news for to tell subscribers what language we are currently having.
        /// We can then decide if we are "out of date" and if there is a need for us to send a news request again or simply serve the news to the queried language.
        /// </summary>
        protected string localizationIdentifier;

        /// <summary>
        /// Config to serve news url and limitation (platform) data.
        /// </summary>
        private NewsSettings settings;

        protected event NewsReceivedListener onSuccessActions;
        /// <summary>
        /// Settings for remote daita to be requested
        /// </summary>
        protected NewsSettings Settings
        {
            get
            {
                // Loaded lazily from Resources on first use and cached. It stays null if no asset
                // exists at EXPECTED_PATH.
                if (settings == null)
                {
                    settings = Resources.Load<NewsSettings>(NewsSettings.EXPECTED_PATH);
                }
                return settings;
            }
        }

        public abstract Task InitializeAsync();

        /// <summary>
        /// I am called when the raw language data got received and ready to be basicly ported to the <see cref="GenericNews"/> structure of this Service.
        /// Every element not needed for this service should get cleared in this conversion process.
        /// </summary>
        protected abstract void ConvertNews();


        /// <summary>
        /// I send our news to subscribers and no actual logic to evaluate cached data needed.
        /// </summary>
        /// <param name="languageCode">Language we are currently serving news from.</param>
        /// <param name="serveCachedNews">If we should check our "cache" and send news directly if it's up to date.</param>
        public virtual void GetNews(ref string languageCode, bool serveCachedNews = true)
        {
            localizationIdentifier = languageCode;
        }

        /// <summary>
        /// I check if we are already filled with the queried language and favors serving news directly if that condition is met.
        /// </summary>
        /// <param name="languageCode">Language we are currently serving news from.</param>
        /// <param name="serveCachedNews">If we should check our "cache" and send news directly if it's up to date.</param>
        protected virtual bool ServeCachedNews(ref string languageCode, bool serveCachedNews = true)
        {
            if (serveCachedNews && IsNewsAlreadyCached(ref languageCode))
            {
                NotifyAllSubscribers();
                return true;
            }
            return false;
        }

        /// <summary>
        /// I notify all category listeners of a successful language response.
        /// </summary>
        protected virtual void NotifyAllSubscribers()
        {
            onSuccessActions?.Invoke(genericNews);
        }

        /// <summary>
        /// I am the one who ensures that the game will only send news request when it is definitly supported.
        /// </summary>
        /// <returns></returns>
        public bool IsNewsSupported()
        {
            return true;
        }

        /// <summary>
        /// I am the standard implementation for caching news.
        /// App shouldn't swich language while the game runs, so there is no issue about cached news params localization id changing and then allowing to resend xml.
        /// </summary>
        /// <param name="languageCode">Language we are currently serving news from.</param>
        /// <returns>Weater we are ant we serve news for the <paramref name="languageCode"/> already.</returns>
        protected virtual bool IsNewsAlreadyCached(ref string languageCode)
        {
            // A null identifier counts as a hit, and genericNews is never null as initialised, so
            // before any request this returns true. Subclasses add their own entry check.
            return (localizationIdentifier == null || languageCode == localizationIdentifier) && genericNews != null;
        }

        public void OnExitSession() { }
        public void OnNewSession() { }
        public void OnQuit() { }
        public async Task OnSaveGameLoaded()
        {
            await Task.Yield();
        }

        public void AddNewsReceivedListener(NewsReceivedListener onSuccess)
        {
            // Removing first means a listener added twice is invoked only once.
            RemoveNewsReceivedListener(onSuccess);//Do not add twice
            onSuccessActions += onSuccess;
        }

        public void RemoveNewsReceivedListener(NewsReceivedListener onSuccess)
        {
            onSuccessActions -= onSuccess;
        }

        public NewsReceivedListener[] GetListeners()
        {
            // An empty array is returned if no listener is registered, since the event is then null.
            return onSuccessActions?.GetInvocationList().OfType<NewsReceivedListener>().ToArray() ?? new NewsReceivedListener[0];
        }

        /// <summary>
        /// Each listener is removed before it is added, so repeated transfers do not duplicate it.
        /// </summary>
        public void TransferListeners(NewsReceivedListener[] listeners)
        {
            for (int i = 0; i < listeners.Length; i++)
            {
                NewsReceivedListener currentListener = listeners[i];
                RemoveNewsReceivedListener(currentListener);
                AddNewsReceivedListener(listeners[i]);
            }
        }

        public abstract void SetImage(string path);

        /// <summary>
        /// Removes unsupported tags , replace with syntax the textmeshpro understands, and adds carriage returns
        /// </summary>
        /// <param name="contentToClean"></param>
        protected abstract void CleanUp(ref string contentToClean);
    }
}
