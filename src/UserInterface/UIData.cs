/*
 * Builds TextMeshPro rich-text sprite tags and looks up sprites in the default sprite asset; icon
 * names are constants whose values equal their own identifiers.
 */
using Service.Data;
using Service.Localization;
using TMPro;
using UnityEngine;

namespace UserInterface
{
    public static class UIData
    {
        public static class UIIcons
        {
            // Icon names of the default sprite asset, e.g. GetIconSprite(nameof(shift)).
            public const string leftButton = nameof(leftButton);
            public const string middleButton = nameof(middleButton);
            public const string rightButton = nameof(rightButton);
            public const string shift = nameof(shift);
            public const string space = nameof(space);
            public const string zoneView = nameof(zoneView);

            public static class CommonIconNames
            {
                public const string techPoint = nameof(techPoint);
            }

            public static class UIIconIdentifier
            {
                public const string pauseTradeRoute = nameof(pauseTradeRoute);
                public const string startTradeRoute = nameof(startTradeRoute);
            }

            public static string GetIcon(int index)
            {
                // The tag picks a sprite from the DefaultIcons asset by position, and tint=1
                // colours it with the surrounding text colour.
                return $"<sprite=\"DefaultIcons\" index=\"{index}\" tint=1>";
            }
            public static string GetIcon(string name)
            {
                // Same tag, but it picks the sprite by name, e.g. GetIcon(UIIcons.shift).
                return $"<sprite=\"DefaultIcons\" name=\"{name}\" tint=1>";
            }
            
            public static Sprite GetIconSprite(string name)
            {
                // Resolves the name to a character table entry, then uses that entry's glyph index
                // directly as a position in the glyph table to get the sprite. A name missing from
                // the asset gives index -1, and the lookup then throws.
                var _index = TMP_Settings.defaultSpriteAsset.GetSpriteIndexFromName(name);
                var _codepoint = TMP_Settings.defaultSpriteAsset.spriteCharacterTable[_index].glyphIndex;
                return TMP_Settings.defaultSpriteAsset.spriteGlyphTable[(int)_codepoint].sprite;
            }

            public static string GetIconWithname(int index, int locaKey)
            {
                var text = "NOT IMPLEMENTED: " + locaKey;
                return GetIcon(index) + text;
            }
        }
    }
}
