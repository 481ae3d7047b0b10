/*
 * Pairs a text input with a button for session entry. Setup replaces the submit listener, fills in
 * the default text and placeholder, and assigns the button's click callback and named icon.
 */
using GentlyUI.Core;
using GentlyUI.UIElements;
using UnityEngine.Events;

namespace UserInterface
{
    public class UISessionInput : UIBaseEZ2
    {
        [UnityEngine.SerializeField] private UIButton button = null;
        [UnityEngine.SerializeField] private GMInputField textField = null;


        public void Setup(
            UnityAction buttonClicked, 
            UnityAction<string> textSubmit, 
            string defaultValue, 
            string icon,
            string placeholderText)
        {

            // Removing the old listeners first keeps a reused input from invoking the submit
            // handlers of earlier setups.
            textField.onSubmit.RemoveAllListeners();
            textField.onSubmit.AddListener(textSubmit);
            textField.SetTextWithoutNotify(defaultValue);
            textField.SetPlaceholderText(placeholderText);

            button.SetClickCallback(buttonClicked);
            button.SetIcon(UIData.UIIcons.GetIconSprite(icon));
        }

        public void SetText(string value) => textField.Text = value;

        public void SetCharacterLimit(int limit) => textField.SetCharacterLimit(limit);
    }
}
