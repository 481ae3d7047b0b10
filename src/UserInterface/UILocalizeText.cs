/*
 * Keeps a text element's localized text current while this object is enabled. Services are
 * injected in Awake. The language-change listener is added on enable and removed on disable and on
 * destroy. Each time the language changes, the text is reset from the serialized hash.
 */
using UnityEngine;
using Service.Localization;
using Framework;
using Framework.Services;

namespace UserInterface
{
    public class UILocalizeText : MonoBehaviour
    {
        // ------------------------------------------------------------ //
        // INJECTED SERVICES ------------------------------------------ //
        // ------------------------------------------------------------ //
        [InjectService]
        private ILocalizationService localizationService;

        // ------------------------------------------------------------ //
        // SERIALIZED FIELDS ------------------------------------------ //
        // ------------------------------------------------------------ //
        [LocaHashSelection]
        [SerializeField] private int locaHash;

        // ------------------------------------------------------------ //
        // PRIVATE FIELDS --------------------------------------------- //
        // ------------------------------------------------------------ //
        private bool hasListener;

        private void Awake()
        {
            // Injection has to happen in Awake, because OnEnable uses the localization service
            // right after it.
            Core.GetInstance().InjectServicesFor(this);
        }

        private void OnEnable()
        {
            if (locaHash != 0)
            {
                // The true flag is passed along with the listener, and its effect depends on the
                // localization service.
                localizationService.AddLanguageChangedListener(OnLanguageChanged, true);
            }
        }

        private void OnDisable()
        {
            if (locaHash != 0)
            {
                localizationService.RemoveLanguageChangedListener(OnLanguageChanged);
            }
        }

        private void OnLanguageChanged()
        {
            // Does nothing if no UITextComponent sits on the same object.
            if (TryGetComponent(out UITextComponent uiTextComponent))
            {
                uiTextComponent.SetTextByLocaHash(locaHash);
            }
        }

        private void OnDestroy()
        {
            // Removal here runs even when locaHash is 0, whereas enable and disable check it.
            localizationService.RemoveLanguageChangedListener(OnLanguageChanged);
        }
    }
}
