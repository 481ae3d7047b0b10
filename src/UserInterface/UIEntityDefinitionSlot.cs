/*
 * Shows one entity definition in a slot together with either a progress fill or a clear button.
 * SetEntity picks the mode: passing a callback wires and shows the clear button and hides the
 * progress image, while passing none shows the progress image instead. ClearSlot hides the entity,
 * the progress and the button, and unbinds the clear callback.
 */
using GentlyUI.Core;
using GentlyUI.UIElements;
using UnityEngine;
using Data;
using Framework.Services;
using UnityEngine.Events;

namespace UserInterface
{
    public class UIEntityDefinitionSlot : UIBaseEZ2
    {
        [SerializeField] private UIEntityOutput entityOutput;
        [SerializeField] private GMImageComponent progressOutput;
        [SerializeField] private GMButton clearSlotButton;

        public virtual void SetEntity(int entityDefinitionID, UnityEngine.Events.UnityAction clearSlotCallback = null)
        {
            if (clearSlotCallback!= null)
            {
                clearSlotButton.SetClickCallback(clearSlotCallback);
            }
            else
            {
                clearSlotButton.RemoveCurrentClickCallback();
            }
            // A null callback shows the progress image and hides the clear button; a callback does
            // the reverse.
            ToggleProgressOutput(clearSlotCallback == null);

            entityOutput.Setup(entityDefinitionID);
            entityOutput.ToggleUI(true);
        }

        public virtual void ClearSlot()
        {
            entityOutput.ToggleUI(false);
            progressOutput.gameObject.SetActive(false);
            HideClearSlotButton();
        }

        private void ToggleProgressOutput(bool show)
        {
            progressOutput.gameObject.SetActive(show);
            clearSlotButton.ToggleUI(!show);
        }

        public void SetProgress(float normalizedProgress)
        {
            // fillAmount takes a normalized value, so 0.5 fills half the image.
            progressOutput.fillAmount = normalizedProgress;
        }

        private void HideClearSlotButton()
        {
            clearSlotButton.RemoveCurrentClickCallback();
            clearSlotButton.ToggleUI(false);
        }
    }
}
