/*
 * Maps each main-menu UI element to a resource path: a "MainMenu/" folder prefix followed by the
 * prefab name, which starts with "mm_". Several constants share a name with one in UIELEMENTS,
 * such as ButtonBase, Dropdown, Slider, Text and Toggle. The class qualifier therefore decides
 * which set a call site gets: UIELEMENTS_MAINMENU.ButtonBase is "MainMenu/mm_button_base", while
 * UIELEMENTS.ButtonBase is "button_base".
 */
using Framework.Services;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UserInterface.MainMenu
{
	/// <summary>
	/// Holds only const strings. C# copies a const value into each caller at compile time, so a
	/// changed path reaches other assemblies only once they are rebuilt. Nothing checks these
	/// strings against real assets, so a renamed prefab must be renamed here as well.
	/// </summary>
	public class UIELEMENTS_MAINMENU
	{
		public const string ButtonBase = "MainMenu/mm_button_base";

		public const string ButtonIcon = "MainMenu/mm_button_icon";

		public const string ButtonIconLabel = "MainMenu/mm_button_iconLabel";

		public const string ButtonIconFloating = "MainMenu/mm_button_icon_floating";

		public const string ButtonIconFloatingSmall = "MainMenu/mm_button_icon_floating_small";

		public const string ButtonLabel = "MainMenu/mm_button_label";

		public const string ButtonLabelIcon = "MainMenu/mm_button_labelIcon";

		/// <summary>
		/// ButtonLabelIcon2 is a separate entry from ButtonLabelIcon, with its own path ending in
		/// "labelIcon2".
		/// </summary>
		public const string ButtonLabelIcon2 = "MainMenu/mm_button_labelIcon2";

		public const string ButtonLabelSmaller = "MainMenu/mm_button_label_smaller";

		public const string ButtonLabelWide = "MainMenu/mm_button_label_wide";

		public const string ButtonTransparent = "MainMenu/mm_button_transparent";

		public const string ControlMappingItem = "MainMenu/mm_controlMappingItem";

		public const string Dropdown = "MainMenu/mm_dropdown";

		public const string DropdownItem = "MainMenu/mm_dropdownItem";

		public const string DropdownItemIcon = "MainMenu/mm_dropdownItem_icon";

		public const string DropdownIcon = "MainMenu/mm_dropdown_icon";

		public const string FloatingButtonBase = "MainMenu/mm_floatingButton_base";

		public const string FloatingButtonMain = "MainMenu/mm_floatingButton_main";

		public const string IconLabel = "MainMenu/mm_iconLabel";

		public const string InputField = "MainMenu/mm_inputField";

		public const string LoadMenuSlider = "MainMenu/mm_loadMenuSlider";

		public const string MapPreview = "MainMenu/mm_mapPreview";

		public const string MapPreviewLegend = "MainMenu/mm_mapPreviewLegend";

		public const string OptionsItemBase = "MainMenu/mm_optionsItemBase";

		public const string OptionsItemButton = "MainMenu/mm_optionsItemButton";

		public const string OptionsItemDropdown = "MainMenu/mm_optionsItemDropdown";

		public const string OptionsItemInput = "MainMenu/mm_optionsItemInput";

		public const string OptionsItemSlider = "MainMenu/mm_optionsItemSlider";

		public const string OptionsItemSliderPercentage = "MainMenu/mm_optionsItemSliderPercentage";

		public const string OptionsItemToggle = "MainMenu/mm_optionsItemToggle";

		public const string OptionsItemWarning = "MainMenu/mm_optionsItemWarning";

		public const string PooledScrollView = "MainMenu/mm_pooledScrollView";

		public const string SavegameEntry = "MainMenu/mm_savegameEntry";

		public const string SessionInput = "MainMenu/mm_sessionInput";

		public const string Slider = "MainMenu/mm_slider";

		public const string Text = "MainMenu/mm_text";

		public const string TextCarousel = "MainMenu/mm_textCarousel";

		public const string TextHeadline = "MainMenu/mm_text_headline";

		public const string TextHeadlineSleek = "MainMenu/mm_text_headline_sleek";

		public const string TextHeadlineSmall = "MainMenu/mm_text_headline_small";

		public const string Toggle = "MainMenu/mm_toggle";

		/// <summary>
		/// Toggle45 keeps the numeric suffix of its path, mm_toggle_45, as it stands in the name.
		/// </summary>
		public const string Toggle45 = "MainMenu/mm_toggle_45";

		public const string ToggleLabel = "MainMenu/mm_toggle_label";
	}
}
