using UnityEngine;

namespace UserInterface
{
    public partial class UIView_PointerContext
    {
        /// <summary>
        /// Keeps the view above the world position (the entity or the field of influence being moved).
        /// </summary>
        private void UpdatePosition(Vector3 worldPosition)
        {
            Vector2 viewportPosition = GentlyUI.UIManager.UICamera.WorldToViewportPoint(worldPosition);
            RectTransform.anchorMin = RectTransform.anchorMax = viewportPosition;
            RectTransform.anchoredPosition = new Vector2(0f, yOffset);
        }
    }
}
