using GentlyUI;
using UnityEngine;

namespace UserInterface
{
    public partial class WorldUI
    {
        /// <summary>
        /// The distance from the camera at the last update; nearer markers are drawn over farther ones.
        /// </summary>
        private float currentDepth;

        /// <summary>
        /// Moves the marker to its world position as the camera sees it: at the world position itself
        /// (useRealWorldPosition), or anchored to its viewport point and scaled between the zoomed out
        /// and zoomed in scale. It is hidden while the point is off screen or behind the camera, and
        /// shown again (when allowed) once it comes back.
        /// </summary>
        private void UpdateWorldUI()
        {
            Camera camera = UIManager.UICamera;
            if (camera == null)
                return;

            Vector3 viewportPosition = camera.WorldToViewportPoint(worldPosition);
            bool wasInViewport = isPositionInViewport;
            isPositionInViewport = viewportPosition.z > 0f && IsPositionInViewport(viewportPosition);

            if (useRealWorldPosition)
            {
                RectTransform.position = worldPosition;
                if (mode == WorldUIMode.Horizontal)
                {
                    RectTransform.rotation = Quaternion.Euler(90f, 0f, 0f);
                }
            }
            else
            {
                RectTransform.anchorMin = RectTransform.anchorMax = (Vector2)viewportPosition;
                RectTransform.anchoredPosition = Vector2.zero;

                float scale = Mathf.Lerp(scalingRange.x, scalingRange.y, gameplayCameraService.GetCurrentZoom());
                RectTransform.localScale = new Vector3(scale, scale, 1f);

                if (useBoundsForSize && canvas != null)
                {
                    // The bounds' width as the camera sees it, in canvas units.
                    Vector3 halfWidth = camera.transform.right * bounds.extents.x;
                    float screenWidth = Vector2.Distance(camera.WorldToScreenPoint(worldPosition - halfWidth),
                                                         camera.WorldToScreenPoint(worldPosition + halfWidth));
                    float size = screenWidth * boundScale / canvas.scaleFactor;
                    RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
                    RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
                }
            }

            if (doSorting)
            {
                currentDepth = viewportPosition.z;
                SortAmongSiblings();
            }

            if (wasInViewport && !isPositionInViewport)
            {
                OnSetInvisible(false);
            }
            else if (!wasInViewport && isPositionInViewport && allowedToShow)
            {
                OnSetVisible(false);
            }
        }

        /// <summary>
        /// Moves the marker one place towards its spot in the depth order of its sibling markers, farther
        /// ones first; repeated every frame this keeps the siblings sorted.
        /// </summary>
        private void SortAmongSiblings()
        {
            Transform parent = RectTransform.parent;
            if (parent == null)
                return;

            int index = RectTransform.GetSiblingIndex();
            if (index > 0 && parent.GetChild(index - 1).TryGetComponent(out WorldUI previous) && previous.doSorting && previous.currentDepth < currentDepth)
            {
                RectTransform.SetSiblingIndex(index - 1);
            }
            else if (index < parent.childCount - 1 && parent.GetChild(index + 1).TryGetComponent(out WorldUI next) && next.doSorting && next.currentDepth > currentDepth)
            {
                RectTransform.SetSiblingIndex(index + 1);
            }
        }
    }
}
