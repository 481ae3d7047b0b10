using Service.EventService.Events;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Data of the reward list of an event (UIDef_EventRewards).
    /// </summary>
    public class UIDef_EventRewardsData
    {
        public GeneralEvent generalEvent;

        /// <summary>
        /// Shown only while the event has rewards; may be null.
        /// </summary>
        public GameObject toggleContainer;

        public UITextComponent rewardsHeadline;

        /// <summary>
        /// Where the reward outputs go; when null the definition's own container is used.
        /// </summary>
        public RectTransform outputContainer;

        /// <summary>
        /// The prefab name of a reward output under UI/Elements; empty picks the large reward
        /// output.
        /// </summary>
        public string uiElementType;
    }
}
