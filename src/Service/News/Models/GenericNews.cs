using UnityEngine;

namespace Service.News.Models
{
    /// <summary>
    /// I hold all news data which should be displayed by the game.
    /// </summary>
    public class GenericNews
    {
        /// <summary>
        /// Filled from the entry's url; it may be null when the entry has none.
        /// </summary>
        public string urlToClick;
        public string content;
        public string headline;
        public Sprite newsSprite;
    }
}
