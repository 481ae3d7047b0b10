using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UserInterface
{
    public partial class UIButton
    {
        /// <summary>
        /// Invoked when the element is clicked with the right button while it is interactable.
        /// </summary>
        public UnityEvent OnRightClick = new UnityEvent();

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            if (Interactable && eventData.button == PointerEventData.InputButton.Right)
            {
                OnRightClick.Invoke();
            }
        }
    }
}
