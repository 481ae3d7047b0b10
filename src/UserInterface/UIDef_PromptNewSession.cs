/*
 * Asks for confirmation before starting a new session with the SessionOptions passed in, using the
 * shared prompt layout; Confirm asks the main-menu service to create the session and then closes
 * the dialog.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using UnityEngine;
using Data;

namespace UserInterface
{
    public class UIDef_PromptNewSession : UIDef_DialogPromptBase
    {
        private Data.SessionOptions newSessionContext;

        public override int PromptTextLocaHash { get => (int)LocaHashes.start_new_session_prompt; }
        public override int ConfirmLocaHash { get => (int)LocaHashes.name_generic_start; }
        
        public UIDef_PromptNewSession(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null) {
            base.CreateUI(data);
            if (data is Data.SessionOptions options) {
                newSessionContext = options;
            }
        }

        protected override void Confirm()
        {
            // Passed by ref, so the service can change the stored options in place.
            mainmenu.CreateNewSession(ref newSessionContext);
            Close();
        }
    }
}
