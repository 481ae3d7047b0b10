/*
 * Maps each dialog text key to the fixed integer hash under which its localized string is looked
 * up, so code can pass a typed key and cast it to int.
 */
namespace Data
{
    /// <summary>
    /// Localization keys used by the dialogs; each value is the StringToID hash of the key, the
    /// form in which the localization tables are looked up.
    /// </summary>
    public enum LocaHashes
    {
        /// <summary>
        /// Values are hashes, not positions: they span the whole signed int range, negatives
        /// included, so members can be added or reordered freely, but a value must never change
        /// apart from its key's hash.
        /// </summary>
        button_generic_yes = -1562730264,
        desc_finalize_display_settings = 633514575,
        desc_legalAgreementPromptDialog = -620195449,
        desc_legalAgreementPromptDialog_feedback = -951003095,
        desc_prompt_confirm_delete_session = 729636862,
        desc_prompt_resetSettings = 1852807073,
        desc_prompt_startSettings = 1220913848,
        gui_main_delete_save_dialog_desc = 454883518,
        gui_mainmenu_settings_controls_input_prompt = -1070981333,
        gui_mainmenu_settings_controls_section_playercontrol_description = -743006279,
        gui_popup_yes = -342661860,
        gui_prompt_quitGame = 657552716,
        gui_traderoute_continue = 2137821665,
        gui_traderoute_delete = 2053887933,
        gui_traderoute_delete_desc = -1085978557,
        gui_traderoute_has_changes_desc = -1698927776,
        gui_traderoute_has_changes_header = 266127952,
        label_button_revert = 1802614488,
        name_generic_accept = 1859225940,
        name_generic_decline = 1943887138,
        name_generic_delete = 1638545475,
        name_generic_give_back = -23481869,
        name_generic_keep = 1468923533,
        name_generic_start = 1999919940,
        name_generic_title_attention = -1811282977,
        name_legalAgreementPromptDetailsDialog = 1208317043,
        name_legalAgreementPromptDialog = 1085610973,
        start_new_session_prompt = 644346985,
    }
}
