/*
 * Asks for confirmation before resetting the session options, using the shared prompt layout. The
 * data passed in is itself the Action to run; Confirm runs it, if any, and then closes the dialog.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using System;
using UnityEngine;
using Data;

namespace UserInterface {
    public class UIDef_PromptResetSessionOptions : UIDef_DialogPromptBase
    {
        private Action callbackToInvoke;

        public override int PromptTextLocaHash { get => (int)LocaHashes.desc_prompt_resetSettings; }
        public override int ConfirmLocaHash { get => (int)LocaHashes.gui_popup_yes; }

        public UIDef_PromptResetSessionOptions(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null) {
            base.CreateUI(data);

            // Any other data sets no callback here.
            if (data is Action) {
                callbackToInvoke = (Action)data;
            }
        }

        protected override void Confirm()
        {
            callbackToInvoke?.Invoke();
            Close();
        }
    }
}
