/*
 * Accepts the element being dragged when the event system reports a drop here, and may move that
 * element under its container.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// Receives GMDraggables dropped on it (through the event system's drop event) when
    /// CheckIfDropIsAllowed agrees. A draggable that reparents on drop moves into DropContainer.
    /// </summary>
    public class GMDropzone : GMSelectable, IDropHandler
    {
        [SerializeField] private RectTransform dropContainer;

        public RectTransform DropContainer
        {
            get
            {
                // When no container is assigned, this element's own RectTransform is used and kept
                // from then on.
                if (dropContainer == null)
                {
                    dropContainer = RectTransform;
                }
                return dropContainer;
            }
        }

        protected virtual bool CheckIfDropIsAllowed()
        {
            return Interactable && GMDraggable.currentDraggedElement != null;
        }

        public void OnDrop(PointerEventData eventData)
        {
            // The dragged element comes from the static GMDraggable.currentDraggedElement, not
            // from eventData. A subclass can refuse drops by overriding CheckIfDropIsAllowed.
            GMDraggable draggable = GMDraggable.currentDraggedElement;
            if (draggable == null || !CheckIfDropIsAllowed())
                return;

            OnDrop(draggable.CurrentDragObject);
        }

        public virtual void OnDrop(GMDraggedObject droppedElement)
        {
            if (droppedElement == null)
                return;

            GMDraggable draggable = droppedElement.Draggable;
            if (draggable != null && draggable.ReparentOnDrop)
            {
                // Passing false for worldPositionStays keeps the local position, rotation and
                // scale as they are under the new parent.
                draggable.transform.SetParent(DropContainer, false);
            }
        }
    }
}
