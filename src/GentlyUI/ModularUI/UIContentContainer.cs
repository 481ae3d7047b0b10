using GentlyUI.Core;
using UnityEngine;

namespace GentlyUI.ModularUI
{
    /// <summary>
    /// A layout block that definitions build into: container is where its children go (its own
    /// RectTransform unless another one is assigned).
    /// </summary>
    public class UIContentContainer : UIBase
    {
        [SerializeField]
        [Tooltip("Where children of this content are placed. If null, the RectTransform of the content is used.")]
        private RectTransform contentContainer;

        public RectTransform container
        {
            get
            {
                if (contentContainer == null)
                {
                    contentContainer = RectTransform;
                }
                return contentContainer;
            }
        }
    }
}
