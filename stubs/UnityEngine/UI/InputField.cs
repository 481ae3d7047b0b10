// Stand-in for Unity's UI package (UnityEngine.UI): InputField and Dropdown. A selected input field takes
// the characters typed on the keyboard (its text input, see Keyboard.onTextInput): each is checked against
// the field's validation and character limit, backspace deletes, enter submits and ends the edit. A dropdown
// keeps its options and value; a click opens a list of its options, and clicking one chooses it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace UnityEngine.UI {
   // the typing rules that InputField and TMP_InputField share
   internal static class TextInputRules {
      internal enum Rule { None, Digit, Integer, Decimal, Alphanumeric, Name, EmailAddress }

      // the character as the rule lets it into text at pos, or '\0' when it is refused
      static char Validate( Rule rule, string text, int pos, char ch ){
         switch( rule ){
            case Rule.Digit:
               return ch >= '0' && ch <= '9' ? ch : '\0';
            case Rule.Integer:
               if( ch >= '0' && ch <= '9' ) return ch;
               return ch == '-' && pos == 0 && !text.Contains( "-" ) ? ch : '\0';
            case Rule.Decimal:
               if( ch >= '0' && ch <= '9' ) return ch;
               if( ch == '-' && pos == 0 && !text.Contains( "-" ) ) return ch;
               return ( ch == '.' || ch == ',' ) && !text.Contains( "." ) && !text.Contains( "," ) ? ch : '\0';
            case Rule.Alphanumeric:
               // Any Unicode letter or digit passes here; the libraries' alphanumeric check takes
               // only the ASCII letters and digits.
               return char.IsLetterOrDigit( ch ) ? ch : '\0';
            case Rule.Name:
               // letters, spaces, apostrophes and hyphens; a word starts upper case
               if( char.IsLetter( ch ) ){
                  bool wordStart = pos == 0 || text[pos - 1] == ' ';
                  return wordStart ? char.ToUpperInvariant( ch ) : char.ToLowerInvariant( ch );
               }
               if( ch == ' ' ) return pos > 0 && text[pos - 1] != ' ' ? ch : '\0';
               return ( ch == '\'' || ch == '-' ) && pos > 0 ? ch : '\0';
            case Rule.EmailAddress:
               if( char.IsLetterOrDigit( ch ) ) return ch;
               if( ch == '@' ) return text.IndexOf( '@' ) < 0 ? ch : '\0';
               // A dot may follow another dot here; the libraries refuse two in a row.
               return "!#$%&'*+-/=?^_`{|}~.".IndexOf( ch ) >= 0 ? ch : '\0';
            default:
               return char.IsControl( ch ) ? '\0' : ch;
         }
      }

      // the field's text after one typed character; true when the character submits (enter on a single line)
      internal static bool Type( ref string text, char ch, Rule rule, int characterLimit, bool multiLine ){
         // Characters always go at the end and backspace takes the last one, as though the caret
         // never left the end; both libraries edit at a caret that arrow keys and clicks move, so
         // here a minus passes the Integer and Decimal checks only into empty text.
         if( ch == '\b' ){
            if( text.Length > 0 ) text = text.Substring( 0, text.Length - 1 );
            return false;
         }
         if( ch == '\n' || ch == '\r' ){
            if( !multiLine ) return true;
            if( characterLimit <= 0 || text.Length < characterLimit ) text += '\n';
            return false;
         }
         if( characterLimit > 0 && text.Length >= characterLimit ) return false;
         char accepted = Validate( rule, text, text.Length, ch );
         if( accepted != '\0' ) text += accepted;
         return false;
      }
   }

   public class InputField : Selectable {
      public enum CharacterValidation { None = 0, Integer = 1, Decimal = 2, Alphanumeric = 3, Name = 4, EmailAddress = 5 }
      public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

      [Serializable] public class SubmitEvent : UnityEvent<string> { }
      [Serializable] public class OnChangeEvent : UnityEvent<string> { }

      [SerializeField] protected Text m_TextComponent;
      [SerializeField] protected Graphic m_Placeholder;
      [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
      [SerializeField] LineType m_LineType = LineType.SingleLine;
      [SerializeField] int m_CharacterLimit;
      [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
      [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
      [SerializeField] protected string m_Text = "";
      [NonSerialized] bool m_Focused;

      public string text {
         get => m_Text;
         set => SetText( value, true );
      }

      public void SetTextWithoutNotify( string input ) => SetText( input, false );

      public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
      public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
      public CharacterValidation characterValidation { get => m_CharacterValidation; set => m_CharacterValidation = value; }
      public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max( 0, value ); SetText( m_Text, true ); } }
      public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
      public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
      public bool isFocused => m_Focused;

      void SetText( string value, bool sendCallback ){
         // Text set from code is only cut to the character limit here; Unity's InputField also
         // takes newlines and tabs out of a single-line field and passes each character through
         // the validation.
         value ??= "";
         if( m_CharacterLimit > 0 && value.Length > m_CharacterLimit ) value = value.Substring( 0, m_CharacterLimit );
         if( value == m_Text ) return;
         m_Text = value;
         UpdateLabel();
         if( sendCallback ) m_OnValueChanged.Invoke( m_Text );
      }

      // the shown text, and the placeholder while the text is empty
      void UpdateLabel(){
         if( m_TextComponent != null ) m_TextComponent.text = m_Text;
         if( m_Placeholder != null ) m_Placeholder.enabled = string.IsNullOrEmpty( m_Text );
      }

      public void ActivateInputField(){
         if( m_Focused || !IsActive() || !IsInteractable() ) return;
         // The field takes focus at once here; Unity's InputField activates it on its next
         // LateUpdate, so isFocused stays false until then.
         m_Focused = true;
         Keyboard.current.onTextInput += OnTextInput;
      }

      public void DeactivateInputField(){
         if( !m_Focused ) return;
         m_Focused = false;
         Keyboard.current.onTextInput -= OnTextInput;
         m_OnEndEdit.Invoke( m_Text );
      }

      void OnTextInput( char ch ){
         if( !m_Focused || !IsInteractable() ) return;
         string t = m_Text;
         if( TextInputRules.Type( ref t, ch, Rule( m_CharacterValidation ), m_CharacterLimit, m_LineType == LineType.MultiLineNewline ) ){
            DeactivateInputField();
            if( EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject ) EventSystem.current.SetSelectedGameObject( null );
            return;
         }
         SetText( t, true );
      }

      static TextInputRules.Rule Rule( CharacterValidation v ){
         switch( v ){
            case CharacterValidation.Integer: return TextInputRules.Rule.Integer;
            case CharacterValidation.Decimal: return TextInputRules.Rule.Decimal;
            case CharacterValidation.Alphanumeric: return TextInputRules.Rule.Alphanumeric;
            case CharacterValidation.Name: return TextInputRules.Rule.Name;
            case CharacterValidation.EmailAddress: return TextInputRules.Rule.EmailAddress;
            default: return TextInputRules.Rule.None;
         }
      }

      protected override void OnEnable(){
         base.OnEnable();
         UpdateLabel();
      }

      protected override void OnDisable(){
         DeactivateInputField();
         base.OnDisable();
      }

      public override void OnSelect( BaseEventData eventData ){
         base.OnSelect( eventData );
         ActivateInputField();
      }

      public override void OnDeselect( BaseEventData eventData ){
         DeactivateInputField();
         base.OnDeselect( eventData );
      }
   }

   public class Dropdown : Selectable, IPointerClickHandler {
      [Serializable]
      public class OptionData {
         [SerializeField] string m_Text;
         [SerializeField] Sprite m_Image;

         public OptionData(){ }
         public OptionData( string text ){ m_Text = text; }
         public OptionData( Sprite image ){ m_Image = image; }
         public OptionData( string text, Sprite image ){ m_Text = text; m_Image = image; }

         public string text { get => m_Text; set => m_Text = value; }
         public Sprite image { get => m_Image; set => m_Image = value; }
      }

      [Serializable] public class DropdownEvent : UnityEvent<int> { }

      [SerializeField] Text m_CaptionText;
      [SerializeField] Image m_CaptionImage;
      [SerializeField] List<OptionData> m_Options = new List<OptionData>();
      [SerializeField] int m_Value;
      [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
      [NonSerialized] GameObject m_List;

      public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

      public List<OptionData> options {
         get => m_Options;
         set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); }
      }

      public int value {
         get => m_Value;
         set => Set( value, true );
      }

      public void SetValueWithoutNotify( int input ) => Set( input, false );

      void Set( int input, bool sendCallback ){
         int v = m_Options.Count == 0 ? 0 : Mathf.Clamp( input, 0, m_Options.Count - 1 );
         if( v == m_Value ) return;
         m_Value = v;
         RefreshShownValue();
         if( sendCallback ) m_OnValueChanged.Invoke( m_Value );
      }

      // the caption shows the chosen option
      public void RefreshShownValue(){
         OptionData data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
         if( m_CaptionText != null ) m_CaptionText.text = data?.text ?? "";
         if( m_CaptionImage != null ){
            m_CaptionImage.sprite = data?.image;
            m_CaptionImage.enabled = data?.image != null;
         }
      }

      public virtual void OnPointerClick( PointerEventData eventData ){
         if( eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable() ) return;
         if( m_List != null ) Hide(); else Show();
      }

      // the list of options: a toggle per option (on for the chosen one); clicking one chooses it
      public void Show(){
         if( m_List != null || !IsActive() || !IsInteractable() ) return;
         // The list is built in code with one bare toggle per option; Unity clones the dropdown's
         // template and puts a blocker under the list that closes it on a click elsewhere.
         m_List = DropdownList.Create( transform, m_Options.Count, m_Value, i => m_Options[i].text, ( label, text ) => {
            Text t = label.AddComponent<Text>();
            t.text = text;
         }, i => {
            Hide();
            value = i;
         } );
      }

      public void Hide(){
         if( m_List == null ) return;
         // The list goes at once here; Unity fades it out briefly before destroying it.
         Destroy( m_List );
         m_List = null;
      }

      protected override void OnDisable(){
         Hide();
         base.OnDisable();
      }
   }

   // builds the open list of a dropdown
   internal static class DropdownList {
      internal static GameObject Create( Transform dropdown, int count, int selected, Func<int, string> text, Action<GameObject, string> addLabel, Action<int> choose ){
         GameObject list = new GameObject( "Dropdown List" );
         list.AddComponent<RectTransform>();
         list.transform.SetParent( dropdown, false );
         for( int i = 0; i < count; i++ ){
            int index = i;
            GameObject item = new GameObject( "Item " + i + ": " + text( i ) );
            item.AddComponent<RectTransform>();
            item.transform.SetParent( list.transform, false );
            Toggle toggle = item.AddComponent<Toggle>();
            toggle.SetIsOnWithoutNotify( i == selected );
            GameObject label = new GameObject( "Item Label" );
            label.AddComponent<RectTransform>();
            label.transform.SetParent( item.transform, false );
            addLabel( label, text( i ) );
            toggle.onValueChanged.AddListener( _ => choose( index ) );
         }
         return list;
      }
   }
}
