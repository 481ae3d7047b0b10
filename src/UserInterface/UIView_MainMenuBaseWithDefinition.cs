/*
 * Main menu view that spawns a definition of type T into definitionContainer, with the received
 * data, whenever data arrives on open or by broadcast; subclasses can also spawn T into other
 * containers.
 */
using UnityEngine;
using GentlyUI.ModularUI;

namespace UserInterface
{
    public abstract class UIView_MainMenuBaseWithDefinition<T> : UIView_MainMenuBase where T : UIDefinitionEZ2
    {
        protected override void OnDataReceived(object data)
        {
            SpawnDefinitionManually(definitionContainer, data);
        }

        protected void SpawnDefinitionManually(RectTransform container, object data)
        {
            UIDefinitionSpawner.SpawnDefinition<T>(container, data);
        }
    }
}
