using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Utils.CockpitAPI;

namespace Service.News.Models
{
    /// A link object on the cockpit API side consists of a reference entry _id property only
    public class Link
    {
        /// the entry reference id to lookup/follow
        public string _id;
    }

    /// Implementation of a single news entry. The news entry
    /// itself will be based on a collection called `news` and consists
    /// of the main image and some basic meta data - like path to image, size etc.
    [JsonConverter(typeof(NewsEntryConverter))]
    public class Entry : Utils.CockpitAPI.Entry
    {
        public string url;
        public string platform;
        public string specialAppType;
        public Link linkToExistingNews;

        /// basic meta infromation about the image asset
        /// (under which resource path its located and its file size)
        public Image image;

        /// set content information based on an older news articel entry to support link feature
        /// main content will be overwritten if link target is available excluding title information
        public void SetContentFromLinkedNews(NewsCollection linkedNews)
        {
            // apply collected content only if we found exactly the amount of "news" for what we've asked for
            if (linkedNews.entries != null && linkedNews.entries.Count == 1)
            {
                // created a linked version of a news entry
                Entry linkedNewsEntry = linkedNews.entries[0];

                // update image path and size informations only if we've missed them in the original entry
                if (image == null || String.IsNullOrEmpty(image.path)) image = linkedNewsEntry.image;
                
                // update url informations only if we've missed them in the original entry
                if (String.IsNullOrEmpty(url)) url = linkedNewsEntry.url;
                
                // now overwrite our original field content with the linked one
                // - we will skip title since each link should contain its own title
                // - will merge only missing information from the linked news
                foreach(KeyValuePair<string,string> linkedEntry in linkedNewsEntry.LocalizedFields)
                {
                    // An empty linked value never replaces anything, so a blank translation in the
                    // linked post cannot wipe existing text.
                    if (String.IsNullOrEmpty(linkedEntry.Value)) continue;

                    // A key already present is only filled when its own value is empty; non-empty
                    // local text, including the title, always wins over the linked post.
                    if (this.LocalizedFields.ContainsKey(linkedEntry.Key))
                    {
                        if (String.IsNullOrEmpty(this.LocalizedFields[linkedEntry.Key]))
                        {
                            this.LocalizedFields[linkedEntry.Key] = linkedEntry.Value;
                        }
                    }
                    else
                    {
                        // Languages that exist only in the linked post are added, so the entry
                        // gains translations it did not have.
                        this.LocalizedFields.Add(linkedEntry.Key, linkedEntry.Value);
                    }
                }
            }
        }

        /// Get the localized titleString for the current or selected language
        public string GetLocalizedTitle(ref string language)
        {
            // The language is passed by ref, so the helper may hand back a different language code
            // than the one requested.
            return Utils.CockpitAPI.Helper.GetLocalized(this, "title", ref language);
        }

        /// Get the localized contentString for the current or selected language
        public string GetLocalizedContent(ref string language)
        {
            return Utils.CockpitAPI.Helper.GetLocalized(this, "content", ref language);
        }
    }
}
