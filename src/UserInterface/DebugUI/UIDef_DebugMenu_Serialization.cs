/*
 * Adds a serialization page to the debug menu with one button. The button sets the autosave
 * service's current timer to 3, which its label gives as seconds.
 */
using Framework;
using Framework.Services.GamestateService;
using Service.Asset;
using Service.AutoSave;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GentlyUI.ModularUI;
using TMPro;

namespace UserInterface.DebugUI
{
    public class UIDef_DebugMenu_Serialization : UIDebugMenu
    {
        [Framework.Services.InjectService]
        private IGamestateService gamestateService;
        [Framework.Services.InjectService]
        private IAutoSaveService autoSaveService;

        public UIDef_DebugMenu_Serialization(UIDefinitionContainer container, object data = null) : base(container, data)
        {
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            AddButton(() =>
            {
                // This only sets the timer value; any save that follows is left to the autosave
                // service.
                autoSaveService._SetCurrentAutoSaveTimer(3);
            }, "Set Autosave Timer to 3s");
        }
    }
}
