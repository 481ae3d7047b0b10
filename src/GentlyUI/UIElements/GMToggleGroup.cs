using System.Collections.Generic;
using GentlyUI.Core;
using UnityEngine;
using UnityEngine.Events;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// Keeps at most one of its toggles on; OnActiveToggleChanged receives the toggle switched on,
    /// or null when the last one on is switched off. container is where the toggles are placed.
    /// </summary>
    public class GMToggleGroup : UIBase
    {
        public bool allowSwitchOff = false;

        [SerializeField] private RectTransform toggleContainer;

        public UnityEvent<GMToggle> OnActiveToggleChanged = new UnityEvent<GMToggle>();

        readonly List<GMToggle> toggles = new List<GMToggle>();

        public RectTransform container
        {
            get
            {
                if (toggleContainer == null)
                {
                    toggleContainer = RectTransform;
                }
                return toggleContainer;
            }
        }

        public void RegisterToggle(GMToggle toggle)
        {
            if (toggle != null && !toggles.Contains(toggle))
            {
                toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(GMToggle toggle)
        {
            toggles.Remove(toggle);
            if (toggle != null && toggle.Group == this)
            {
                toggle.Group = null;
            }
        }

        /// <summary>
        /// Switches every other toggle off (sendCallback tells whether their callbacks run).
        /// </summary>
        public void NotifyToggleOn(GMToggle toggle, bool sendCallback = true)
        {
            for (int i = 0; i < toggles.Count; i++)
            {
                GMToggle other = toggles[i];
                if (other == toggle || other == null || !other.IsOn)
                    continue;

                if (sendCallback)
                {
                    other.IsOn = false;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }

        public GMToggle GetActiveToggle()
        {
            for (int i = 0; i < toggles.Count; i++)
            {
                if (toggles[i] != null && toggles[i].IsOn)
                    return toggles[i];
            }
            return null;
        }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            for (int i = 0; i < toggles.Count; i++)
            {
                GMToggle toggle = toggles[i];
                if (toggle == null || !toggle.IsOn)
                    continue;

                if (sendCallback)
                {
                    toggle.IsOn = false;
                }
                else
                {
                    toggle.SetIsOnWithoutNotify(false);
                }
            }
        }
    }

    public static class GMToggleGroupExtensions
    {
        /// <summary>
        /// Adds a toggle group to the object of the component (or returns the one it has); its
        /// toggles are placed there.
        /// </summary>
        public static GMToggleGroup AddToggleGroup(this Component component, bool allowSwitchOff = true)
        {
            GMToggleGroup toggleGroup = component.GetComponent<GMToggleGroup>();
            if (toggleGroup == null)
            {
                toggleGroup = component.gameObject.AddComponent<GMToggleGroup>();
            }
            toggleGroup.allowSwitchOff = allowSwitchOff;
            return toggleGroup;
        }
    }
}
