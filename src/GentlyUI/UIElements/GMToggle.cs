using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// An on/off element: a left click while interactable flips it (in a group that does not allow
    /// switching off, an active toggle stays on) and invokes OnValueChanged. It shows the selected
    /// visual state while on.
    /// </summary>
    public class GMToggle : GMSelectableStyled
    {
        [SerializeField] private bool isOn;
        [SerializeField] private GMToggleGroup group;

        public UnityEvent<bool> OnValueChanged = new UnityEvent<bool>();

        bool cachedIsOn;

        public bool IsOn
        {
            get => isOn;
            set => Set(value, true);
        }

        public GMToggleGroup Group
        {
            get => group;
            set
            {
                if (group == value)
                    return;
                // the new group is set first: the old group's unregistering asks which group the toggle is in
                GMToggleGroup oldGroup = group;
                group = value;
                if (oldGroup != null)
                {
                    oldGroup.UnregisterToggle(this);
                }
                if (group != null)
                {
                    group.RegisterToggle(this);
                    if (isOn)
                    {
                        group.NotifyToggleOn(this, true);
                    }
                }
            }
        }

        protected override bool IsSelected => isOn;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (group != null)
            {
                group.RegisterToggle(this);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (group != null)
            {
                group.UnregisterToggle(this);
            }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        /// <summary>
        /// Sets the value without invoking callbacks and without transition.
        /// </summary>
        public void SetInitialValue(bool value)
        {
            Set(value, false);
            UpdateVisualState(true);
        }

        void Set(bool value, bool sendCallback)
        {
            if (isOn == value)
                return;

            isOn = value;
            if (group != null && isOn)
            {
                group.NotifyToggleOn(this, sendCallback);
            }

            UpdateVisualState(false);

            if (sendCallback)
            {
                OnValueChanged.Invoke(isOn);
                if (group != null && (isOn || group.GetActiveToggle() == null))
                {
                    group.OnActiveToggleChanged.Invoke(isOn ? this : null);
                }
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            if (!Interactable || eventData.button != PointerEventData.InputButton.Left)
                return;

            if (isOn && group != null && !group.allowSwitchOff)
                return;

            IsOn = !isOn;
        }

        public override void CreatePooledUICache()
        {
            base.CreatePooledUICache();
            cachedIsOn = isOn;
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            Group = null;
            SetInitialValue(cachedIsOn);
        }
    }
}
