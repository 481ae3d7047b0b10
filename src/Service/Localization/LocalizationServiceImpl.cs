/*
 * Loads translations, settler names and settlement names for one language from JSON files under
 * StreamingAssets/Mods, and serves the texts by integer hash. InitializeAsync records the mods
 * path, collects the languages that have files, and then subscribes to the game's language option.
 * Each change of that option resolves a usable code, reloads all translations for it, swaps the
 * TextMeshPro fallback font and notifies registered listeners. A text may contain {key}
 * placeholders, which are filled from a per-hash replacement cache that persists between calls.
 */
using Generator;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Data;
using Framework.Services;
using Service.FileSystem;
using Service.Options;
using UnityEngine;
using UserInterface;

namespace Service.Localization
{
	public class LocalizationServiceImpl : ILocalizationService
	{
		[InjectService] protected IOptionsService optionsService = default;
		[InjectService] protected IFileSystemService fileSystemService = default;

		/// <summary>
		/// Built from every loca file of the current language and keyed by the integer hashes read
		/// from the JSON.
		/// </summary>
		private Dictionary<int, string> translations = new Dictionary<int, string>();
		/// <summary>
		/// Maps each hash to its placeholder names and values. Entries stay until they are
		/// overwritten, so later lookups of the same hash reuse them.
		/// </summary>
		private Dictionary<int, Dictionary<string, string>> replacementCache = new Dictionary<int, Dictionary<string, string>>();
		/// <summary>
		/// Compiled placeholder patterns, keyed by the source text rather than by the hash.
		/// </summary>
		private Dictionary<string, Regex> regexCache = new Dictionary<string, Regex>();
		/// <summary>
		/// Normalized culture names, such as "en-US", used to check whether a requested code has
		/// any files.
		/// </summary>
		private HashSet<string> availableLanguages = new HashSet<string>();
		private readonly List<CultureInfo> availableCultures = new List<CultureInfo>();
		private const string FOLDER_MODS = "Mods";
		private const string FOLDER_LOCALIZATIONS = "Languages";
		private const string FOLDER_SETTLERNAMES = "SettlerNames";
		private const string DEFAULT_SETTLERNAMES = "default";
		private const string LOCALIZATION_SEARCH_PATTERN = "*.json";
		private const string LANGUAGETYPE_DELIMITER = "_";
		private const string LOCALIZATION_NOT_FOUND = "LOCA MISSING";
		private StringBuilder stbResult = new StringBuilder();
		private Options.IOptionsService.GameOptions gameOptions;
		private CultureInfo currentCultureInfo;
		private string currentLanguageCode;
		private string pathToMods;
		protected SettlerNames localizedSettlerNames;
		protected List<string> localizedSettlementNames = new List<string>();
		private const string SETTLEMENT_NAME_PARTIAL = "settlement_name_";
		protected const string SETTLEMENT_NAME_DEFAULT = "Zone";
		private LocalizationSettings _locaSettings;
		private event LanguageChangedListener languageChangedEvent;

		/// <summary>
		/// Loaded from Resources on first access and cached after that.
		/// </summary>
		public LocalizationSettings Settings => _locaSettings == null ? (_locaSettings = Resources.Load<LocalizationSettings>(LocalizationSettings.EXPECTED_PATH)) : _locaSettings;

		//
		// Getter and private methods
		//

		private CultureInfo GetSystemtCultureInfo()
		{
			// Matches the platform language name, such as "German", against the English name of
			// each specific culture and returns the first culture that contains it. If none does,
			// CultureInfo.CurrentCulture is returned.
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
			string systemMatchingIdentifier = Application.systemLanguage.ToString();

			foreach (CultureInfo culture in cultures)
			{
				if (culture.EnglishName.Contains(systemMatchingIdentifier))
				{
					return culture;
				}
			}

			return CultureInfo.CurrentCulture;
		}

		private void CacheAvailableLanguages()
		{
			availableLanguages.Clear();
			availableCultures.Clear();
			ForEachLocaFile(CacheAvailableLanguage);
		}

