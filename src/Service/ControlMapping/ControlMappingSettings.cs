/*
 * ScriptableObject that maps binding identifiers or control names to localization keys or icons.
 * InitializeOnRuntime injects the localization service and builds the lookup from the serialized
 * list. It must run before any lookup, and ControlMappingServiceImpl.Settings calls it when it
 * first loads the asset.
 */
using System.Collections.Generic;
using Framework;
using Framework.Services;
using Service.Localization;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Service.ControlMapping
{
    [CreateAssetMenu(fileName = "ControlMappingSettings", menuName = "Velvetia/ControlMappingSettings", order = 3)]
    public class ControlMappingSettings : ScriptableObject
    {
        public const string EXPECTED_PATH = "Settings/ControlMappingSettings";

        [SerializeField]
        List<ControlMappingLoca> localizations = new List<ControlMappingLoca>();

        [InjectService]
        ILocalizationService localizationService;

        Dictionary<string, ControlMappingLoca> localizationsLUT;

        public void InitializeOnRuntime()
        {
            // Injection has to happen here because an asset loaded from Resources does not get its
            // services injected automatically.
            Core.GetInstance().InjectServicesFor(this);

            if (localizationsLUT == null)
            {
                localizationsLUT = new Dictionary<string, ControlMappingLoca>();
            }
            else
            {
                // Clearing the lookup lets the method run more than once without hitting
                // duplicate-key errors.
                localizationsLUT.Clear();
            }

            for (int i = 0, c = localizations.Count; i < c; i++)
            {
                var data = localizations[i];
                // Two entries with the same identifier make Add throw.
                localizationsLUT.Add(data.Identifier, data);
            }
        }


        /// <summary>
        /// Rewrites input in place as an icon or as localized text, and returns false, leaving
        /// input unchanged, when there is no entry.
        /// </summary>
        private bool Localize(ref string input)
        {
            if (localizationsLUT.ContainsKey(input))
            {
                if (localizationsLUT[input].UseIcon)
                {
                    input = UserInterface.UIData.UIIcons.GetIcon(input);
                }
                else
                {
                    input = localizationService.GetLocalization(localizationsLUT[input].Loca);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// If there is no entry, the raw identifier is returned as the label.
        /// </summary>
        public string GetLocalizedBindingLabel(string identifier)
        {
            if (localizationsLUT.ContainsKey(identifier))
            {
                var entry = localizationsLUT[identifier];
                return localizationService.GetLocalization(entry.Loca);
            }

            return identifier;
        }

        public string GetLocalizedBinding(InputBinding binding)
        {
            if (string.IsNullOrEmpty(binding.path))
            {
                return "";
            }

            // An override path takes precedence over the default path.
            string path = binding.hasOverrides ? binding.overridePath : binding.path;
            // For example, "<Keyboard>/space" has its slash at index 10, so the control name
            // "space" starts at 11. A path with no slash gives index 0 and is used whole.
            int index = path.IndexOf("/") + 1;

            string identifier = path.Substring(index, path.Length - index);

            if (localizationsLUT.ContainsKey(identifier) && localizationsLUT[identifier].UseIcon)
            {
                return UserInterface.UIData.UIIcons.GetIcon(identifier);
            }

            // Entries that are not icons fall back to the Input System's display string, not the
            // localization key.
            return binding.ToDisplayString(InputBinding.DisplayStringOptions.DontIncludeInteractions);
        }
    }

    [System.Serializable]
    public class ControlMappingLoca
    {
        [SerializeField]
        private string identifier;

        [SerializeField]
        [LocaHashSelection]
        private int loca;

        [SerializeField]
        private bool useIcon;

        public string Identifier { get => identifier; }
        public int Loca { get => loca;  }
        public bool UseIcon { get => useIcon; }
    }
}
