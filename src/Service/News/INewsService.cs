/*
 * Declares a news service: listeners registered through AddNewsReceivedListener receive
 * GenericNews, and GetNews requests news for a language code.
 */
using Framework.Services;
using Generator;
using Service.News.Models;

namespace Service.News
{
    public delegate void NewsReceivedListener(GenericNews genericNews);
    
    [EZService]
    public interface INewsService : IService
    {
        void AddNewsReceivedListener(NewsReceivedListener onSuccess);

        void RemoveNewsReceivedListener(NewsReceivedListener onSuccess);

        /// <summary>
        /// languageCode is passed by ref, so the call may change the caller's variable;
        /// serveCachedNews defaults to true.
        /// </summary>
        void GetNews(ref string languageCode, bool serveCachedNews = true);

        bool IsNewsSupported();
    }
}
