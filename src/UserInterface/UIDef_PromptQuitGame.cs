/*
 * Asks whether to quit the game, using the shared prompt layout with a yes label; confirming only
 * calls the main-menu service's QuitGame, while cancel uses the base Close.
 */
using Framework.Services;
using GentlyUI.ModularUI;
using UnityEngine;
using Data;

namespace UserInterface
{
    public class UIDef_PromptQuitGame : UIDef_DialogPromptBase
    {
        public override int PromptTextLocaHash { get => (int)LocaHashes.gui_prompt_quitGame; }
        public override int ConfirmLocaHash { get => (int)LocaHashes.button_generic_yes; }

        public UIDef_PromptQuitGame(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null) {
            base.CreateUI(data);
        }
        protected override void Confirm()
        {
            mainmenu.QuitGame();
        }
    }
}
