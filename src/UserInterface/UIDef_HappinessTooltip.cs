/*
 * Shows a zone's happiness tooltip: a large percentage, a description, then one row for base
 * happiness and one row per modifier. The rows are not built with the rest of the content.
 * UpdateUI creates each row on its first call through UpdateEntry and stores it in its field via
 * ref. On later calls it only rewrites the row's text and shows or hides it. ParseData must accept
 * the data first, since every other method reads happinessTooltipData. Modifier values come from
 * the asset settings and the zone happiness service, and their visibility comes from the zone's
 * active notifications and its settler radiation strength.
 */
using UnityEngine;
using TMPro;
using GentlyUI;
using GentlyUI.ModularUI;
using Framework.Services;

namespace UserInterface
{
public class UIDef_HappinessTooltip : UIDef_TooltipBase
{
	[InjectService] private Service.IngameUI.IIngameUIService ingameUIService;
	[InjectService] private Service.Asset.IAssetService assetService;
	[InjectService] private Service.ZoneHappiness.IZoneHappinessService zoneHappinessService;
	[InjectService] private Service.ZoneNotifications.IZoneNotificationsService zoneNotificationsService;
	[InjectService] private Service.Radiation.IRadiationService radiationService;
	[InjectService] private Service.UIData.IUIDataService uiDataService;
	
	/// <summary>
	/// Set by ParseData; holds the zone ID and the normalized value shown as the large number.
	/// </summary>
	private UIDef_HappinessTooltipData happinessTooltipData;
	private UITextComponent valueOutput;
	
	/// <summary>
	/// Each row field stays null until UpdateEntry creates the row, and is then reused for the
	/// tooltip's lifetime.
	/// </summary>
	private UITooltipEntry baseOutput;
	private UITooltipEntry radiationOutput;
	
	private UITooltipEntry homelessSettlersOutput;
	private UITooltipEntry corpsesOutput;
	private UITooltipEntry lowFoodOutput;
	private UITooltipEntry lowWaterOutput;
	private UITooltipEntry sicknessOutput;

	public UIDef_HappinessTooltip(UIDefinitionContainer container, object data = null) : base(container, data)
	{
	}

	protected override void CreateTooltipHeader(object data = null)
	{
		AddLocalizedHeader("header_tooltip", -338845318).SetIcon(UIData.UIIcons.GetIconSprite("happiness"));
	}

	protected override void CreateTooltipContent(object data = null)
	{
		valueOutput = AddText(ingameUIService.FormatNormalizedValueToPercentage(happinessTooltipData.initialNormalizedValue), TextAlignmentOptions.Center) as UITextComponent;
		
		// Description
		AddLocalizedText(710425349, TextAlignmentOptions.Left);
		
		// --- Stats ---
		AddHeadline("tooltipHeadline", -1640897451);
	}
	protected override void UpdateUI()
	{
		base.UpdateUI();
		
		// The large value comes from the parsed data, not from a service, so it changes only when
		// new data is parsed.
		UpdateValue(happinessTooltipData.initialNormalizedValue);
		var radiationStrength = radiationService.GetSettlerRadiationStrength(happinessTooltipData.zoneID);
		
		// Notifications metrics
		var notificationsData = zoneNotificationsService.GetZoneNotificationsData(happinessTooltipData.zoneID);

		// Happiness Settings
		var modSettings = assetService.GetSettings().zoneHappiness;
		
		// The row's value uses the zone's radiation strength, while its visibility below uses the
		// settler radiation strength.
		float radiationBuff = zoneHappinessService.GetHappinessBuffForRadiationStrength(radiationService.GetRadiationStrength(happinessTooltipData.zoneID));

		// Rows are created in the order of these calls on the first UpdateUI, so moving a call
		// moves its row. The base row is always visible and is printed as a plain percentage
		// rather than a colored buff.
		UpdateEntry(-1776239639,
			zoneHappinessService.GetBaseHappiness(happinessTooltipData.zoneID),
			UIData.UIIcons.GetIconSprite("happiness"),
			ref baseOutput,
			true,
			true);

		// Each notification row shows the fixed buff from the settings and is visible only while
		// that notification is active in the zone.
		UpdateNotificationEntry(1, modSettings.lowFoodBuff, ref lowFoodOutput, notificationsData);
		UpdateNotificationEntry(0, modSettings.lowWaterBuff, ref lowWaterOutput, notificationsData);
		UpdateNotificationEntry(2, modSettings.homelessSettlersBuff, ref homelessSettlersOutput, notificationsData);
		UpdateNotificationEntry(3, modSettings.corpsesBuff, ref corpsesOutput, notificationsData);
		UpdateNotificationEntry(9, modSettings.sicknessBuff, ref sicknessOutput, notificationsData);

		// The radiation row is visible only when the settler radiation strength is above None.
		UpdateEntry(342006729,
			radiationBuff,
			UIData.UIIcons.GetIconSprite("radiation"),
			ref radiationOutput,
			radiationStrength > Data.RadiationStrength.None);
	}

