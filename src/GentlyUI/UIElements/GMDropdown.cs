/*
 * Lets the user pick one entry from a list of options and keeps its index in value. SetOptions and
 * SetValue clamp that index to the list, and RefreshShownValue draws the chosen option on the
 * element itself. A left click toggles between Expand, which fills optionContainer with one button
 * per option, and Collapse, which only hides the container. Each button's callback runs
 * SelectOption, which collapses the list and then selects with notification.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// A selection from a list of options. It shows the text and icon of the selected option; a
    /// click opens the option list (a button per option, spawned from optionTemplate into
    /// optionContainer), and choosing an option selects it and invokes OnValueChanged.
    /// </summary>
    public class GMDropdown : GMSelectableStyled
    {
        /// <summary>
        /// The constructor taking a label and data leaves Icon null. SetLabel and SetData change an
        /// option in place, and the change shows only after RefreshShownValue or the next Expand.
        /// </summary>
        public class DropdownOptionData
        {
            public string Label { get; private set; }
            public Sprite Icon { get; private set; }
            public object Data { get; private set; }

            public DropdownOptionData(string label, object data)
            {
                Label = label;
                Data = data;
            }

            public DropdownOptionData(string label, Sprite icon = null, object data = null)
            {
                Label = label;
                Icon = icon;
                Data = data;
            }

            public void SetLabel(string label)
            {
                Label = label;
            }

            public void SetData(object data)
            {
                Data = data;
            }
        }

        [SerializeField] private RectTransform optionContainer;
        [SerializeField] private GMButton optionTemplate;

        public UnityEvent<int> OnValueChanged = new UnityEvent<int>();

        List<DropdownOptionData> options = new List<DropdownOptionData>();
        readonly List<GMButton> optionButtons = new List<GMButton>();
        int value;
        bool expanded;

        public List<DropdownOptionData> Options => options;
        public int Value => value;
        public bool IsInteractable => Interactable;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Hiding the template keeps it out of the list, since only its clones are activated in
            // Expand; hiding the container makes the list start closed.
            if (optionTemplate != null)
            {
                optionTemplate.gameObject.SetActive(false);
            }
            if (optionContainer != null)
            {
                optionContainer.gameObject.SetActive(false);
            }
        }

        public void SetOptions(List<DropdownOptionData> options)
        {
            // The given list is kept by reference, so later edits to it change Options directly.
            // This path never invokes OnValueChanged, even when the clamp moves the value:
            // replacing 5 options (value 4) with 2 options leaves value 1.
            this.options = options ?? new List<DropdownOptionData>();
            if (expanded)
            {
                Collapse();
            }
            value = Mathf.Clamp(value, 0, Mathf.Max(0, this.options.Count - 1));
            RefreshShownValue();
        }

        /// <summary>
        /// Selects an option without invoking OnValueChanged.
        /// </summary>
        public void SetDefaultValue(int index)
        {
            SetValue(index, false);
        }

        /// <summary>
        /// Selects an option; notify invokes OnValueChanged when the selection changed.
        /// </summary>
        public void SetValue(int index, bool notify)
        {
            // Out-of-range indices go to the nearest option, and an empty list always gives 0.
            // With 5 options, SetValue(9, true) selects 4 and notifies with 4; selecting the index
            // already held refreshes the label but notifies nothing.
            int clamped = options.Count == 0 ? 0 : Mathf.Clamp(index, 0, options.Count - 1);
            bool changed = clamped != value;
            value = clamped;
            RefreshShownValue();

            if (notify && changed)
            {
                OnValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Shows the text and icon of the selected option.
        /// </summary>
        public void RefreshShownValue()
        {
            // This also covers the empty list, where value is 0 but no option exists: the label is
            // cleared and the icon hidden.
            if (options.Count == 0 || value < 0 || value >= options.Count)
            {
                SetLabel(string.Empty);
                ToggleIconOutput(false);
                return;
            }

            DropdownOptionData option = options[value];
            SetLabel(option.Label ?? string.Empty);
            ToggleIconOutput(option.Icon != null);
            if (option.Icon != null)
            {
                SetIcon(option.Icon);
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            if (!Interactable || eventData.button != PointerEventData.InputButton.Left)
                return;

            if (expanded)
            {
                Collapse();
            }
            else
            {
                Expand();
            }
        }

        public override void SetInteractable(bool interactable, bool forced = false, bool doHighlightTransition = true)
        {
            base.SetInteractable(interactable, forced, doHighlightTransition);
            // An open list is closed when the dropdown is disabled, so no option can be picked
            // while it is not interactable.
            if (!interactable && expanded)
            {
                Collapse();
            }
        }

        void Expand()
        {
            // Without a container or a template nothing opens and expanded stays false.
            if (optionContainer == null || optionTemplate == null)
                return;

            expanded = true;
            optionContainer.gameObject.SetActive(true);

            for (int i = 0; i < options.Count; i++)
            {
                GMButton button;
                // Buttons are reused by position and cloned only when the list is longer than any
                // shown before. None is ever destroyed; the loop below hides the extras.
                if (i < optionButtons.Count)
                {
                    button = optionButtons[i];
                }
                else
                {
                    button = Instantiate(optionTemplate, optionContainer, false);
                    optionButtons.Add(button);
                }

                button.gameObject.SetActive(true);
                button.SetLabel(options[i].Label ?? string.Empty);
                button.ToggleIconOutput(options[i].Icon != null);
                if (options[i].Icon != null)
                {
                    button.SetIcon(options[i].Icon);
                }

                // The copy gives each callback its own index; otherwise the lambda would capture
                // the single loop variable i and see its final value.
                int index = i;
                button.SetClickCallback(() => SelectOption(index));
            }

            for (int i = options.Count; i < optionButtons.Count; i++)
            {
                optionButtons[i].gameObject.SetActive(false);
            }
        }

        void Collapse()
        {
            expanded = false;
            if (optionContainer != null)
            {
                optionContainer.gameObject.SetActive(false);
            }
        }

        void SelectOption(int index)
        {
            // Closing before SetValue means OnValueChanged listeners already see the list closed.
            Collapse();
            SetValue(index, true);
        }

        public override void ResetPooledUI()
        {
            // Closes the list before the base reset, so a pooled dropdown comes back closed.
            Collapse();
            base.ResetPooledUI();
        }
    }
}
