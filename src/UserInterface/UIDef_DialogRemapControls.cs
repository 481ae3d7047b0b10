/*
 * Shows a header asking for input and a centered description of the player controls; it adds no
 * buttons or handlers of its own, so the view offers no way to close itself.
 */
using GentlyUI.ModularUI;
using Data;

namespace UserInterface {
    public class UIDef_DialogRemapControls : UIDefinitionEZ2 {
        
        public UIDef_DialogRemapControls(UIDefinitionContainer container, object data = null) : base(container, data) { }

        public override void CreateUI(object data = null)
        {
            AddLocalizedHeader("MainMenu/mm_header_noClose", (int)LocaHashes.gui_mainmenu_settings_controls_input_prompt);
            AddContent("content_footer");
            AddLocalizedText("MainMenu/mm_text", (int)LocaHashes.gui_mainmenu_settings_controls_section_playercontrol_description, TMPro.TextAlignmentOptions.Center);
            EndContent();
        }
    }
}