	private void UpdateNotificationEntry(int notificationType, float value, ref UITooltipEntry cache, Service.ZoneNotifications.IZoneNotificationsService.ZoneNotificationsServiceData.ZoneNotificationsData notificationData)
	{
		// The label and icon come from the notification's own UI data, so the row follows the
		// notification's localization and icon.
		var uiData = uiDataService.GetUIDataForEnum<EZ2EnumPool.ZoneNotification>(notificationType);
		UpdateEntry(uiData.nameLocaHash, value, assetService.GetSprite(uiData.iconHash), ref cache, notificationData.IsNotificationActive(notificationType));
	}

	private void UpdateEntry(int labelLocaHash, float value, Sprite icon, ref UITooltipEntry entry, bool isBuffActive, bool isBaseValue = false)
	{
		// Creating a row resets the builder's current container to the main content, because by
		// the time UpdateUI runs the builder may point elsewhere, and the row would otherwise land
		// in the wrong layout.
		if (entry == null)
		{
			// Not yet initialized, do it now
			SetCurrentContainer(mainContent.container);
			entry = AddTooltipEntry("tooltipEntry_efficiency", localizationService.GetLocalization(labelLocaHash), icon, false, TextAlignmentOptions.MidlineLeft);
		}

		string valueOutput;

		if (isBaseValue)
		{
			valueOutput = ingameUIService.PutStringIntoQuotes(ingameUIService.FormatNormalizedValueToPercentage(value));
		}
		else
		{
			// Zero counts as negative: a buff of 0.1 gets the positive color, and a buff of 0 gets
			// the negative one.
			Color buffColor = value > 0 ? UIManager.UISettings.GetColor("positive") : UIManager.UISettings.GetColor("negative");
			valueOutput = ingameUIService.PutStringIntoQuotes(ingameUIService.FormatNormalizedBuffValueToPercentage(value), buffColor);
		}

		entry.SetValueOutputText(valueOutput);
		// ToggleUI runs only when the wanted state differs from the current one, so repeated
		// updates leave an unchanged row alone.
		if (isBuffActive != entry.gameObject.activeSelf)
		{
			entry.ToggleUI(isBuffActive);
		}
	}

	private void UpdateValue(float value)
	{
		valueOutput.SetText(ingameUIService.FormatNormalizedValueToPercentage(value));
	}

	protected override bool ParseData(object data = null)
	{
		// Null or any other type fails the match, logs an error and returns false.
		if (data is UIDef_HappinessTooltipData happinessTooltipData)
		{
			this.happinessTooltipData = happinessTooltipData;
			return true;
		}

		Debug.LogError("Data of UIDef_HappinessTooltip must be of type UIDef_HappinessTooltipData.");
		return false;
	}
}
}
