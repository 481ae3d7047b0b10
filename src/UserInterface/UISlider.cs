/*
 * Slider with optional step buttons and a keyboard input field. Range changes reset the field's
 * character limit, step buttons move the value by 1 and disable themselves at the bounds, and
 * submitted text sets the value. Only one value-changed callback is tracked at a time, so it can
 * be swapped or removed on reset.
 */
using GentlyUI;
using GentlyUI.UIElements;
using UnityEngine;
using UnityEngine.Events;

namespace UserInterface
{
    public class UISlider : GMSlider
    {
        [SerializeField] private UIButton increaseButton;
        [SerializeField] private UIButton decreaseButton;

        [SerializeField] 
        [Space]
        [Tooltip("An optional input field that is used as value output as well as input via keyboard when assigned.")]
        private GMInputField inputField;

        private UnityAction<float> currentCallback;

        protected override float MinValue
        {
            get => base.MinValue;
            set
            {
                minValue = value;
                UpdateInputField();
            }
        }

        protected override float MaxValue
        {
            get => base.MaxValue;
            set
            {
                base.MaxValue = value;
                UpdateInputField();
            }
        }
        
        public float GetMaxValue()
        {
            return MaxValue;
        }

        /// <summary>
        /// Interactability also applies to both step buttons; UpdateVisuals can still disable one
        /// of them at a bound.
        /// </summary>
        public override bool Interactable
        {
            get => base.Interactable;
            set
            {
                base.Interactable = value;
                increaseButton?.SetInteractable(value);
                decreaseButton?.SetInteractable(value);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            increaseButton?.OnClick.AddListener(() => IncrementValue(1));
            decreaseButton?.OnClick.AddListener(() => IncrementValue(-1));

            if (inputField != null)
            {
                inputField.onSubmit.AddListener(OnInputSubmit);
            }
        }

        /// <summary>
        /// Non-integer text such as "12.5" or "abc" is rejected by restoring the field to the
        /// current value.
        /// </summary>
        private void OnInputSubmit(string input)
        {
            if (int.TryParse(input, out int value))
            {
                Value = value;
            }
            else
            {
                inputField.SetTextWithoutNotify(Value.ToString());
            }
        }

        /// <summary>
        /// The character limit is the length of the longer bound's text, sign included: min -1000
        /// and max 50 give 5, and min 0 and max 250 give 3.
        /// </summary>
        private void UpdateInputField()
        {
            if (inputField == null)
            {
                return;
            }

            int maxLengthMax = Mathf.Abs(MaxValue.ToString().Length);
            int maxLengthMin = Mathf.Max(Mathf.Abs(MinValue.ToString().Length), maxLengthMax);
            
            inputField.SetCharacterLimit(maxLengthMin);
        }

        private void IncrementValue(int direction)
        {
            Value += direction;
        }

        /// <summary>
        /// Buttons are updated only in play mode: increase is disabled at the maximum and decrease
        /// at the minimum.
        /// </summary>
        protected override void UpdateVisuals()
        {
            base.UpdateVisuals();
            if (Application.isPlaying)
            {
                increaseButton?.SetInteractable(Value < MaxValue);
                decreaseButton?.SetInteractable(Value > MinValue);
            }
        }
        
        /// <summary>
        /// Replaces the previous callback instead of adding another, so repeated calls leave one
        /// listener.
        /// </summary>
        public void SetValueChangedCallback(UnityAction<float> callback)
        {
            ResetCurrentCallback();
            OnValueChanged.AddListener(callback);
            currentCallback = callback;
        }

        private void ResetCurrentCallback()
        {
            if (currentCallback != null)
            {
                OnValueChanged.RemoveListener(currentCallback);
                currentCallback = null;
            }
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            ResetCurrentCallback();
        }

        /// <summary>
        /// With an input field, the value is written there without raising its events; the base
        /// output is used only without one.
        /// </summary>
        protected override void OutputValue(float value)
        {
            if (inputField != null)
            {
                inputField.SetTextWithoutNotify(value.ToString());
            }
            else
            {
                base.OutputValue(value);
            }
        }
    }
}