		private void CacheAvailableLanguage(string languageCode, string filepath)
		{
			// Creating the culture normalizes the code and throws for an unknown one;
			// ForEachLocaFile catches and logs that exception. Several files for one language add
			// only a single culture.
			var cultureInfo = new CultureInfo(languageCode);
			if (!availableLanguages.Contains(cultureInfo.Name))
			{ 
				availableCultures.Add(cultureInfo);
				availableLanguages.Add(cultureInfo.Name);
			}
		}

		private void ForEachLocaFile(Action<string, string> onValidFileCallback)
		{
			// Every JSON file in every subfolder is listed, but only files whose full path
			// contains "Languages" are passed to the callback.
			DirectoryInfo dir = new DirectoryInfo(pathToMods);
			var locafiles = dir.GetFiles(LOCALIZATION_SEARCH_PATTERN, SearchOption.AllDirectories);

			foreach (FileInfo locaFile in locafiles)
			{
				string filepath = locaFile.FullName;
				if (!filepath.Contains(FOLDER_LOCALIZATIONS))
				{
					continue;
				}
				
				string filename = Path.GetFileNameWithoutExtension(locaFile.Name);
				try
				{
					// The code is the part after the last underscore, so "base_de-DE" yields
					// "de-DE". A name without an underscore is used whole.
					var parsedFilename = filename.Split(LANGUAGETYPE_DELIMITER);
					var languageCode = parsedFilename[^1];

					onValidFileCallback(languageCode, filepath);
				}
				catch (Exception e)
				{
					Debug.Log(e);
				}
			}
		}

		private void LanguageCodeChanged(string languageCode)
		{
			bool cultureInfoChanged = false;
			// An empty option falls back to the system culture, and a code without files falls
			// back to "en-US". Either fallback forces a reload, even when the resolved code equals
			// the current one.
			if (string.IsNullOrEmpty(languageCode))
			{
				currentCultureInfo = GetSystemtCultureInfo();
				languageCode = currentCultureInfo.Name;
				cultureInfoChanged = true;
			}

			if (!availableLanguages.Contains(languageCode))
			{
				languageCode = "en-US";
				cultureInfoChanged = true;
			}

			if (currentLanguageCode != languageCode)
			{
				currentLanguageCode = languageCode;
				// The resolved code is written back through SetValueWithoutNotify, so the option
				// shows the language that is actually in use.
				gameOptions.Language.SetValueWithoutNotify(languageCode);
				cultureInfoChanged = true;
			}

			// The culture is rebuilt when its name no longer matches the code, for example after
			// the "en-US" fallback replaced a system culture.
			if (currentCultureInfo == null || currentLanguageCode != currentCultureInfo.Name)
			{
				currentCultureInfo = new CultureInfo(languageCode);
				cultureInfoChanged = true;
			}

			if (cultureInfoChanged)
			{
				UpdateLoca(ref languageCode);
				languageChangedEvent?.Invoke();
			}

			Debug.Log($"Language Code changed to '{languageCode}' with culture info name '{currentCultureInfo.Name}' and Application.systemLanguage '{Application.systemLanguage}'");
		}

		private void UpdateLoca(ref string languageCode)
		{
			// Translations must be loaded first, because the settlement names below are read from
			// them.
			SetCurrentLanguage();
			UpdateResources(languageCode);
			UpdateLocalizedSettlementNames();
		}

		protected virtual void UpdateResources(string languageCode)
		{
			// The current fallback fonts are copied before the list is cleared, so that each one
			// can then be unloaded from memory.
			var oldFonts = new List<TMPro.TMP_FontAsset>();
			for (int i = 0, len = TMPro.TMP_Settings.fallbackFontAssets.Count; i < len; i++)
			{
				oldFonts.Add(TMPro.TMP_Settings.fallbackFontAssets[i]);
			}

			TMPro.TMP_Settings.fallbackFontAssets.Clear();

			// Unload old Fonts from memory
			for (int i = 0, len = oldFonts.Count; i < len; i++)
			{
				Resources.UnloadAsset(oldFonts[i]);
			}

			oldFonts.Clear();
			oldFonts = null;

			// At most one fallback font is installed: the one mapped to this code.
			if (Settings.TryGetFallbackFontForLanguageCode(languageCode, out var fallbackFont))
			{
				TMPro.TMP_Settings.fallbackFontAssets.Add(fallbackFont);
			}
		}

