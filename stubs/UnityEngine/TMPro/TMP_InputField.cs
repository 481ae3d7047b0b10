// Stand-in for the TextMesh Pro package (TMPro): TMP_InputField and TMP_Dropdown. A selected input field takes
// the characters typed on the keyboard (its text input, see Keyboard.onTextInput): each is checked against the
// content type's validation and the character limit, backspace deletes, enter submits (onSubmit) and ends the
// edit (onEndEdit); focusing a field selects its whole text (onFocusSelectAll), so what is typed first replaces it.
// A dropdown keeps its options and value; a click opens a list of its options, and clicking one chooses it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TMPro {
   public class TMP_InputField : Selectable {
      public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
      public enum CharacterValidation { None = 0, Digit = 1, Integer = 2, Decimal = 3, Alphanumeric = 4, Name = 5, Regex = 6, EmailAddress = 7, CustomValidator = 8 }
      public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

      [Serializable] public class SubmitEvent : UnityEvent<string> { }
      [Serializable] public class OnChangeEvent : UnityEvent<string> { }

      [SerializeField] protected TMP_Text m_TextComponent;
      [SerializeField] protected Graphic m_Placeholder;
      [SerializeField] ContentType m_ContentType = ContentType.Standard;
      [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
      [SerializeField] LineType m_LineType = LineType.SingleLine;
      [SerializeField] int m_CharacterLimit;
      [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
      [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
      [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
      [SerializeField] protected string m_Text = "";
      [SerializeField] bool m_OnFocusSelectAll = true;
      [NonSerialized] bool m_Focused;
      [NonSerialized] bool m_AllSelected;

      public string text {
         get => m_Text;
         set => SetText( value, true );
      }

      public void SetTextWithoutNotify( string input ) => SetText( input, false );

      public TMP_Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
      public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
      public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
      public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
      public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
      public bool isFocused => m_Focused;

      public int characterLimit {
         get => m_CharacterLimit;
         set { m_CharacterLimit = Math.Max( 0, value ); SetText( m_Text, true ); }
      }

      // setting a validation makes the content type custom
      public CharacterValidation characterValidation {
         get => m_CharacterValidation;
         set {
            if( m_CharacterValidation == value ) return;
            m_CharacterValidation = value;
            m_ContentType = ContentType.Custom;
         }
      }

      // a content type sets its validation (a password is shown as asterisks)
      public ContentType contentType {
         get => m_ContentType;
         // TextMesh Pro also makes every content type but Standard, Autocorrected and Custom
         // single-line and sets the input and keyboard types; here the content type changes only
         // the validation and the shown text.
         set {
            m_ContentType = value;
            switch( value ){
               case ContentType.Standard:
               case ContentType.Autocorrected:
               case ContentType.Password:
                  m_CharacterValidation = CharacterValidation.None;
                  break;
               case ContentType.IntegerNumber: m_CharacterValidation = CharacterValidation.Integer; break;
               case ContentType.DecimalNumber: m_CharacterValidation = CharacterValidation.Decimal; break;
               case ContentType.Alphanumeric: m_CharacterValidation = CharacterValidation.Alphanumeric; break;
               case ContentType.Name: m_CharacterValidation = CharacterValidation.Name; break;
               case ContentType.EmailAddress: m_CharacterValidation = CharacterValidation.EmailAddress; break;
               case ContentType.Pin: m_CharacterValidation = CharacterValidation.Digit; break;
            }
            UpdateLabel();
         }
      }

      /// <summary>
      /// Text set from code is only cut to the character limit here; TextMesh Pro also takes
      /// newlines and tabs out of a single-line field and passes each character through the
      /// validation.
      /// </summary>
      void SetText( string value, bool sendCallback ){
         value ??= "";
         if( m_CharacterLimit > 0 && value.Length > m_CharacterLimit ) value = value.Substring( 0, m_CharacterLimit );
         if( value == m_Text ) return;
         m_Text = value;
         UpdateLabel();
         if( sendCallback ) m_OnValueChanged.Invoke( m_Text );
      }

      // the shown text, and the placeholder while the text is empty
      void UpdateLabel(){
         if( m_TextComponent != null ) m_TextComponent.text = m_ContentType == ContentType.Password ? new string( '*', m_Text.Length ) : m_Text;
         if( m_Placeholder != null ) m_Placeholder.enabled = string.IsNullOrEmpty( m_Text );
      }

      public void ActivateInputField(){
         if( m_Focused || !IsActive() || !IsInteractable() ) return;
         // The field takes focus at once here; TextMesh Pro activates it on its next LateUpdate,
         // so isFocused stays false until then.
         m_Focused = true;
         m_AllSelected = m_OnFocusSelectAll && m_Text.Length > 0;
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
         // the selected text goes with the first character typed (enter submits it as it is)
         if( m_AllSelected && ch != '\n' && ch != '\r' ) t = "";
         m_AllSelected = false;
         if( TextInputRules.Type( ref t, ch, Rule( m_CharacterValidation ), m_CharacterLimit, m_LineType == LineType.MultiLineNewline ) ){
            m_OnSubmit.Invoke( m_Text );
            DeactivateInputField();
            if( EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject ) EventSystem.current.SetSelectedGameObject( null );
            return;
         }
         SetText( t, true );
      }

      static TextInputRules.Rule Rule( CharacterValidation v ){
         switch( v ){
            case CharacterValidation.Digit: return TextInputRules.Rule.Digit;
            case CharacterValidation.Integer: return TextInputRules.Rule.Integer;
            case CharacterValidation.Decimal: return TextInputRules.Rule.Decimal;
            case CharacterValidation.Alphanumeric: return TextInputRules.Rule.Alphanumeric;
            case CharacterValidation.Name: return TextInputRules.Rule.Name;
            case CharacterValidation.EmailAddress: return TextInputRules.Rule.EmailAddress;
            // Regex and CustomValidator get no check here, where TextMesh Pro tests each character
            // against the field's regular expression or validator.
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

   public class TMP_Dropdown : Selectable, IPointerClickHandler {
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

      [SerializeField] TMP_Text m_CaptionText;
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
         // The list is built in code with one bare toggle per option; TextMesh Pro clones the
         // dropdown's template and puts a blocker under the list that closes it on a click
         // elsewhere.
         m_List = DropdownList.Create( transform, m_Options.Count, m_Value, i => m_Options[i].text, ( label, text ) => {
            TextMeshProUGUI t = label.AddComponent<TextMeshProUGUI>();
            t.text = text;
         }, i => {
            Hide();
            value = i;
         } );
      }

      public void Hide(){
         if( m_List == null ) return;
         // The list goes at once here; TextMesh Pro fades it out briefly before destroying it.
         Destroy( m_List );
         m_List = null;
      }

      protected override void OnDisable(){
         Hide();
         base.OnDisable();
      }
   }
}
