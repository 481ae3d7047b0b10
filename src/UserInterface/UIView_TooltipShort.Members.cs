using UnityEngine;

namespace UserInterface
{
    public partial class UIView_TooltipShort
    {
        /// <summary>
        /// Puts the tooltip next to the pointer: to its right and below it, or flipped to the left or
        /// above where it would leave the screen.
        /// </summary>
        private void UpdatePosition()
        {
            RectTransform parent = RectTransform.parent as RectTransform;
            if (parent == null)
                return;

            Vector2 pointerPosition = inputService.GetCurrentInputState().pointerPosition;
            Vector2 screenSize = RectTransform.rect.size * ScaleFactor;

            RectTransform.pivot = new Vector2(pointerPosition.x + screenSize.x > Screen.width ? 1f : 0f,
                                              pointerPosition.y - screenSize.y < 0f ? 0f : 1f);

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, pointerPosition, GentlyUI.UIManager.UICamera, out Vector2 localPoint))
            {
                RectTransform.localPosition = new Vector3(localPoint.x, localPoint.y, RectTransform.localPosition.z);
            }
        }
    }
}