		private void UpdateLocalizedSettlementNames()
		{
			localizedSettlementNames.Clear();

			// Keys are the hashes of "settlement_name_1", "settlement_name_2" and so on. The loop
			// stops at the first missing index, so if 1, 2 and 4 are present, only two names are
			// kept.
			for (int i = 0, len = translations.Count; i < len; i++)
			{
				int hash = (SETTLEMENT_NAME_PARTIAL + (i + 1)).GetHashCode();
				if (!TranslationExists(hash)) break;

				localizedSettlementNames.Add(translations[hash]);
			}

			// If no numbered names are found, the single default name is used, so the list has at
			// least one entry after any reload.
			if (localizedSettlementNames.Count == 0)
			{
				localizedSettlementNames.Add(SETTLEMENT_NAME_DEFAULT);
			}
		}

		private void SetupSettlerNames()
		{
			localizedSettlerNames = null;

			var languageID = GetCurrentLanguage();
			DirectoryInfo dir = new DirectoryInfo(pathToMods);
			// Name files sit under a path containing "SettlerNames". Each is named after a
			// language code, such as "en-US.json", or is named "default".
			var namesFiles = dir.GetFiles(LOCALIZATION_SEARCH_PATTERN, SearchOption.AllDirectories);
			var defaultNameFiles = new List<string>();

			for (int i = 0, len = namesFiles.Length; i < len; i++)
			{
				FileInfo nameFile = namesFiles[i];
				var filepath = nameFile.FullName;
				if (!filepath.Contains(FOLDER_SETTLERNAMES)) continue;

				string filename = Path.GetFileNameWithoutExtension(nameFile.Name);
				if (filename == DEFAULT_SETTLERNAMES)
				{
					defaultNameFiles.Add(filepath);
					continue;
				}
				if (filename != languageID) continue;

				CollectSettlerNames(filepath);
			}

			// Default files are merged only when no file for the current language gave usable
			// names. If neither kind exists, the names stay null.
			if (localizedSettlerNames == null)
			{
				if (defaultNameFiles.Count > 0)
				{
					for (int i = 0, len = defaultNameFiles.Count; i < len; i++)
					{
						CollectSettlerNames(defaultNameFiles[i]);
					}
				}
				else
				{
					Debug.LogError("Can't find any valid file for settler names.");
				}
			}
		}

		private void CollectSettlerNames(string fileName)
		{
			var serializedLocalizedSettlerNames = JsonConvert.DeserializeObject<SettlerNames>(
					fileSystemService.LoadFileAsString(fileName, false));
			var maleNameCount = serializedLocalizedSettlerNames.malenames.Count;
			var femaleNameCount = serializedLocalizedSettlerNames.femalenames.Count;

			// A file that lacks either list is skipped entirely, so the merged names always
			// contain both genders.
			if (maleNameCount == 0 || femaleNameCount == 0)
			{
				Debug.LogWarning(
					$"A file of settler names was detected but it is missing data and was skipped. " +
					$"Male names count: {maleNameCount}, female names count: {femaleNameCount}");
				return;
			}

			// The first valid file becomes the result, and the lists of later files are appended
			// to it.
			if (localizedSettlerNames == null)
			{
				localizedSettlerNames = serializedLocalizedSettlerNames;
			}
			else
			{
				localizedSettlerNames.Add(serializedLocalizedSettlerNames);
			}
		}

