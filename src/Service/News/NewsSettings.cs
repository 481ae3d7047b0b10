/*
 * A ScriptableObject that NewsServiceImpl.Settings loads from Resources at EXPECTED_PATH, holding
 * one settings block per news source. CommonHTMLCleanup rewrites HTML tags in news content into
 * rich text tags and tidies the line breaks. Both news services call it through their CleanUp.
 */
using System;

using UnityEngine;

namespace Service.News
{
    /// <summary>
    /// --Patch path Service/News/NewsSettings.cs--
    /// Overriding the news source be creating a "NewsSettings" object under this path 
    /// </summary>
    [CreateAssetMenu(fileName = "NewsSettings", menuName = EXPECTED_PATH, order = 2)]
    public class NewsSettings : ScriptableObject
    {
        /// <summary>
        /// Used both as the create menu path and as the Resources load path, so the asset must sit
        /// at this path inside a Resources folder.
        /// </summary>
        public const string EXPECTED_PATH = "Settings/NewsSettings";

        public FileBasedNewsSettings fileBasedNewsSettings;
        public VelvetiaApiNewsSettings velvetiaApiNewsSettings;

        /// <summary>
        /// As declared, Define always returns null, so in both services the define test passes for
        /// every platform-matching entry.
        /// </summary>
        [Serializable]
        public class BaseSettings
        {
            /// <summary>
            /// For setting a define to your objects, so only content for this define will be loaded
            /// </summary>
            public string Define => null;

            /// <summary>
            /// NonSerialized, so no asset value overrides it; every instance carries "STEAM".
            /// </summary>
            [NonSerialized] public string tag = "STEAM";
        }

        [Serializable]
        public class FileBasedNewsSettings : BaseSettings
        {
            [SerializeField] private string basePath = "News/";
            [SerializeField] private string jsonPath = "News.json";
            [SerializeField] private string fallbackImagePath = "NewsImage.jpg";

            /// <summary>
            /// The base path is prefixed to the file name, giving "News/News.json" with the
            /// defaults.
            /// </summary>
            public string JsonPath { get => basePath + jsonPath; }
            public string FallbackImagePath { get => basePath + fallbackImagePath; }
        }

        [Serializable]
        public class VelvetiaApiNewsSettings : BaseSettings
        {
            /// <summary>
            /// The remote service appends "?" and its filters, so this value should hold no query
            /// string of its own.
            /// </summary>
            public string baseUrl = "https://api.newsportal.example/api/collections/get/news";

            /// <summary>
            /// An entry's image path is appended directly, so the trailing slash separates the two.
            /// </summary>
            public string imageBaseUrl = "https://api.newsportal.example/storage/uploads/";
        }

        /// <summary>
        /// I resolve the Tags into callable API tags .
        /// </summary>
        public void CommonHTMLCleanup(ref string content)
        {
            // `<a href="x">` becomes `<link="x">`, keeping the attribute value as the link id.
            content = content.Replace("<a href=", "<link=");
            // Each list item becomes a span in the "List" style.
            content = content.Replace("<li>", "<style=\"List\">");
            content = content.Replace("</li>", "</style>");
            content = content.Replace("</a>", "</link>");
            content = content.Replace("<strong>", "<b>");
            content = content.Replace("</strong>", "</b>");
            content = content.Replace("<em>", "<i>");
            content = content.Replace("</em>", "</i>");
            content = content.Replace("<h3>", "<size=25>");
            content = content.Replace("</h3>", "</size>");

            // Each run of CR or LF characters becomes two "\n", for example "a\r\n\r\nb" becomes
            // "a\n\nb".
            content = System.Text.RegularExpressions.Regex.Replace(content, @"[\r\n]+", "\n\n");
            // In Multiline mode this removes lines holding only whitespace, together with their
            // line break, and any stray "\r", then trims trailing whitespace.
            content = System.Text.RegularExpressions.Regex.Replace(content, @"^\s*$\n|\r", string.Empty, System.Text.RegularExpressions.RegexOptions.Multiline).TrimEnd();

            // List wrappers are simply removed, since each item already carries its own style tag.
            content = content.Replace("<ul>", string.Empty);
            content = content.Replace("<ol>", string.Empty);
            content = content.Replace("</ul>", string.Empty);
            content = content.Replace("</ol>", string.Empty);
        }
    }
}
