/*
 * Asks for confirmation before deleting a savegame, using the shared prompt layout. The savegame
 * metadata and a reload action come from DeleteSaveData; Confirm hands both to the main-menu
 * service and then closes the dialog.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using UnityEngine;
using static UserInterface.UIDef_MainMenu_LoadGameDetails;
using Service.Data;
using System;
using Data;

namespace UserInterface
{
    public class UIDef_PromptDeleteSavegame : UIDef_DialogPromptBase
    {
        private SavegameMetaData saveMeta;
        private Action reloadAction;
        
        public override int PromptTextLocaHash { get => (int)LocaHashes.gui_main_delete_save_dialog_desc; }
        public override int ConfirmLocaHash { get => (int)LocaHashes.name_generic_delete; }

        public UIDef_PromptDeleteSavegame(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null) {
            base.CreateUI(data);
            // Cleared on every build, so a call without DeleteSaveData leaves null rather than an
            // earlier savegame.
            saveMeta = null;
            if (data is DeleteSaveData) {
                DeleteSaveData castedData = (DeleteSaveData)data;
                saveMeta = castedData.savegameMeta;
                reloadAction = castedData.reloadAction;
            }
        }

        protected override void Confirm()
        {
            mainmenu.DeleteSavegame(saveMeta, reloadAction);
            Close();
        }
    }
}
