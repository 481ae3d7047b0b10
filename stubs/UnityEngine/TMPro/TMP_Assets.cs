// Stand-in for the TextMesh Pro package (TMPro): the font and sprite assets, the sprite tables, TMP_Settings
// (the default sprite asset and the fallback fonts, from the "TMP Settings" resource when there is one) and
// ShaderUtilities' shader property ids. There are no glyphs to draw; the tables keep what is put in them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TextCore;

namespace TMPro {
   public class TMP_FontAsset : ScriptableObject {
   }

   public class TMP_SpriteAsset : ScriptableObject {
      [SerializeField] List<TMP_SpriteGlyph> m_GlyphTable = new List<TMP_SpriteGlyph>();
      [SerializeField] List<TMP_SpriteCharacter> m_SpriteCharacterTable = new List<TMP_SpriteCharacter>();
      [NonSerialized] Dictionary<string, int> m_NameLookup;

      public Material material;
      public Texture spriteSheet;
      public List<TMP_Sprite> spriteInfoList;
      public List<TMP_SpriteAsset> fallbackSpriteAssets = new List<TMP_SpriteAsset>();

      public List<TMP_SpriteGlyph> spriteGlyphTable => m_GlyphTable;

      public List<TMP_SpriteCharacter> spriteCharacterTable => m_SpriteCharacterTable;

      // rebuilds the name lookup of the sprite characters
      public void UpdateLookupTables(){
         m_NameLookup = new Dictionary<string, int>();
         for( int i = 0; i < m_SpriteCharacterTable.Count; i++ ){
            string n = m_SpriteCharacterTable[i].name;
            if( n != null && !m_NameLookup.ContainsKey( n ) ) m_NameLookup[n] = i;
         }
      }

      // the index of the sprite character with that name in this asset, or -1
      public int GetSpriteIndexFromName( string name ){
         if( m_NameLookup == null ) UpdateLookupTables();
         return name != null && m_NameLookup.TryGetValue( name, out int index ) ? index : -1;
      }
   }

   [Serializable]
   public class TMP_SpriteGlyph {
      public uint index;
      public GlyphMetrics metrics;
      public GlyphRect glyphRect;
      public float scale;
      public int atlasIndex;
      public Sprite sprite;

      public TMP_SpriteGlyph(){ }

      public TMP_SpriteGlyph( uint index, GlyphMetrics metrics, GlyphRect glyphRect, float scale, int atlasIndex, Sprite sprite ){
         this.index = index;
         this.metrics = metrics;
         this.glyphRect = glyphRect;
         this.scale = scale;
         this.atlasIndex = atlasIndex;
         this.sprite = sprite;
      }
   }

   [Serializable]
   public class TMP_SpriteCharacter {
      [SerializeField] string m_Name;
      [SerializeField] uint m_Unicode;
      [SerializeField] uint m_GlyphIndex;
      [NonSerialized] TMP_SpriteAsset m_SpriteAsset;

      public TMP_SpriteCharacter(){ }

      public TMP_SpriteCharacter( uint unicode, TMP_SpriteAsset spriteAsset, TMP_SpriteGlyph glyph ){
         m_Unicode = unicode;
         m_SpriteAsset = spriteAsset;
         m_GlyphIndex = glyph != null ? glyph.index : 0;
      }

      public string name {
         get => m_Name;
         set {
            m_Name = value;
            m_SpriteAsset?.UpdateLookupTables();
         }
      }

      public uint glyphIndex => m_GlyphIndex;
   }

   // a sprite of the sprite sheet as the older sprite info lists describe it
   [Serializable]
   public class TMP_Sprite {
      public int id;
      public string name;
      public float x;
      public float y;
      public float width;
      public float height;
      public float xOffset;
      public float yOffset;
      public float xAdvance;
      public float scale;
      public Vector2 pivot;
      public Sprite sprite;
   }

   public class TMP_Settings : ScriptableObject {
      [SerializeField] TMP_SpriteAsset m_defaultSpriteAsset;
      [SerializeField] List<TMP_FontAsset> m_fallbackFontAssets = new List<TMP_FontAsset>();

      static TMP_Settings s_Instance;

      // the settings asset "TMP Settings" of the Resources, else blank settings
      public static TMP_Settings instance {
         get {
            if( s_Instance == null ) s_Instance = Resources.Load<TMP_Settings>( "TMP Settings" ) ?? CreateInstance<TMP_Settings>();
            return s_Instance;
         }
      }

      // the sprite asset of <sprite> tags; a blank one when the settings name none
      public static TMP_SpriteAsset defaultSpriteAsset {
         get {
            if( instance.m_defaultSpriteAsset == null ){
               instance.m_defaultSpriteAsset = CreateInstance<TMP_SpriteAsset>();
               instance.m_defaultSpriteAsset.name = "Default Sprite Asset";
            }
            return instance.m_defaultSpriteAsset;
         }
      }

      public static List<TMP_FontAsset> fallbackFontAssets => instance.m_fallbackFontAssets ??= new List<TMP_FontAsset>();
   }

   public static class ShaderUtilities {
      public static int ID_MainTex => Shader.PropertyToID( "_MainTex" );
   }
}
