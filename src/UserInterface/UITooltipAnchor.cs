/*
 * Returns the serialized anchorPosition transform through RectTransform.
 */
using UnityEngine;

namespace UserInterface
{
    public class UITooltipAnchor : UIBaseEZ2
    {
        [SerializeField] private RectTransform anchorPosition;

        public RectTransform RectTransform => anchorPosition;
    }
}
