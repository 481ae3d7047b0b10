using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GentlyUI.UIElements
{
    /// <summary>
    /// A button: a left click on it while interactable invokes OnClick. SetClickCallback keeps one
    /// replaceable callback among the listeners.
    /// </summary>
    public class GMButton : GMSelectableStyled
    {
        public GMPooledEvent OnClick = new GMPooledEvent();

        UnityAction currentClickCallback;

        /// <summary>
        /// Replaces the callback set before (other listeners stay).
        /// </summary>
        public void SetClickCallback(UnityAction callback)
        {
            RemoveCurrentClickCallback();
            currentClickCallback = callback;
            if (callback != null)
            {
                OnClick.AddListener(callback);
            }
        }

        public void RemoveCurrentClickCallback()
        {
            if (currentClickCallback != null)
            {
                OnClick.RemoveListener(currentClickCallback);
                currentClickCallback = null;
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            if (Interactable && eventData.button == PointerEventData.InputButton.Left)
            {
                OnClick.Invoke();
            }
        }

        public override void ResetPooledUI()
        {
            base.ResetPooledUI();
            RemoveCurrentClickCallback();
            OnClick.TakeBackListeners();
        }
    }
}
