using GentlyUI;
using UnityEngine;

namespace UserInterface
{
    public partial class UIWorldSelectionArea
    {
        /// <summary>
        /// Follows the held pointer: once it has moved past the threshold from the press, the box is
        /// shown from the press point to the pointer and the selection is updated whenever the pointer
        /// moves.
        /// </summary>
        private void UpdateVisuals()
        {
            Vector2 viewportPosition = UIManager.UICamera.ScreenToViewportPoint(inputState.pointerPosition);
            moveDistance = Vector2.Distance(viewportPosition, startViewportPosition);

            if (!selectionActive)
            {
                if (moveDistance < MoveThreshold)
                    return;

                OnSelectionStarted();
            }

            selectionBoxRectTransform.anchorMin = Vector2.Min(startViewportPosition, viewportPosition);
            selectionBoxRectTransform.anchorMax = Vector2.Max(startViewportPosition, viewportPosition);
            selectionBoxRectTransform.offsetMin = Vector2.zero;
            selectionBoxRectTransform.offsetMax = Vector2.zero;
            selectionBoxVisuals.alpha = 1f;

            if (viewportPosition != lastViewportPosition)
            {
                lastViewportPosition = viewportPosition;
                OnSelectionChanged();
            }
        }
    }
}
