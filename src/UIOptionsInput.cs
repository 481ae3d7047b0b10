/*
 * An options-menu row wrapping a GMInputField: Setup labels it, sets character validation,
 * registers the submit callback and shows a localized placeholder.
 */
using GentlyUI.UIElements;
using TMPro;
using UnityEngine.Events;
using GMInputField = GentlyUI.UIElements.GMInputField;

public class UIOptionsInput : UIOptionsInteractableBase<GMInputField>
{
    public override bool IsMainInteractable => item.Interactable;

    /// <summary>
    /// Kept so that Cleanup removes the same delegate Setup added.
    /// </summary>
    UnityAction<string> onSubmit;

    public void SetActive(bool active = false)
    {
        ToggleUI(active);
    }

    public void Setup(int locaHash, UnityAction<string> onSubmit, int placeHolderHash, TMP_InputField.CharacterValidation validation =TMP_InputField.CharacterValidation.Name , float width = -1.0f)
    {
        base.Setup(locaHash, width);

        item.SetCharacterValidation(validation);

        this.onSubmit = onSubmit;
        item.onSubmit.AddListener(onSubmit);
        // For this input the default value is placeholder text, looked up from placeHolderHash.
        SetDefaultValue(placeHolderHash);
    }

    public override void Cleanup()
    {
        item.onSubmit.RemoveListener(onSubmit);
    }

    public override void SetMainInteractable(bool interactable, bool force = false)
    {
        item.SetInteractable(interactable, force);
    }

    public override void SetDefaultValue(int placeholderLocaHash)
    {
        item.SetPlaceholderText(localizationService.GetLocalization(placeholderLocaHash));
    }

    public override void SetDefaultValue(bool defaultValue = false)
    {
        // Shows "True" or "False" as the placeholder, from bool.ToString.
        item.SetPlaceholderText(defaultValue.ToString());
    }

    public void SetText(string text)
    {
        item.SetTextWithoutNotify(text);
    }
}