		public string GetRandomSettlerName(Gender gender)
		{
			// Any gender other than Male draws from the female list. The upper bound of the
			// integer Range is exclusive, so the index lies between 0 and Count - 1.
			var names = gender == Gender.Male ? localizedSettlerNames.malenames : localizedSettlerNames.femalenames;
			int randomIndex = UnityEngine.Random.Range(0, names.Count);
			return names[randomIndex];
		}

		//
		// Loca file manipulation
		//

		private void LoadLocaFile(string languageCode, string filepath)
		{
			// Files for other languages are skipped by comparing normalized culture names.
			if (new CultureInfo(languageCode).Name != currentLanguageCode)
			{
				return;
			}

			var json = File.ReadAllText(filepath);
			var resultJson = JsonConvert.DeserializeObject<LocaModel>(json);

			foreach (var pair in resultJson.translations)
			{
				// When a hash appears twice, the first loaded value is kept and an error is
				// logged.
				if (!translations.ContainsKey(pair.Key))
				{
					translations.Add(pair.Key, pair.Value);
				}
				else
				{
					Debug.LogError("Trying to add a localization with a locaHash that has already been added.");
				}
			}
		}

		private void LoadLocaForCurrentLanguage()
		{
			translations.Clear();
			// Clearing first means a change of language drops every text of the old language.
			ForEachLocaFile(LoadLocaFile);
			SetupSettlerNames();
		}

		private string ConstructLocalizedString(int locaHash)
		{
			var result = translations[locaHash];

			if (replacementCache.ContainsKey(locaHash))
			{
				result = ApplyReplacements(result, replacementCache[locaHash]);
			}

			return result;
		}

		private string ApplyReplacements(string text, Dictionary<string, string> replacements)
		{
			// The pattern is built once per text, from the keys present at that time, with the
			// keys joined as alternatives: keys "name" and "count" give
			// \{(?<placeholder>name|count)\}.
			regexCache.TryGetValue(text, out var regex);
			if (regex == null)
			{
				String pattern = @"\{(?<placeholder>" + string.Join("|", replacements.Keys) + @")\}";
				regex = new Regex(pattern, RegexOptions.ExplicitCapture);
				regexCache[text] = regex;
			}

			// Each match is replaced by its value, so "Hello {name}" with name "Ann" becomes
			// "Hello Ann".
			return regex.Replace(text, (m) =>
			{
				stbResult.Clear();
				stbResult.Append(replacements[m.Groups["placeholder"].Value]);
				return stbResult.ToString();
			});
		}

		private void SetReplacemenetsForLocaHash(int locaHash, Dictionary<string, string> replacements)
		{
			foreach (var pair in replacements)
			{
				SetReplacementForLocaHash(locaHash, pair.Key, pair.Value);
			}
		}

		//
		// Service Interface
		//

		public async Task InitializeAsync()
		{
			// The path must be set before languages are cached, and languages must be cached
			// before subscribing, because the change handler reads both.
			pathToMods = Path.Combine(Application.streamingAssetsPath, FOLDER_MODS);
			pathToMods = Path.GetFullPath(pathToMods);
			CacheAvailableLanguages();

			gameOptions = optionsService.GetGameOptions();
			gameOptions.Language.SubscribeTo(this, LanguageCodeChanged, true);
			await Task.Yield();
		}

		//
		// Loca manipulation
		//

		public bool Localize(int locaHash, UITextComponent textOutput, Dictionary<string, string> replacements = null)
		{
			if (TranslationExists(locaHash))
			{
				// Given replacements are merged into the cache for this hash before the text is
				// built. A missing hash writes "LOCA MISSING" to the text component and returns
				// false.
				if (replacements != null)
				{
					SetReplacemenetsForLocaHash(locaHash, replacements);
				}

				var localizedText = ConstructLocalizedString(locaHash);
				textOutput.SetText(localizedText);
				return true;
			}

			textOutput.SetText(LOCALIZATION_NOT_FOUND);
			return false;
		}

