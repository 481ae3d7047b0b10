/*
 * Toggles the two images of one level pip. A missing reference is silently skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using GentlyUI.UIElements;

namespace UserInterface
{
    /// <summary>
    /// One level indicator. The active image and the disabled image are switched independently, so
    /// both can be visible at once.
    /// </summary>
    public class UILevelElement : UIBaseEZ2
    {
        [SerializeField]
        private GMImageComponent activeLevel;

        [SerializeField]
        private RawImage disabledLevel;

        public void SetActiveLevel(bool enabled)
        {
            if (activeLevel != null)
            {
                activeLevel.enabled = enabled;
            }
        }

        public void SetDisabledLevel(bool enabled)
        {  
            if (disabledLevel != null)
            {
                disabledLevel.enabled = enabled;
            }
        }
    }
}
