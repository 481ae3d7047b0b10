/*
 * Holds the prefab names of in-game UI elements as string constants, so call sites name a prefab
 * by an identifier the compiler checks rather than by a literal. Shown callers pass these to
 * AddButton, AddText and UIPrefabLoader.LoadUIElement, or join one into a path under UI/Elements.
 * Unlike UIELEMENTS_MAINMENU, the values carry no folder prefix.
 */
using Framework.Services;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UserInterface
{
	/// <summary>
	/// Constant names follow their values in PascalCase with the underscores dropped; for example,
	/// "buffOutput_enhanced" becomes BuffOutputEnhanced. Keeping that rule lets a maintainer derive
	/// one from the other. A value must match the prefab's asset name exactly. Const values are
	/// compiled into every caller, so changing one needs those callers rebuilt.
	/// </summary>
	public class UIELEMENTS
	{
		public const string ActionButtonHud = "actionButton_hud";

		public const string ActionToggleHud = "actionToggle_hud";

		public const string ActionUIBase = "actionUI_base";

		public const string AvatarOutput = "avatarOutput";

		public const string BlueprintInfo = "blueprintInfo";

		public const string Border = "border";

		public const string BuffChange = "buffChange";

		public const string BuffOutput = "buffOutput";

		/// <summary>
		/// A part after an underscore marks a variant of a base name, as with buffOutput and
		/// buffOutput_enhanced, or buffValueOutput and buffValueOutput_large. Each variant has its
		/// own constant.
		/// </summary>
		public const string BuffOutputEnhanced = "buffOutput_enhanced";

		public const string BuffValueOutput = "buffValueOutput";

		public const string BuffValueOutputLarge = "buffValueOutput_large";

		public const string ButtonBase = "button_base";

		public const string ButtonEntityTech = "button_entityTech";

		public const string ButtonHoldInteraction = "button_holdInteraction";

		public const string ButtonIcon = "button_icon";

		public const string ButtonIcon2 = "button_icon2";

		/// <summary>
		/// UIDef_ZoneCustomization passes this to AddButton for the dice button that randomizes the
		/// zone name.
		/// </summary>
		public const string ButtonIconFloating = "button_icon_floating";

		public const string ButtonLabel = "button_label";

		public const string ButtonLabelIcon = "button_labelIcon";

		public const string ButtonLabelIconFloating = "button_labelIcon_floating";

		public const string ButtonLabelIconNoBackground = "button_labelIcon_noBackground";

		/// <summary>
		/// UIDef_ZoneInfo joins this name into UI/Elements/button_valueOutput and spawns its soil
		/// type buttons from that path through UISpawner.
		/// </summary>
		public const string ButtonValueOutput = "button_valueOutput";

		public const string CharacterDialog = "characterDialog";

		public const string CharacterDialogAvatar = "characterDialog_avatar";

		public const string CharacterDialogEvent = "characterDialog_event";

		public const string CharacterOutput = "characterOutput";

		public const string CollapsableView = "collapsableView";

		public const string Dropdown = "dropdown";

		public const string DropdownItem = "dropdownItem";

		public const string DropdownItemIcon = "dropdownItem_icon";

		public const string DropdownIcon = "dropdown_icon";

		public const string EntityOutput = "entityOutput";

		public const string EntityOutputCount = "entityOutput_count";

		public const string EntitySlot = "entitySlot";

		public const string EventGoalOutput = "eventGoalOutput";

		public const string EventGoalOutputLarge = "eventGoalOutputLarge";

		public const string EventOutput = "eventOutput";

		public const string ExpeditionDialogButton = "expeditionDialogButton";

		public const string ExpeditionItem = "expeditionItem";

		public const string ExpeditionProgress = "expeditionProgress";

		public const string GameLogo = "gameLogo";

		public const string Headline = "headline";

		public const string IconLabel = "iconLabel";

		public const string Image = "image";

		public const string ImageAdvanced = "image_advanced";

		public const string InhabitantsOutput = "inhabitantsOutput";

		public const string InputField = "inputField";

		public const string InspectorTabbar = "inspectorTabbar";

		public const string InspectorTabbarView = "inspectorTabbar_view";

		public const string InstructionsOutput = "instructionsOutput";

		public const string InstructionsOutputBinding = "instructionsOutput_binding";

		public const string InventoryConsumptionOutput = "inventoryConsumptionOutput";

		public const string LegacyScrollViewVertical = "legacyScrollView_vertical";

		/// <summary>
		/// The minimap_ entries share one prefix and differ by suffix, such as minimap_button with
		/// its Large and Small forms, and the ping entries with medium, single and fail forms.
		/// </summary>
		public const string MinimapButton = "minimap_button";

		public const string MinimapButtonLarge = "minimap_buttonLarge";

		public const string MinimapButtonSmall = "minimap_buttonSmall";

		public const string MinimapConnection = "minimap_connection";

		public const string MinimapEntity = "minimap_entity";

		public const string MinimapPing = "minimap_ping";

		public const string MinimapPingMedium = "minimap_ping_medium";

		public const string MinimapSinglePing = "minimap_singlePing";

		public const string MinimapSinglePingFail = "minimap_singlePingFail";

		public const string NotificationOutputGlobal = "notificationOutput_global";

		public const string NotificationOutputZone = "notificationOutput_zone";

		public const string NotificationWarningOutput = "notificationWarningOutput";

		public const string PercentageOutput = "percentageOutput";

		public const string PoiOverviewOutput = "poiOverviewOutput";

		public const string PooledScrollView = "pooledScrollView";

		public const string PooledScrollViewHorizontal = "pooledScrollView_horizontal";

		public const string ProductionProgress = "productionProgress";

		public const string ProductionProgressRemoveResource = "productionProgress_removeResource";

		public const string ProgressBar = "progressBar";

		public const string ResearchCell = "researchCell";

		public const string ResearchItem = "researchItem";

		public const string ResourceDropSlot = "resourceDropSlot";

		public const string ResourceFlyUp = "resourceFlyUp";

		public const string ResourceFlyUpExpedition = "resourceFlyUp_expedition";

		public const string ResourceItemDropSlot = "resourceItemDropSlot";

		public const string ResourceOutput = "resourceOutput";

		public const string ResourceOutputDetailed = "resourceOutput_detailed";

		public const string ResourceOutputDrag = "resourceOutput_drag";

		public const string ResourceOutputFlyUp = "resourceOutput_flyUp";

		public const string ResourceOutputRequired = "resourceOutput_required";

		public const string ResourceOutputSelectable = "resourceOutput_selectable";

		public const string ResourceOutputSelectableExpedition = "resourceOutput_selectableExpedition";

		public const string RewardOutputLarge = "rewardOutput_large";

		public const string Slider = "slider";

		public const string SliderWorkforce = "slider_workforce";

		public const string SliderWorkforceGlobal = "slider_workforce_global";

		public const string StatisticsGraphDot = "statisticsGraphDot";

		public const string StatisticsItem = "statisticsItem";

		public const string Subtitle = "subtitle";

		public const string TabIcon = "tab_icon";

		public const string TechnologyOutput = "technologyOutput";

		public const string Text = "text";

		public const string TextDark = "text_dark";

		/// <summary>
		/// UIDef_ZonePanel_Warnings passes this to AddText as the style of its "Warnings" headline.
		/// </summary>
		public const string TextHeadline = "text_headline";

		public const string TextHeadlineDark = "text_headline_dark";

		public const string TextSubInfo = "text_subInfo";

		public const string TextTitle = "text_title";

		public const string TextTitleDark = "text_title_dark";

		public const string ToggableProgress = "toggableProgress";

		public const string Toggle = "toggle";

		public const string ToggleButton = "toggleButton";

		public const string ToggleBuildMenu = "toggle_buildMenu";

		public const string ToggleBuildMenuHighlight = "toggle_buildMenu_highlight";

		public const string ToggleCheckmark = "toggle_checkmark";

		public const string ToggleCheckmarkIcon = "toggle_checkmark_icon";

		public const string ToggleIcon = "toggle_icon";

		/// <summary>
		/// Holds the same string as the literal "toggle_icon_floating" that UIDef_ZoneCustomization
		/// loads for its icon and colour toggles. That call uses the literal rather than this
		/// constant, so changing the value here does not change which prefab it loads.
		/// </summary>
		public const string ToggleIconFloating = "toggle_icon_floating";

		public const string ToggleIconFloatingSubInfo = "toggle_icon_floating_subInfo";

		public const string ToggleLabel = "toggle_label";

		public const string ToggleLabelIconFloating = "toggle_labelIcon_floating";

		public const string ToggleLabelBorder = "toggle_label_border";

		public const string ToggleLabelFloating = "toggle_label_floating";

		public const string ToggleRoadMenu = "toggle_roadMenu";

		public const string ToggleVehicleMenu = "toggle_vehicleMenu";

		public const string TooltipEntry = "tooltipEntry";

		public const string TooltipEntryEfficiency = "tooltipEntry_efficiency";

		public const string TooltipHeadline = "tooltipHeadline";

		public const string TradeRouteOutput = "tradeRouteOutput";

		public const string TradeRouteSlot = "tradeRouteSlot";

		public const string TradeRouteUnitInfo = "tradeRouteUnitInfo";

		public const string TradeRouteWaypoint = "tradeRouteWaypoint";

		public const string TransportRouteStatisticEntry = "transportRouteStatisticEntry";

		public const string UiHighlightGeneric = "uiHighlightGeneric";

		public const string UiHighlightingVisuals = "uiHighlightingVisuals";

		public const string UnlockValueProgress = "unlockValueProgress";

		public const string ValueFlyUp = "valueFlyUp";

		public const string ValueFlyUpExpedition = "valueFlyUp_expedition";

		public const string ValueOutput = "valueOutput";

		public const string ValueOutputFlyUp = "valueOutput_flyUp";

		public const string ValueOutputResource = "valueOutput_resource";

		public const string ValueOutputVertical = "valueOutput_vertical";

		public const string VehicleOutput = "vehicleOutput";

		public const string VehicleOutputSelectable = "vehicleOutput_selectable";

		public const string WorldDestinationMarker = "worldDestinationMarker";

		public const string WorldDestinationPreviewMarker = "worldDestinationPreviewMarker";

		public const string WorldEvent = "worldEvent";

		/// <summary>
		/// The worldInfo_ entries share one prefix, and the analytics entries add a second level,
		/// as in worldInfo_analytics_buffs and worldInfo_analytics_production.
		/// </summary>
		public const string WorldInfo = "worldInfo";

		public const string WorldInfoAnalyticsBuffs = "worldInfo_analytics_buffs";

		public const string WorldInfoAnalyticsHappinessHealth = "worldInfo_analytics_happinessHealth";

		public const string WorldInfoAnalyticsProduction = "worldInfo_analytics_production";

		public const string WorldInfoBlueprint = "worldInfo_blueprint";

		public const string WorldInfoFloatingUI = "worldInfo_floatingUI";

		public const string WorldInfoPoi = "worldInfo_poi";

		public const string WorldInfoProximityBuff = "worldInfo_proximityBuff";

		public const string WorldInfoResourceSlot = "worldInfo_resourceSlot";

		public const string WorldInfoUnit = "worldInfo_unit";

		public const string WorldLabel = "worldLabel";

		public const string WorldUnitMarker = "worldUnitMarker";

		public const string WorldUnitWarning = "worldUnitWarning";

		public const string WorldWarning = "worldWarning";

		public const string ZoneKeyIndicator = "zoneKeyIndicator";

		public const string ZoneOverviewOutput = "zoneOverviewOutput";

		public const string ZonePanelOutputBase = "zonePanelOutput_base";

		/// <summary>
		/// UIDef_ZonePanel_Warnings loads this through UIPrefabLoader.LoadUIElement and takes its
		/// UIZoneStateOutput component as the row template for the warnings list.
		/// </summary>
		public const string ZoneStateOutput = "zoneStateOutput";

		public const string ZoneTab = "zoneTab";
	}
}
