/*
 * Holds a float between minValue and maxValue and shows it with a fill image, a handle anchored
 * along the width and a text output. Every way of changing the value goes through SetValue: the
 * range setters, the initial-value methods and pointer input. SetValue clamps, optionally rounds,
 * and updates the visuals and output. It notifies only when the value really changed and the
 * callback is allowed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// A value between MinValue and MaxValue (whole numbers if set), with an optional label and icon. Pressing or dragging on it
    /// while interactable sets the value from the pointer position; every change invokes
    /// OnValueChanged, fills the fill image and writes the value to the value output.
    /// </summary>
    public class GMSlider : GMSelectableStyled, IDragHandler
    {
        [SerializeField] protected float minValue = 0f;
        [SerializeField] protected float maxValue = 1f;
        [SerializeField] protected bool wholeNumbers;
        [SerializeField] private float value;
        [SerializeField] private GMImageComponent fillOutput;
        [SerializeField] private RectTransform handle;
        [SerializeField] private GMTextComponent valueOutput;

        public UnityEvent<float> OnValueChanged = new UnityEvent<float>();

        protected virtual float MinValue
        {
            get => minValue;
            set
            {
                // Changing a bound reclamps the current value at once without invoking
                // OnValueChanged.
                minValue = value;
                SetValue(this.value, false);
            }
        }

        protected virtual float MaxValue
        {
            get => maxValue;
            set
            {
                maxValue = value;
                SetValue(this.value, false);
            }
        }

        public float Value
        {
            get => value;
            set => SetValue(value, true);
        }

        /// <summary>
        /// Equal bounds give 0 instead of dividing by zero. A reversed range still works: min 10,
        /// max 0 and value 2.5 give 0.75.
        /// </summary>
        public float NormalizedValue => Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value);

        protected override void OnInitialize()
        {
            base.OnInitialize();
            UpdateVisuals();
            OutputValue(value);
        }

        /// <summary>
        /// Sets range and value without invoking OnValueChanged.
        /// </summary>
        public virtual void SetInitialValue(float value, float minValue, float maxValue, bool wholeNumbers = false)
        {
            this.wholeNumbers = wholeNumbers;
            // The range is written before SetValue, so the value is clamped against the new bounds
            // rather than the old ones.
            this.minValue = minValue;
            this.maxValue = maxValue;
            SetValue(value, false);
        }

        /// <summary>
        /// Sets the value without invoking OnValueChanged.
        /// </summary>
        public void SetInitialValue(float value)
        {
            SetValue(value, false);
        }

        protected void SetValue(float newValue, bool sendCallback)
        {
            // Taking the min and max of the bounds lets the range be given in either order.
            float low = Mathf.Min(minValue, maxValue);
            float high = Mathf.Max(minValue, maxValue);
            newValue = Mathf.Clamp(newValue, low, high);
            if (wholeNumbers)
            {
                // Mathf.Round sends halves to the even number, so 2.5 becomes 2 and 3.5 becomes 4.
                newValue = Mathf.Round(newValue);
            }

            // Approximately ignores float noise, so tiny moves do not notify. The visuals and
            // output are refreshed even when nothing changed.
            bool changed = !Mathf.Approximately(value, newValue);
            value = newValue;

            UpdateVisuals();
            OutputValue(value);

            if (changed && sendCallback)
            {
                OnValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Fills the fill image and places the handle at the normalized value.
        /// </summary>
        protected virtual void UpdateVisuals()
        {
            float normalized = NormalizedValue;
            if (fillOutput != null)
            {
                fillOutput.fillAmount = normalized;
            }
            if (handle != null)
            {
                // Only the horizontal anchors move, placing the handle at that fraction of the
                // width; the vertical anchors keep their values.
                handle.anchorMin = new Vector2(normalized, handle.anchorMin.y);
                handle.anchorMax = new Vector2(normalized, handle.anchorMax.y);
            }
        }

        /// <summary>
        /// Writes the value into the value output.
        /// </summary>
        protected virtual void OutputValue(float value)
        {
            if (valueOutput != null)
            {
                // Whole numbers print as integers; other values keep at most two decimals in the
                // current culture, so 0.456 shows as 0.46.
                valueOutput.SetText(wholeNumbers ? Mathf.RoundToInt(value).ToString() : value.ToString("0.##"));
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            // The base call records the press for the visuals before the value jumps to the
            // pointer.
            base.OnPointerDown(eventData);
            if (Interactable && eventData.button == PointerEventData.InputButton.Left)
            {
                SetValueFromPointer(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (Interactable && eventData.button == PointerEventData.InputButton.Left)
            {
                SetValueFromPointer(eventData);
            }
        }

        void SetValueFromPointer(PointerEventData eventData)
        {
            Rect rect = RectTransform.rect;
            if (rect.width <= 0f)
                return;

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(RectTransform, eventData.position, UIManager.UICamera, out Vector2 localPoint))
            {
                // Only x is used. For a rect from -100 to 100, a pointer at 50 gives (50 + 100) /
                // 200 = 0.75, which becomes 7.5 for the range 0 to 10. Points outside the rect
                // clamp to the ends.
                float normalized = Mathf.Clamp01((localPoint.x - rect.xMin) / rect.width);
                SetValue(Mathf.Lerp(minValue, maxValue, normalized), true);
            }
        }
    }
}
