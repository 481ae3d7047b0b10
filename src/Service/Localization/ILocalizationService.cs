using Data;
using Framework.Services;
using Generator;
using System.Collections.Generic;
using System.Globalization;
using UserInterface;

namespace Service.Localization
{
    /// <summary>
    /// This callback is called whenever setlocale is called, so you can update whatever language data (i.e. plurals) you need to
    /// </summary>
    public delegate void LanguageChangedListener();
    
    /// <summary>
    /// Text is looked up by integer hash rather than by string key.
    /// </summary>
    [EZService]
    public interface ILocalizationService : IService
    {
        /// <summary>
        /// A const is copied into calling assemblies at compile time, so changing it means
        /// rebuilding those callers.
        /// </summary>
        public const string FALLBACK_LANGUAGECODE = "en-US";

        bool TranslationExists(int locaHash);
        /// <summary>
        /// With replacements null, the text is returned without substitutions.
        /// </summary>
        string GetLocalization(int locaHash, Dictionary<string, string> replacements = null);
        /// <summary>
        /// The bool result tells whether the text component was filled.
        /// </summary>
        bool Localize(int locaHash, UITextComponent textOutput, Dictionary<string, string> replacements = null);

        /// <summary>
        /// Takes no argument, so the language comes from the service's own settings.
        /// </summary>
        void SetCurrentLanguage();
        string GetCurrentLanguage();
        CultureInfo GetCurrentCultureInfo();
        /// <summary>
        /// Stores a replacement for one key of one hash, apart from the per-call replacements
        /// dictionary.
        /// </summary>
        void SetReplacementForLocaHash(int locaHash, string replacementKey, string replacementValue);

        /// <summary>
        /// Adds a listener that is notified immediately (unless told otherwise) when the localization is changed.
        /// </summary>
        /// <param name="languageChangedListener">The listener. Keep in mind that only object listeners are valid -
        /// DO NOT USE A LAMBDA WITH BODY OR YOU WILL PROBABLY FILL YOUR RAM WITH LEAKED STUFF</param>
        /// <param name="initialize">Should this listener be called on the spot?</param>
        void AddLanguageChangedListener(LanguageChangedListener languageChangedListener, bool initialize = true);

        /// <summary>
        /// Remove a previously added language changed listener. Useful when disposing objects that could still be listening when changing language.
        /// </summary>
        void RemoveLanguageChangedListener(LanguageChangedListener languageChangedListener);

        /// <summary>
        /// Gives the cultures that can be selected.
        /// </summary>
        List<CultureInfo> GetAvailableCultures();

        string GetLocalizedRandomSettlementName();
        /// <summary>
        /// Names are chosen per gender.
        /// </summary>
        string GetRandomSettlerName(Gender gender);

    }
}
