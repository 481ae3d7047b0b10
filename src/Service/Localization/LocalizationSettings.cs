/*
 * Maps language codes to fallback TextMeshPro fonts and loads the matching font from Resources.
 * The first mapping whose code equals the requested code is used. Its asset is loaded from a
 * folder named after that code, below the fallback font path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using TMPro;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

namespace Service.Localization
{
	[CreateAssetMenu(
	        fileName = "LocalizationSettings",
	        menuName = "Settings/LocalizationSettings",
	        order = 5)]

	public class LocalizationSettings : ScriptableObject
	{
		public const string EXPECTED_PATH = "Settings/LocalizationSettings";
		public const string FALLBACK_FONTS_PATH = "Settings/Text/Fonts/Fallbacks";

		public FallbackFontMapping[] fallbackFontMappings;

		public bool TryGetFallbackFontForLanguageCode(string languageCode, out TMP_FontAsset fontAssetResult)
		{
			fontAssetResult = null;
			if (fallbackFontMappings != null)
			{
				for (int i = 0, len = fallbackFontMappings.Length; i < len; i++)
				{
					FallbackFontMapping mapping = fallbackFontMappings[i];
					if (mapping.languageCode == languageCode)
					{
						// For the code "ja-JP" and the font name "MainFont", the path is the
						// fallback font path joined with ja-JP and MainFont.
						TMP_FontAsset fallBackFont = Resources.Load<TMP_FontAsset>(Path.Join(FALLBACK_FONTS_PATH, languageCode, mapping.fontAssetName));
						fontAssetResult = fallBackFont;
						return true;
					}
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Serializable, so the mappings can be edited as an array on the settings asset.
	/// </summary>
	[Serializable]
	public class FallbackFontMapping
	{
		public string languageCode;
		public string fontAssetName;
	}
}
