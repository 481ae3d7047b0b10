/*
 * Base for two-button confirmation prompts: CreateUI lays out a header, the prompt text, a confirm
 * button and a cancel button, taking the texts from properties the subclass overrides. Each
 * subclass must implement Confirm. Cancel goes to Close, which by default only closes the dialog
 * group and can be overridden to add work.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using Data;

namespace UserInterface {
    public abstract class UIDef_DialogPromptBase : UIDefinitionEZ2 {
        [InjectService] protected Service.UI.IUIService ui;
        [InjectService] protected Service.MainMenu.IMainMenuService mainmenu;
        
        public UIDef_DialogPromptBase(UIDefinitionContainer container, object data = null) : base(container, data) { }
        
        /// <summary>
        /// These hashes are read inside CreateUI itself, so they cannot depend on anything a
        /// subclass sets after calling base.CreateUI.
        /// </summary>
        public abstract int PromptTextLocaHash { get; }
        public abstract int ConfirmLocaHash { get; }
        public virtual int CancelLocaHash => (int)LocaHashes.name_generic_give_back;
        
        public override void CreateUI(object data = null) {
            base.CreateUI(data);
            //We need to use the non standard header for the save menu, so we need to use the non standard root as well.
            AddLocalizedHeader("MainMenu/mm_header", (int)LocaHashes.name_generic_title_attention);
            AddContent("MainMenu/mm_content");
            AddContent("MainMenu/mm_verticalLayout_padding");
            AddLocalizedText("MainMenu/mm_text", PromptTextLocaHash, TMPro.TextAlignmentOptions.Center);
            
            AddContent("MainMenu/mm_row");
            AddLocalizedButton("MainMenu/mm_button_label_wide", Confirm, ConfirmLocaHash);
            AddLocalizedButton("MainMenu/mm_button_label_wide", Close, CancelLocaHash);
            EndContent();
            EndContent();
        }
        
        protected virtual void Close() {
            ui.CloseView(CanvasType.Dialog, DefaultDialogGroup);
        }

        protected abstract void Confirm();
    }
}
