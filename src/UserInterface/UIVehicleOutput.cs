/*
 * Shows a vehicle entity together with its inventory slot count and an optional remove button. The
 * pooled state is reset during every Setup.
 */
using GentlyUI.UIElements;
using UnityEngine;
using Framework.Services;
using Components;
using UnityEngine.Events;

namespace UserInterface
{
    public class UIVehicleOutput : GMSelectable
    {
        [SerializeField] private UIEntityOutput entityOutput;
        [SerializeField] private UIValueOutput slotsOutput;
        [SerializeField] private GMButton removeButton;

        public virtual void Setup(int entityDefinitionID, int entity, SlotBasedInventoryComponent inventoryComponent, UnityAction removeButtonCallback = null)
        {
            entityOutput.Setup(entityDefinitionID, entity);

            // The reset runs after the entity output is set up but before the remove button and
            // slot count are configured, so those two reflect only this call.
            ResetPooledUI();

            // add button callback
            if (removeButtonCallback != null)
            {
                removeButton.SetClickCallback(removeButtonCallback);
                removeButton.gameObject.SetActive(true);
            }
            else
            {
                removeButton.RemoveCurrentClickCallback();
                removeButton.gameObject.SetActive(false);
            }

            // slots count
            var icon = UIData.UIIcons.GetIconSprite("slots");
            slotsOutput.Setup(icon, inventoryComponent.slotCount.ToString());
        }

    }
}
