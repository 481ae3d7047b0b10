using System.Threading.Tasks;

using UnityEngine;
using Framework.Services;

namespace Service.News
{
    /// <summary>
    /// I serve as a dummy service which gets used if the current platform is not supported by the news service.
    /// </summary>
    public class NoNewsService : INewsService
    {
        /// <summary>
        /// Every call only logs this message; no news is ever delivered.
        /// </summary>
        private const string UNSUPPORTED_MESSAGE = "This platform does not support news.";
        public void GetNews(ref string languageCode, bool serveCachedNews = true)
        {
            // Nothing to do here.
            Debug.Log(UNSUPPORTED_MESSAGE);
        }

        public async Task InitializeAsync()
        {
            await Task.Yield();
        }

        public bool IsNewsSupported()
        {
            return false;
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
            Debug.Log(UNSUPPORTED_MESSAGE);
        }

        public void RemoveNewsReceivedListener(NewsReceivedListener onSuccess)
        {
            Debug.Log(UNSUPPORTED_MESSAGE);
        }
    }
}
