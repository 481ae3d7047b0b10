using GentlyUI.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// The dummy that follows the pointer during a drag. It does not block raycasts, so the drop
    /// zone below the pointer receives the drop.
    /// </summary>
    public class GMDraggedObject : UIBase
    {
        GMDraggable draggable;
        Vector3 originPosition;

        public GMDraggable Draggable => draggable;

        public void Setup(GMDraggable draggable, RectTransform origin)
        {
            this.draggable = draggable;
            SetOrigin(origin);

            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            canvasGroup.blocksRaycasts = false;
        }

        /// <summary>
        /// Where the drag counts as coming from (its world position is copied).
        /// </summary>
        public void SetOrigin(RectTransform origin)
        {
            if (origin != null)
            {
                originPosition = origin.position;
                RectTransform.position = originPosition;
            }
        }

        public void MoveTo(PointerEventData eventData)
        {
            if (eventData == null)
                return;

            RectTransform parent = RectTransform.parent as RectTransform;
            if (parent != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(parent, eventData.position, UIManager.UICamera, out Vector3 worldPoint))
            {
                RectTransform.position = worldPoint;
            }
        }
    }
}
