/*
 * Makes a UI element draggable. A left-button drag start spawns a dummy (the drag dummy prefab, or
 * a copy of this element) under the root canvas, the dummy follows the pointer on each drag event,
 * and it is destroyed when the drag ends. The static currentDraggedElement is one shared slot, so
 * only one drag runs at a time, and drag events from other elements are ignored. Clicks that are
 * not part of a drag go to the overridable OnClick and OnRightClick hooks, and disabling the
 * element mid-drag ends its drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// An element that can be dragged onto a GMDropzone. While dragging, a dummy (the drag dummy
    /// prefab, or a copy of the element) follows the pointer; currentDraggedElement is the element
    /// being dragged. Left and right clicks call OnClick and OnRightClick.
    /// </summary>
    public class GMDraggable : GMSelectable, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// The element being dragged, null when no drag is running.
        /// </summary>
        public static GMDraggable currentDraggedElement;

        [SerializeField] private GameObject dragDummyPrefab;

        [Tooltip("Whether the dragged element moves into the drop zone it is dropped on.")]
        [SerializeField] protected bool reparentOnDrop = true;

        GMDraggedObject currentDragObject;

        public GMDraggedObject CurrentDragObject => currentDragObject;
        public bool ReparentOnDrop => reparentOnDrop;

        public void SetDragDummy(GameObject dragDummyPrefab)
        {
            this.dragDummyPrefab = dragDummyPrefab;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // A drag is refused while any element holds the shared slot, so a second pointer
            // cannot start a parallel drag.
            if (!Interactable || eventData.button != PointerEventData.InputButton.Left || currentDraggedElement != null)
                return;

            currentDraggedElement = this;

            Canvas canvas = GetComponentInParent<Canvas>();
            // Without a Canvas among the parents, the dummy is placed beside the element instead.
            Transform dragParent = canvas != null ? canvas.rootCanvas.transform : transform.parent;
            GameObject dummy = Instantiate(dragDummyPrefab != null ? dragDummyPrefab : gameObject, dragParent, false);
            dummy.name = name + " (Drag)";

            GMDraggable copiedDraggable = dummy.GetComponent<GMDraggable>();
            // The copy is disabled so it takes no pointer events of its own. Its OnDisable leaves
            // the drag alone, because the copy is not the current element.
            if (copiedDraggable != null)
            {
                copiedDraggable.enabled = false;
            }

            currentDragObject = dummy.GetComponent<GMDraggedObject>();
            if (currentDragObject == null)
            {
                currentDragObject = dummy.AddComponent<GMDraggedObject>();
            }
            // Setup puts the dummy at the element's world position, and MoveTo then moves it under
            // the pointer at once.
            currentDragObject.Setup(this, RectTransform);
            currentDragObject.MoveTo(eventData);

            OnDragStarted();
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Drags that this element refused in OnBeginDrag arrive here too and are skipped.
            if (currentDraggedElement != this || currentDragObject == null)
                return;

            currentDragObject.MoveTo(eventData);
        }

        /// <summary>
        /// Ends the drag (a drop zone under the pointer has received the drop before).
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (currentDraggedElement != this)
                return;

            // The hook runs while the dummy still exists.
            OnDragEnded();

            if (currentDragObject != null)
            {
                Destroy(currentDragObject.gameObject);
                currentDragObject = null;
            }
            currentDraggedElement = null;
        }

        protected virtual void OnDragStarted() { }

        protected virtual void OnDragEnded() { }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            // A release that ends a drag is not counted as a click.
            if (!Interactable || eventData.dragging)
                return;

            if (eventData.button == PointerEventData.InputButton.Left)
            {
                OnClick();
            }
            else if (eventData.button == PointerEventData.InputButton.Right)
            {
                OnRightClick();
            }
        }

        public virtual void OnClick() { }

        public virtual void OnRightClick() { }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (currentDraggedElement == this)
            {
                // OnEndDrag never reads its argument, so null is enough to destroy the dummy and
                // free the shared slot.
                OnEndDrag(null);
            }
        }
    }
}
