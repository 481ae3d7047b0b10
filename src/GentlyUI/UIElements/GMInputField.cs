/*
 * Wraps a TextMeshPro input field in a selectable element. The TMP_InputField handles typing and
 * focus, while this class forwards text, content type, limits, placeholder and alignment to it. At
 * initialization the field's submit event is routed to onSubmit. SetInteractable keeps the field's
 * interactable flag in step with the element's.
 */
using TMPro;
using UnityEngine;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// A text input: a selectable around the TMP_InputField of the element, which does the typing;
    /// this class sets its text, placeholder, limits and interactable state.
    /// </summary>
    public class GMInputField : GMSelectable
    {
        public enum InputType
        {
            Standard,
            IntegerNumber,
            DecimalNumber,
            Password
        }

        [SerializeField] private TMP_InputField inputField;

        TMP_InputField Field
        {
            get
            {
                // When none is assigned, the field is found lazily among the children, inactive
                // ones included. Every member except IsFocused assumes a field exists.
                if (inputField == null)
                {
                    inputField = GetComponentInChildren<TMP_InputField>(true);
                }
                return inputField;
            }
        }

        /// <summary>
        /// Invoked with the text that the field submits.
        /// </summary>
        public GMPooledEvent<string> onSubmit { get; } = new GMPooledEvent<string>();

        public string Text
        {
            get => Field.text;
            set => Field.text = value;
        }

        public bool IsFocused => Field != null && Field.isFocused;

        public void SetTextWithoutNotify(string text)
        {
            // Unlike the Text setter and ClearInputField, this does not raise the field's
            // onValueChanged.
            Field.SetTextWithoutNotify(text);
        }

        public void ClearInputField()
        {
            Field.text = string.Empty;
        }

        public void UnfocusInputField()
        {
            Field.DeactivateInputField();
        }

        public void SetCharacterLimit(int limit)
        {
            Field.characterLimit = limit;
        }

        public void SetCharacterValidation(TMP_InputField.CharacterValidation validation)
        {
            Field.characterValidation = validation;
        }

        public void SetInputType(InputType inputType)
        {
            // Each InputType maps to the TMP content type of the same name; any other value falls
            // back to Standard.
            switch (inputType)
            {
                case InputType.IntegerNumber:
                    Field.contentType = TMP_InputField.ContentType.IntegerNumber;
                    break;
                case InputType.DecimalNumber:
                    Field.contentType = TMP_InputField.ContentType.DecimalNumber;
                    break;
                case InputType.Password:
                    Field.contentType = TMP_InputField.ContentType.Password;
                    break;
                default:
                    Field.contentType = TMP_InputField.ContentType.Standard;
                    break;
            }
        }

        public void SetPlaceholderText(string placeholderText)
        {
            // Only a TextMeshPro placeholder takes the text; any other Graphic is left unchanged.
            if (Field.placeholder is TMP_Text placeholder)
            {
                placeholder.text = placeholderText;
            }
        }

        public void SetAlignment(TextAlignmentOptions alignment)
        {
            if (Field.textComponent != null)
            {
                Field.textComponent.alignment = alignment;
            }
            if (Field.placeholder is TMP_Text placeholder)
            {
                placeholder.alignment = alignment;
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The route is wired once at initialization, so listeners added to onSubmit later
            // still receive every submitted text.
            Field.onSubmit.AddListener(onSubmit.Invoke);
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            // Runs after the base reset has restored the interactable state and the visuals.
            onSubmit.TakeBackListeners();
        }

        public override void SetInteractable(bool interactable, bool forced = false, bool doHighlightTransition = true)
        {
            base.SetInteractable(interactable, forced, doHighlightTransition);
            if (Field != null)
            {
                // Set even when the base returned early because the state was unchanged, so the
                // field follows every call.
                Field.interactable = interactable;
            }
        }
    }
}
