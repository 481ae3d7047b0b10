using System;
using System.Collections.Generic;
using System.Reflection;
using Service.News.Models;
using UnityEngine;
using Utils.CockpitAPI;

namespace Service.News.Helper
{
    /// VelvetiaAPIHelper will extend our default cockpit API helper functionality with
    /// custom checks to support only language features which makes sense for our
    /// prog. Since we are non-uniform with our language codes here are some notes:
    ///
    /// 1. Primary game languge is Englisch (en) **only**
    /// 2. Primary android/steam language is default -> en
    /// 3. Secondary android/steam language is en-US -> en
    /// 4. Secondary UWP/catalyst language is en-UK -> en
    /// 5. no idea what OSX does really
    public class VelvetiaAPIHelper
    {
        /// the default en (en-US, en-UK, en-CA, ... 'default') will fallback to en-US
        /// thus we will merge them into one default code
        [NonSerialized]
        private static readonly Dictionary<string, string> SupportedLangCodesLookup = new Dictionary<string, string>
        {
            { "de-DE", "German" },
            { "ko-KR", "Korean" },
            { "ja-JP", "Japanese" },
            { "ru-RU", "Russian" },
            { "zh-Hans", "Chinese" },
            { "es-ES", "Spanish" },
            { "pt-BR", "BrazilianPortuguese" },
        };
        /// <summary>
        /// Filled lazily on the first call and then shared; callers get the same array instance
        /// each time.
        /// </summary>
        private static string[] _supportedLanguageIdentifiers = null;

        /// returns the identifiers of all supported languages (cached after the first call)
        public static string[] GetSupportedLanguageIdentifiers()
        {
            // The lazy fill has no lock, so two threads calling at once may each build the array;
            // both results hold the same values.
            if (_supportedLanguageIdentifiers == null)
            {
                _supportedLanguageIdentifiers = new string[SupportedLangCodesLookup.Count];
                int cacheIndex = 0;

                foreach(KeyValuePair<string, string> lookupEntry in SupportedLangCodesLookup)
                {
                    // The cache holds the language names (for example "German"), not the codes, in
                    // the dictionary's enumeration order.
                    _supportedLanguageIdentifiers[cacheIndex] = lookupEntry.Value;
                    cacheIndex++;
                }
            }
            return _supportedLanguageIdentifiers;
        }

        /// Generic function to access a sub field from a class defined with localized content:
        /// will lookup the required language code and build a sub field, the sub field name
        /// is expected to end with the postfix `_{language-identifier}` (for example `title_German`).
        /// Unsupported language codes return null.
        public static string GetLocalized(object classObject, Type requestingType, string fieldName, ref string languageCode)
        {
            // Only the codes listed above are looked up; an "en" variant or any unknown code falls
            // through and returns null, so callers need their own default.
            if (SupportedLangCodesLookup.ContainsKey(languageCode))
            {
                // Builds the property name from the base name and the language name, for example
                // "title" with "de-DE" gives "title_German".
                string localizedFieldName = fieldName + '_' + SupportedLangCodesLookup[languageCode];
                // The name is looked up as a public property, not a field, so a localized value
                // stored in a plain field is not found and yields null.
                if (requestingType.GetProperty(localizedFieldName) != null)
                    return (string)requestingType.GetProperty(localizedFieldName).GetValue(classObject);
            }

            return null;
        }
    }
}
