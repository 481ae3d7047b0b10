// Stand-in for the TextMesh Pro package (TMPro): TMP_Text and its UI and world variants, the text info that a
// text generation produces, and the text utilities. Nothing is drawn and there are no fonts: the text that is set
// is read back, and the text info (characters, links, vertex colors) is generated from the text with its rich
// text tags taken out. Like TextMesh Pro, a changed text is generated before the next frame (its OnPreRenderText
// handlers run then), or at once when its text info is read.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro {
   public enum TextAlignmentOptions {
      TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
      Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
      BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
      BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
      MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
      CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224,
      Converted = 65535
   }

   [Flags]
   public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, Uv0 = 2, Uv2 = 4, Uv4 = 8, Colors32 = 16, All = 255 }

   public abstract class TMP_Text : MaskableGraphic {
      [SerializeField] protected string m_text = "";
      [SerializeField] protected float m_fontSize = 36;
      [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
      [SerializeField] protected int m_maxVisibleCharacters = 99999;
      [NonSerialized] protected bool m_havePropertiesChanged = true;
      [NonSerialized] TMP_TextInfo m_TextInfo;
      [NonSerialized] bool m_TextInfoDirty = true;

      // called each time the text is generated, with its new text info
      public event Action<TMP_TextInfo> OnPreRenderText;

      public virtual string text {
         get => m_text;
         set {
            if( m_text == value ) return;
            m_text = value ?? "";
            SetPropertiesChanged();
         }
      }

      public void SetText( string sourceText ) => SetText( sourceText, true );

      public void SetText( string sourceText, bool syncTextInputBox ) => text = sourceText;

      public float fontSize {
         get => m_fontSize;
         set {
            if( m_fontSize == value ) return;
            m_fontSize = value;
            SetPropertiesChanged();
         }
      }

      public TextAlignmentOptions alignment {
         get => m_textAlignment;
         set {
            if( m_textAlignment == value ) return;
            m_textAlignment = value;
            SetPropertiesChanged();
         }
      }

      public override Color color {
         get => base.color;
         set {
            if( base.color == value ) return;
            base.color = value;
            SetPropertiesChanged();
         }
      }

      public int maxVisibleCharacters {
         get => m_maxVisibleCharacters;
         set {
            if( m_maxVisibleCharacters == value ) return;
            m_maxVisibleCharacters = value;
            SetPropertiesChanged();
         }
      }

      // true from a change until the text is generated again
      public bool havePropertiesChanged {
         get => m_havePropertiesChanged;
         set {
            m_havePropertiesChanged = value;
            if( value ) SetPropertiesChanged();
         }
      }

      public TMP_TextInfo textInfo {
         get {
            if( m_TextInfoDirty || m_TextInfo == null ) GenerateTextInfo();
            return m_TextInfo;
         }
      }

      // the text as shown: the rich text tags taken out
      public string GetParsedText() => textInfo.m_ParsedText;

      // sends changed vertex data to the mesh (nothing is drawn here)
      public void UpdateVertexData( TMP_VertexDataUpdateFlags flags ){ }

      void SetPropertiesChanged(){
         m_havePropertiesChanged = true;
         m_TextInfoDirty = true;
         TMP_UpdateManager.RegisterTextForGeneration( this );
      }

      void GenerateTextInfo(){
         m_TextInfo = new TMP_TextInfo( m_text, color );
         m_TextInfoDirty = false;
      }

      // the generation before a frame: new text info, OnPreRenderText, and the change flag cleared
      internal void Generate(){
         if( !m_havePropertiesChanged ) return;
         GenerateTextInfo();
         m_havePropertiesChanged = false;
         if( OnPreRenderText == null ) return;
         foreach( Action<TMP_TextInfo> handler in OnPreRenderText.GetInvocationList() ){
            try {
               handler( m_TextInfo );
            } catch( Exception e ){
               Debug.LogException( e, this );
            }
         }
      }

      protected override void OnEnable(){
         base.OnEnable();
         if( m_havePropertiesChanged ) TMP_UpdateManager.RegisterTextForGeneration( this );
      }
   }

   // a text element of the UI
   public class TextMeshProUGUI : TMP_Text {
   }

   // a text in the world
   public class TextMeshPro : TMP_Text {
   }

   // generates the changed texts before each frame, as TextMesh Pro does before rendering
   internal static class TMP_UpdateManager {
      static readonly List<TMP_Text> s_Texts = new List<TMP_Text>();
      static bool s_Hooked;

      internal static void RegisterTextForGeneration( TMP_Text text ){
         if( !s_Texts.Contains( text ) ) s_Texts.Add( text );
         if( s_Hooked ) return;
         s_Hooked = true;
         FrameLoop.earlyUpdate += GenerateTexts;
      }

      static void GenerateTexts(){
         TMP_Text[] texts = s_Texts.ToArray();
         s_Texts.Clear();
         foreach( TMP_Text t in texts ){
            if( t != null && t.isActiveAndEnabled ) t.Generate();
         }
      }
   }

   public struct TMP_CharacterInfo {
      public bool isVisible;
      public int materialReferenceIndex;
      public int vertexIndex;
   }

   public struct TMP_LinkInfo {
      public int linkTextfirstCharacterIndex;
      public int linkTextLength;
      internal string m_LinkID;

      public string GetLinkID() => m_LinkID ?? "";
   }

   public struct TMP_MeshInfo {
      public Color32[] colors32;
   }

   // the characters of a generated text (four vertices each, one mesh), and its links
   public class TMP_TextInfo {
      public int characterCount;
      public int linkCount;
      public TMP_CharacterInfo[] characterInfo;
      public TMP_LinkInfo[] linkInfo;
      public TMP_MeshInfo[] meshInfo;
      internal readonly string m_ParsedText;

      internal TMP_TextInfo( string source, Color color ){
         StringBuilder parsed = new StringBuilder();
         List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
         int openLink = -1;
         string s = source ?? "";
         for( int i = 0; i < s.Length; i++ ){
            if( s[i] == '<' && TryReadTag( s, i, out int end, out string tag ) ){
               string lower = tag.ToLowerInvariant();
               if( lower.StartsWith( "link" ) && ( lower.Length == 4 || lower[4] == '=' ) ){
                  openLink = links.Count;
                  links.Add( new TMP_LinkInfo{ m_LinkID = TagValue( tag ), linkTextfirstCharacterIndex = parsed.Length } );
               } else if( lower == "/link" && openLink >= 0 ){
                  TMP_LinkInfo link = links[openLink];
                  link.linkTextLength = parsed.Length - link.linkTextfirstCharacterIndex;
                  links[openLink] = link;
                  openLink = -1;
               } else if( lower.StartsWith( "sprite" ) ){
                  // an inline sprite takes the place of one character
                  parsed.Append( '\u25A1' );
               } else if( lower == "br" ){
                  parsed.Append( '\n' );
               }
               i = end;
               continue;
            }
            parsed.Append( s[i] );
         }
         if( openLink >= 0 ){
            TMP_LinkInfo link = links[openLink];
            link.linkTextLength = parsed.Length - link.linkTextfirstCharacterIndex;
            links[openLink] = link;
         }
         m_ParsedText = parsed.ToString();
         characterCount = m_ParsedText.Length;
         characterInfo = new TMP_CharacterInfo[characterCount];
         for( int i = 0; i < characterCount; i++ ){
            char c = m_ParsedText[i];
            characterInfo[i] = new TMP_CharacterInfo{ isVisible = !char.IsWhiteSpace( c ) && !char.IsControl( c ), materialReferenceIndex = 0, vertexIndex = i * 4 };
         }
         Color32[] colors = new Color32[characterCount * 4];
         Color32 c32 = color;
         for( int i = 0; i < colors.Length; i++ ) colors[i] = c32;
         meshInfo = new[]{ new TMP_MeshInfo{ colors32 = colors } };
         linkInfo = links.ToArray();
         linkCount = linkInfo.Length;
      }

      // a rich text tag at start ("<b>", "</link>", "<sprite name=x>"): its text without the brackets
      static bool TryReadTag( string s, int start, out int end, out string tag ){
         end = s.IndexOf( '>', start + 1 );
         tag = null;
         if( end < 0 || end == start + 1 ) return false;
         tag = s.Substring( start + 1, end - start - 1 );
         char first = tag[0];
         return char.IsLetter( first ) || first == '/' || first == '#' || first == '=';
      }

      // the value of a tag: <link="id"> or <link=id> gives id
      static string TagValue( string tag ){
         int eq = tag.IndexOf( '=' );
         if( eq < 0 ) return "";
         return tag.Substring( eq + 1 ).Trim().Trim( '"', '\'' );
      }
   }

   public static class TMP_TextUtilities {
      // the index of the link under the position, or -1. Without fonts no character has a place on the
      // screen here, so no link is ever under the pointer.
      public static int FindIntersectingLink( TMP_Text text, Vector3 position, Camera camera ) => -1;
   }
}