		/// <summary>
		/// Follows the same steps as Localize, but returns the text, or "LOCA MISSING", instead of
		/// writing it to a component.
		/// </summary>
		public string GetLocalization(int locaHash, Dictionary<string, string> replacements = null)
		{
			if (TranslationExists(locaHash))
			{
				if (replacements != null)
				{
					SetReplacemenetsForLocaHash(locaHash, replacements);
				}

				var localizedText = ConstructLocalizedString(locaHash);
				return localizedText;
			}

			return LOCALIZATION_NOT_FOUND;
		}

		public void SetReplacementForLocaHash(int locaHash, string replacementKey, string replacementValue)
		{
			// The inner dictionary is created on first use, and the value of an existing key is
			// overwritten.
			if (!replacementCache.ContainsKey(locaHash))
			{
				replacementCache.Add(locaHash, new Dictionary<string, string>());
			}

			if (replacementCache[locaHash].ContainsKey(replacementKey))
			{
				replacementCache[locaHash][replacementKey] = replacementValue;
			}
			else
			{
				replacementCache[locaHash].Add(replacementKey, replacementValue);
			}
		}

		public bool TranslationExists(int locaHash)
		{
			return translations.ContainsKey(locaHash);
		}

		//
		// Service Interface
		//

		public void OnExitSession()
		{
		}

		public void OnNewSession()
		{
		}

		public void OnQuit()
		{
			// Removes the fallback fonts that UpdateResources added to the shared TextMeshPro
			// settings.
			TMPro.TMP_Settings.fallbackFontAssets.Clear();
		}

		public async Task OnSaveGameLoaded()
		{
			await Task.Yield();
		}

		//
		// ILocalizationService Interface
		//

		public void SetCurrentLanguage()
		{
			LoadLocaForCurrentLanguage();
		}

		public string GetCurrentLanguage()
		{
			return currentLanguageCode;
		}

		/// <summary>
		/// Get the Culture Info object of the current language to display the language name in native language for example.
		/// </summary>
		public CultureInfo GetCurrentCultureInfo()
		{
			return currentCultureInfo;
		}

		/// <summary>
		/// Adds the method as a event listener to trigger when the language changes.
		/// </summary>
		/// <param name="languageChangedListener">Method to trigger when language changes.</param>
		/// <param name="initialize">If true, method will be invoked on add.</param>
		public void AddLanguageChangedListener(LanguageChangedListener languageChangedListener, bool initialize = true)
		{
			// The listener runs once before it is added to the event, so registering it calls it
			// only once.
			if (initialize)
			{
				languageChangedListener();
			}

			languageChangedEvent += languageChangedListener;
		}

		public void RemoveLanguageChangedListener(LanguageChangedListener languageChangedListener)
		{
			languageChangedEvent -= languageChangedListener;
		}

		public List<CultureInfo> GetAvailableCultures()
		{
			// Returns the live list, which CacheAvailableLanguages clears and refills.
			return availableCultures;
		}

		/// <summary>
		/// Retreives a random settlement name that has been localized for the current language.
		/// If there have been no localized settlement names found for the current language, a default name will be returned.
		/// Not to be confused with SETTLEMENT_NAME_PARTIAL, which is used to parse the json and search for localized settlement names.
		/// </summary>
		/// <returns>The string of the settlement name</returns>
		public string GetLocalizedRandomSettlementName()
		{
			// After the first language load the list holds at least one name, so the range is
			// never empty.
			int randomIndex = UnityEngine.Random.Range(0, localizedSettlementNames.Count);
			return localizedSettlementNames[randomIndex];
		}

		public class LocaModel
		{
			public Dictionary<int, string> translations { get; set; }
		}

		public class SettlerNames
		{
			public string languageID;
			public List<string> malenames;
			public List<string> femalenames;

			public SettlerNames()
			{
				malenames = new List<string>();
				femalenames = new List<string>();
			}

			/// <summary>
			/// Appends both name lists. The languageID of the added set is not merged.
			/// </summary>
			public void Add(SettlerNames names)
			{
				malenames.AddRange(names.malenames);
				femalenames.AddRange(names.femalenames);
			}
		}
	}
}
