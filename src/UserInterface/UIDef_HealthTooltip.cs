/*
 * Shows a zone's health tooltip: a large percentage, a description, and a list of rows for base
 * health and for each health modifier. Each row is created lazily on the first UpdateUI through
 * UpdateEntry and kept in its field via ref. Later updates only change its text and visibility.
 * ParseData has to store UIDef_HealthTooltipData before content is built, because creation and
 * updates both read healthTooltipData. Buff values come from the asset settings and the zone
 * health service, and row visibility comes from active zone notifications and the settler
 * radiation strength.
 */
using System;
using UnityEngine;
using TMPro;
using GentlyUI;
using GentlyUI.ModularUI;
using Framework.Services;

namespace UserInterface
{
/// <summary>
/// Input for the health tooltip: the zone to describe and the normalized health value shown as the
/// large number.
/// </summary>
[Serializable]
public class UIDef_HealthTooltipData : UITooltipDataBase
{
	public int zoneID;
	public float initialNormalizedValue;
}

public class UIDef_HealthTooltip : UIDef_TooltipBase
{
	[InjectService] private Service.IngameUI.IIngameUIService ingameUIService;
	[InjectService] private Service.Asset.IAssetService      assetService;
	[InjectService] private Service.ZoneHealth.IZoneHealthService zoneHealthService;
	[InjectService] private Service.ZoneNotifications.IZoneNotificationsService zoneNotificationsService;
	[InjectService] private Service.Radiation.IRadiationService  radiationService;
	[InjectService] private Service.UIData.IUIDataService      uiDataService;
	
	/// <summary>
	/// Stored by ParseData and read by every build and update step.
	/// </summary>
	private UIDef_HealthTooltipData healthTooltipData;
	private UITextComponent valueOutput;
	
	/// <summary>
	/// Row fields are null until their first UpdateEntry call creates them.
	/// </summary>
	private UITooltipEntry baseOutput;
	private UITooltipEntry radiationOutput;
	private UITooltipEntry sicknessOutput;
	private UITooltipEntry homelessOutput;
	private UITooltipEntry corpsesOutput;
	private UITooltipEntry lowFoodOutput;

	public UIDef_HealthTooltip(UIDefinitionContainer container, object data = null) : base(container, data)
	{
	}

	protected override void CreateTooltipHeader(object data = null)
	{
		AddLocalizedHeader("header_tooltip", 1080984643).SetIcon(UIData.UIIcons.GetIconSprite("health"));
	}

	protected override void CreateTooltipContent(object data = null)
	{
		valueOutput = AddText(ingameUIService.FormatNormalizedValueToPercentage(healthTooltipData.initialNormalizedValue), TextAlignmentOptions.Center) as UITextComponent;
		
		// Description
		AddLocalizedText(329830878, TextAlignmentOptions.Left);
		
		// --- Stats ---
		AddHeadline("tooltipHeadline", -2126556452);
	}
	protected override void UpdateUI()
	{
		base.UpdateUI();
		
		// Always shows the value from the parsed data, so the number changes only when new data is
		// parsed.
		UpdateValue(healthTooltipData.initialNormalizedValue);
		var radiationStrength = radiationService.GetSettlerRadiationStrength(healthTooltipData.zoneID);
		
		// Notifications metrics
		var notificationsData = zoneNotificationsService.GetZoneNotificationsData(healthTooltipData.zoneID);

		// Health Settings
		var modSettings = assetService.GetSettings().zoneHealth;
		
		// The buff is looked up from the zone's radiation strength, but whether the row shows
		// depends on the settler strength below.
		float radiationBuff = zoneHealthService.GetHealthBuffForRadiationStrength(radiationService.GetRadiationStrength(healthTooltipData.zoneID));

		// The base row is always active and printed as a plain percentage without a positive or
		// negative color.
		UpdateEntry(-660394550,
			zoneHealthService.GetBaseHealth(healthTooltipData.zoneID),
			UIData.UIIcons.GetIconSprite("health"),
			ref baseOutput,
			true,
			true);

		// Notification based buffs
		UpdateNotificationEntry(1, modSettings.lowFoodBuff, ref lowFoodOutput, notificationsData);
		// Rows appear in the order they are first created, so these calls fix the on-screen order
		// of the notification rows.
		UpdateNotificationEntry(3, modSettings.corpsesBuff, ref corpsesOutput, notificationsData);
		UpdateNotificationEntry(9, modSettings.sicknessBuff, ref sicknessOutput, notificationsData);
		UpdateNotificationEntry(2, modSettings.homelessSettlersBuff, ref homelessOutput, notificationsData);

		// Hidden unless the settler radiation strength is above None.
		UpdateEntry(342006729,
			radiationBuff,
			UIData.UIIcons.GetIconSprite("radiation"),
			ref radiationOutput,
			radiationStrength > Data.RadiationStrength.None);
	}

	private void UpdateNotificationEntry(int notificationType, float value, ref UITooltipEntry cache, Service.ZoneNotifications.IZoneNotificationsService.ZoneNotificationsServiceData.ZoneNotificationsData notificationData)
	{
		// Name and icon are taken from the notification's UI data, and the row is active only
		// while that notification is active.
		var uiData = uiDataService.GetUIDataForEnum<EZ2EnumPool.ZoneNotification>(notificationType);
		UpdateEntry(uiData.nameLocaHash, value, assetService.GetSprite(uiData.iconHash), ref cache, notificationData.IsNotificationActive(notificationType));
	}

	private void UpdateEntry(int labelLocaHash, float value, Sprite icon, ref UITooltipEntry entry, bool isBuffActive, bool isBaseValue = false)
	{
		// The current container is set back to the main content before adding, so a row created
		// after content creation is placed in the stat list.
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
			// Only values above zero get the positive color; 0 and every negative value get the
			// negative color.
			Color buffColor = value > 0 ? UIManager.UISettings.GetColor("positive") : UIManager.UISettings.GetColor("negative");
			valueOutput = ingameUIService.PutStringIntoQuotes(ingameUIService.FormatNormalizedBuffValueToPercentage(value), buffColor);
		}

		entry.SetValueOutputText(valueOutput);
		// Visibility changes only when it differs from the object's active state.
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
		// Any other type, including null, logs an error and rejects the data.
		if (data is UIDef_HealthTooltipData healthTooltipData)
		{
			this.healthTooltipData = healthTooltipData;
			return true;
		}

		Debug.LogError("Data of UIDef_HealthTooltip must be of type UIDef_HealthTooltipData.");
		return false;
	}
}
}
