/*
 * Displays one rebindable control as a label with a main and an optional alternative binding
 * button. Setup looks up the binding data for an identifier, reads the action's bindings at the
 * stored indices, and lets each button be used only for keyboard paths, with a warning when the
 * service reports a duplicate. Clicking a button asks the service to start rebinding that exact
 * binding index. While the item is enabled, every mapping change reruns Setup with the stored
 * identifier, so labels and warnings follow the new bindings.
 */
using GentlyUI.Core;
using GentlyUI.UIElements;
using Framework.Services;
using Service.ControlMapping;
using System.Text.RegularExpressions;

namespace UserInterface
{
    public class UIControlMappingItem : UIBaseEZ2
    {
        [InjectService]
        private IControlMappingService controlMappingService;

        public UITextComponent label;
        public GMButton mainBindingButton, alternativeBindingButton;

        private Service.ControlMapping.BindingData bindingData;
        private UnityEngine.InputSystem.InputBinding mainBinding, altBinding;

        /// <summary>
        /// Identifier from the last Setup call, reused by OnControlsUpdated to redraw the same
        /// entry after a mapping change.
        /// </summary>
        private string bindingIdentifier;

        #region Base
        protected override void OnInitialize()
        {
            base.OnInitialize();

            mainBindingButton.OnClick.AddListener(StartMainRebinding);
            alternativeBindingButton.OnClick.AddListener(StartAlternativeRebinding);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Subscribed here and removed in OnDisable, so only enabled items redraw and each
            // enable adds exactly one handler.
            controlMappingService.OnControlMappingChanged += OnControlsUpdated;
        }

        protected override void OnDisable()
        {
            controlMappingService.OnControlMappingChanged -= OnControlsUpdated;



            base.OnDisable();
        }

        private void OnControlsUpdated()
        {
            Setup(bindingIdentifier);
        }
        #endregion Base

        public void Setup(string bindingIdentifier)
        {
            this.bindingIdentifier = bindingIdentifier;

            label.SetText(ControlMappingServiceImpl.Settings.GetLocalizedBindingLabel(bindingIdentifier));
            bindingData = controlMappingService.GetBindingDataForIdentifier(bindingIdentifier);

            // BindingIndices holds positions inside Action.bindings; entry 0 is the main binding
            // and entry 1, if present, the alternative.
            mainBinding = bindingData.Action.bindings[bindingData.BindingIndices[0]];
            // Only paths containing "Keyboard" can be rebound here; any other binding is shown but
            // not clickable.
            mainBindingButton.SetInteractable(mainBinding.path.Contains("Keyboard"));
            // The duplicate check uses effectivePath, which includes any override, and is only
            // made for interactable buttons, so non-keyboard bindings never show the warning.
            mainBindingButton.ToggleWarning(mainBindingButton.Interactable && controlMappingService.HasDuplicate(mainBinding.effectivePath));
            // With a single binding index the alternative button is hidden, because there is
            // nothing at index 1 to display.
            if (bindingData.BindingIndices.Count > 1)
            {
                altBinding = bindingData.Action.bindings[bindingData.BindingIndices[1]];
                alternativeBindingButton.SetInteractable(altBinding.path.Contains("Keyboard"), false);
                alternativeBindingButton.ToggleWarning(alternativeBindingButton.Interactable && controlMappingService.HasDuplicate(altBinding.effectivePath));
                alternativeBindingButton.gameObject.SetActive(true);
            }
            else
            {
                alternativeBindingButton.gameObject.SetActive(false);
            }

            UpdateButtonLabels();
        }

        private void StartMainRebinding()
        {
            controlMappingService.StartRebinding(bindingData.Action, bindingData.BindingIndices[0]);
        }

        private void StartAlternativeRebinding()
        {
            controlMappingService.StartRebinding(bindingData.Action, bindingData.BindingIndices[1]);
        }

        private void UpdateButtonLabels()
        {
            string mainString = ControlMappingServiceImpl.Settings.GetLocalizedBinding(mainBinding);
            string altString = ControlMappingServiceImpl.Settings.GetLocalizedBinding(altBinding);

            // Regex.Unescape turns escape sequences in the localized text, such as a backslash
            // followed by n, into real characters before they reach the button labels.
            mainString = Regex.Unescape(mainString);
            altString = Regex.Unescape(altString);

            mainBindingButton.SetLabel(mainString);
            alternativeBindingButton.SetLabel(altString);
        }
    }
}
