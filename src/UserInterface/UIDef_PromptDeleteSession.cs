/*
 * Asks for confirmation before deleting a session, using the shared prompt layout. The session ID
 * and a reload action come from DeleteSessionData; Confirm passes both to the main-menu service
 * and then closes the dialog.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using System;
using UnityEngine;
using static UserInterface.UIDef_MainMenu_LoadGameDetails;
using Data;

namespace UserInterface {
    public class UIDef_PromptDeleteSession : UIDef_DialogPromptBase { 
        private Action reloadAction;
        private int sessionID = -1;

        public override int PromptTextLocaHash { get => (int)LocaHashes.desc_prompt_confirm_delete_session; }
        public override int ConfirmLocaHash { get => (int)LocaHashes.name_generic_delete; }

        public UIDef_PromptDeleteSession(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null) {
            base.CreateUI(data);
            // -1 is what Confirm sends when no DeleteSessionData was given; it is reset on every
            // build so an earlier ID is never reused.
            sessionID = -1;
            if (data is DeleteSessionData) {
                DeleteSessionData castedData = (DeleteSessionData)data;
                sessionID = castedData.sessionID;
                reloadAction = castedData.reloadAction;
            }
        }

        protected override void Confirm()
        {
            mainmenu.DeleteSession(sessionID, reloadAction);
            Close();
        }
    }
}
